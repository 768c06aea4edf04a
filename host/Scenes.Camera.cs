// Scene builders: the camera animation recorder (hub and ride) and the path library's examples.
using PathCreation;
using PathCreation.Examples;
using UnityEngine;

public static partial class Scenes
{
    // Time-scale and keyframe sliders; "record" first, then save or discard the recording
    static void CameraAnimatorHubScene()
    {
        LevelEditorObj();
        Transform canvas = Obj("Canvas").transform;
        CameraAnimatorHub hub = Add<CameraAnimatorHub>(Obj("Camera Animator Hub"));
        hub.FIRSTTIME = Obj("First Time", canvas);
        Text("First Time Text", hub.FIRSTTIME.transform, "Record a camera animation");
        hub.SECONDTIME = Obj("Second Time", canvas);
        Text("Second Time Text", hub.SECONDTIME.transform, "Save, discard or record again");
        hub.timeSlider = SliderObj("Time Slider", canvas);
        hub.keyframeSlider = SliderObj("Keyframe Slider", canvas);
        hub.timeValue = Text("Time Value", canvas);
        hub.keyframeValue = Text("Keyframe Value", canvas);
    }

    // The rider on the level's path: follower → gfx → block (raised by W/S) → cube gfx;
    // the boom arm (mouse look, Z/C roll) rides gfx and holds the animated camera
    static void CameraAnimatorScene()
    {
        LevelEditor editor = LevelEditorObj();
        PathCreator path = Add<PathCreator>(Obj("Path"));

        GameObject rider = Obj("Path Follower");
        PathFollower follower = Add<PathFollower>(rider);
        follower.pathCreator = path;
        follower.waitForClick = true;
        follower.speed = 10.4f; // the normal speed, as the playtest starts
        follower.gfx = Obj("gfx", rider.transform);
        GameObject block = Obj("Block", follower.gfx.transform);

        BoomArm arm = Add<BoomArm>(Obj("Boom Arm", follower.gfx.transform));
        GameObject holder = Obj("Camera Holder", arm.transform);
        Add<Animator>(holder);
        CameraObj("Main Camera", false, new Vector3(0, 3, -10), holder.transform);

        Transform canvas = Obj("Canvas").transform;
        CameraAnimator animator = Add<CameraAnimator>(Obj("Camera Animator"));
        animator.boomArm = arm;
        animator.block = block;
        animator.gfx = Obj("Cube", block.transform);
        animator.particles = Obj("Particles", block.transform);
        animator.startOverlay = Text("Start Overlay", canvas, "Click to start recording").gameObject;
        animator.recordingOverlay = Text("Recording Overlay", canvas, "Recording: Escape ends").gameObject;

        LevelManagerEditor manager = Add<LevelManagerEditor>(Obj("Level Manager"));
        manager.SkyMat2 = editor.SkyMat2;
        Music();
    }

    // A closed path from waypoints, spawned paths with followers, and Bean dragging a split point
    static void PathExamplesScene()
    {
        // PathFollower's first step plays the camera animation and the music
        Add<Animator>(CameraObj("Main Camera", false, new Vector3(0, 30, -20)).gameObject);
        Music();

        GameObject generated = Obj("Generated Path");
        Add<PathCreator>(generated);
        GeneratePathExample example = Add<GeneratePathExample>(generated);
        example.waypoints = Many(4, i =>
        {
            Transform point = Obj("Waypoint " + i, generated.transform).transform;
            point.position = Quaternion.Euler(0, 90 * i, 0) * new Vector3(0, 0, 10);
            return point;
        });

        PathCreator pathPrefab = Add<PathCreator>(Prefab("Spawned Path"));
        GameObject followerPrefab = Prefab("Follower");
        PathFollower followerScript = Add<PathFollower>(followerPrefab);
        followerScript.gfx = Obj("gfx", followerPrefab.transform);
        GameObject spawnerObj = Obj("Path Spawner");
        PathSpawner spawner = Add<PathSpawner>(spawnerObj);
        spawner.pathPrefab = pathPrefab;
        spawner.followerPrefab = followerScript;
        spawner.spawnPoints = Many(3, i =>
        {
            Transform point = Obj("Spawn Point " + i, spawnerObj.transform).transform;
            point.position = new Vector3(20 + 5 * i, 0, 0);
            return point;
        });

        // Bean sits on segment 1 of its path; Start splits the segment there, A drags the new anchor
        PathCreator beanPath = Add<PathCreator>(Obj("Bean Path"));
        beanPath.bezierPath = new BezierPath(new[] { new Vector3(-10, 0, 20), new Vector3(0, 0, 25), new Vector3(10, 0, 20), new Vector3(20, 0, 25) });
        GameObject beanObj = Obj("Bean");
        beanObj.transform.position = new Vector3(5, 0, 24);
        Add<Bean>(beanObj).pathCreator = beanPath;
    }
}
