// The scenes the player rides: Playtester and Online Levels Player (the editor's level from LevelEditor's
// statics) and the ten built-in levels (their SaveN data on a straight path; their own paths are not in the repo).
using PathCreation;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // How far ahead of the player the world generators spawn items
    const float RenderDistance = 50;

    // Playtester and Online Levels Player: the editor's level: PathSetterEditor lays LevelEditor.pathData over the creator's path in the player's Awake
    static void EditorPlayScene()
    {
        LevelEditor editor = LevelEditorObj();
        LevelManagerEditor manager = Add<LevelManagerEditor>(Obj("Level Manager"));
        manager.SkyMat2 = editor.SkyMat2;
        Add<PathSetterEditor>(Obj("Path Setter"));
        AudioSource music = Music();
        (PathFollower follower, GameObject arm) = PlayerRig<PlayerScriptEditor>(StraightPath(), music, editor.floors[0]);
        Add<CameraPlayback>(arm);
        WorldGeneratorEditor world = Add<WorldGeneratorEditor>(Obj("World Generator"));
        world.pathFollower = follower;
        world.renderDistance = RenderDistance;
        Playtester tester = Add<Playtester>(Obj("Playtester"));
        tester.boomArm = arm;
        tester.musicSource = music;
    }

    // One of the ten levels: WorldGenerator picks its data by the scene's name
    static void BuiltInLevelScene()
    {
        RenderSettings.skybox = Mat("Skybox");
        LevelManager manager = Add<LevelManager>(Obj("Level Manager"));
        manager.levelColor = Color.HSVToRGB(0.6f, 0.7f, 0.9f);
        manager.groundMat = Mat("Floor");
        manager.SkyMat2 = Mat("Stars");
        AudioSource music = Music("Music", Clip("Level Song", 120));
        Add<MusicScript>(music.gameObject);
        (PathFollower follower, _) = PlayerRig<PlayerScript>(StraightPath(), music, manager.groundMat);
        WorldGenerator world = Add<WorldGenerator>(Obj("World Generator"));
        world.itemPrefabs = BuiltInItems();
        world.pathFollower = follower;
        world.renderDistance = RenderDistance;
        Add<VolumeGetter>(Obj("Volume Pulse")).music = music.gameObject;
    }

    // A straight path along +z, long enough for every level
    static PathCreator StraightPath()
    {
        PathCreator path = Add<PathCreator>(Obj("Path"));
        path.bezierPath = new BezierPath(new[] { Vector3.zero, new Vector3(0, 0, 1500), new Vector3(0, 0, 3000) });
        return path;
    }

    // PathFollower root → gfx → player, with the floor and the camera rig riding in gfx; the pause menu,
    // practice and pause buttons, path viewer and the prefabs the player spawns. Returns the follower and
    // the camera arm (the camera's parent, with the Animator).
    static (PathFollower, GameObject) PlayerRig<T>(PathCreator path, AudioSource music, Material floorMat) where T : PlayerScript
    {
        PathFollower follower = Add<PathFollower>(Obj("Player Root"));
        follower.pathCreator = path;
        follower.endOfPathInstruction = EndOfPathInstruction.Stop;
        follower.speed = 10.4f;
        GameObject gfx = follower.gfx = Obj("Gfx", follower.transform);

        // Turned a quarter about y: its x runs back along the path (the cube rolls forward) and its z,
        // where the hedron's zsp moves it, runs across the path as localPosition.x
        GameObject body = Obj("Player", gfx.transform, "Player");
        body.transform.localEulerAngles = new Vector3(0, 90, 0);
        T player = Add<T>(body);
        player.rb = Add<Rigidbody>(body);
        player.CubeCollider = Add<BoxCollider>(body);
        player.groundCheck = Obj("Ground Check", body.transform).transform;
        player.groundCheck.localPosition = new Vector3(0, -0.5f, 0);
        player.ceilingCheck = Obj("Ceiling Check", body.transform).transform;
        player.ceilingCheck.localPosition = new Vector3(0, 0.5f, 0);
        player.playerRoot = follower.gameObject;
        player.groundLayer = 1 << GroundLayer;
        player.gfx = Obj("Player Gfx", body.transform);
        string[] shapes = System.Enum.GetNames(typeof(PlayerScript.Shape));
        player.shapes = Many(shapes.Length, i => Add<MeshRenderer>(Obj(shapes[i], player.gfx.transform)).gameObject);
        for (int i = 1; i < shapes.Length; i++) player.shapes[i].SetActive(false);
        player.particles = Obj("Particles", body.transform);
        player.runParticles = Add<ParticleSystem>(Obj("Run Particles", player.particles.transform)).gameObject;
        player.shipParticles = Inactive(Add<ParticleSystem>(Obj("Ship Particles", player.particles.transform)).gameObject);
        TrailRenderer Trail(string name) => Add<TrailRenderer>(Obj(name, body.transform));
        player.waveTrail = Trail("Wave Trail");
        player.rocketTrail = Trail("Rocket Trail");
        player.hedronTrail = Trail("Hedron Trail");
        player.ufoTrail = Trail("Ufo Trail");
        Add<DeathScript>(player.DeathFX = Prefab("DeathFX"));
        Add<WinScript>(player.WinFX = Prefab("WinFX"));
        Add<CheckpointScript>(player.checkpoint = Prefab("Checkpoint", "Checkpoint"));

        // The floor: its top at the player's feet, wide enough for the hedron's 15 units either side
        GameObject floor = Obj("Floor", gfx.transform, "Ground", GroundLayer);
        floor.transform.localPosition = new Vector3(0, -1, 0);
        Add<BoxCollider>(floor).size = new Vector3(40, 1, 60);
        Add<MeshRenderer>(floor).material = floorMat;

        // Camera rig: the raiser follows the player's height, the arm turns (Animator, CameraPlayback)
        CameraRaiser raiser = Add<CameraRaiser>(Obj("Camera Raiser", gfx.transform));
        raiser.block = body.transform;
        GameObject arm = Obj("Camera Arm", raiser.transform);
        Add<Animator>(arm);
        Camera cam = CameraObj("Main Camera", false, Vector3.zero, arm.transform);
        cam.transform.localPosition = new Vector3(12, 2, 0);
        cam.transform.localEulerAngles = new Vector3(0, -90, 0);
        player.cam = cam.gameObject;

        LineRenderer line = Add<LineRenderer>(Obj("Path Viewer", null, "PathViewer"));
        line.positionCount = 80;
        Add<PathViewer>(line.gameObject).lr = line;

        // Pause menu
        GameObject canvas = Obj("Canvas");
        PauseMenuManager pause = Add<PauseMenuManager>(Obj("Pause Menu Manager", canvas.transform));
        pause.uiObject = Inactive(Obj("Pause Menu", canvas.transform));
        pause.practiceButtonText = Text("Practice Button Text", pause.uiObject.transform, "Practice Mode");
        pause.pathToggle = Add<Toggle>(Obj("Path Toggle", pause.uiObject.transform));
        pause.volumeSlider = SliderObj("Volume Slider", pause.uiObject.transform, 1);
        pause.blackoutSquare = Inactive(ImageObj("Blackout", canvas.transform, new Color(0, 0, 0, 0)).gameObject);
        pause.androidOnly = Obj("Android Only", canvas.transform);
        GameObject eternal = pause.eternalMusicObject = Prefab("Eternal Music", "EternalMusic");
        AudioSource practiceMusic = Add<AudioSource>(eternal);
        practiceMusic.clip = Clip("Practice Music", 120);
        practiceMusic.loop = true;
        Add<EternalMusic>(eternal);
        Add<PauseButtonScript>(ImageObj("Pause Button", canvas.transform).gameObject);

        // Practice buttons: the holder shows in practice mode while not paused
        PracticeButtonScript practice = Add<PracticeButtonScript>(Obj("Practice Buttons", canvas.transform));
        practice.holder = Obj("Practice Holder", practice.transform);
        foreach ((string name, string function) in new[] { ("Place Checkpoint", "create"), ("Delete Checkpoint", "delete") })
        {
            PracticeButtonIndividual button = Add<PracticeButtonIndividual>(ImageObj(name, practice.holder.transform).gameObject);
            button.pb = practice;
            button.function = function;
        }
        return (follower, arm);
    }
}
