using System.IO;
using UnityEngine;

// Starts the host on a scene with a fresh save folder; the tests then type the host's commands
public static class TestSupport
{
    public static void Start(string scene)
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-tests").FullName;
        Commands.Start(scene);
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines) Commands.Run(line);
    }
}
