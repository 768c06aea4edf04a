// Scene builders: placeholder, to be written
using UnityEngine;

public static partial class Scenes
{
    static void CameraAnimatorHubScene() { }

    static void CameraAnimatorScene() { }

    static void PathExamplesScene() { }

}
