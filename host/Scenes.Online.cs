// Scene builders: placeholder, to be written
using UnityEngine;

public static partial class Scenes
{
    static void SubmissionScene() { }

    static void OnlineLevelsHubScene() { }

}
