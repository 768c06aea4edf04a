// Scene builders: placeholder, to be written
using UnityEngine;

public static partial class Scenes
{
    static void Menu() { }

    static void SaveSelectScene() { }

    static void LevelSettingsScene() { }

    static void Hub() { }

}
