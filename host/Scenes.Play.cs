// Scene builders: placeholder, to be written
using UnityEngine;

public static partial class Scenes
{
    static void PlaytesterScene() { }

    static void OnlineLevelsPlayerScene() { }

    static void BuiltInLevelScene() { }

}
