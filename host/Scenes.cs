// The scenes the scripts name, built from the scripts in src/ as the engine's scene files would.
// Art and sound are blank placeholders: plain materials, silent clips, empty sprites.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public const int GroundLayer = 8, AnchorLayer = 9;

    // Prefabs live under an inactive holder: they get no messages and are not found, their clones are
    static Transform assets;

    // Every scene in build order
    public static void Register()
    {
        // The order of these calls is the build order; Playtester and Online Levels Player share
        // one builder, as do all ten built-in levels.
        Add("Menu", Menu);
        Add("Save Select", SaveSelectScene);
        Add("Level Settings", LevelSettingsScene);
        Add("HUB", Hub);
        Add("2D Editor", FlatEditorScene);
        Add("Path Editor", PathEditorScene);
        Add("Camera Animator Hub", CameraAnimatorHubScene);
        Add("Camera Animator", CameraAnimatorScene);
        Add("Playtester", EditorPlayScene);
        Add("Submission", SubmissionScene);
        Add("Online Levels Hub", OnlineLevelsHubScene);
        Add("Online Levels Player", EditorPlayScene);
        foreach (string level in BuiltInLevels) Add(level, BuiltInLevelScene);
        Add("Path Examples", PathExamplesScene);
    }

    // The ten built-in levels, as WorldGenerator.LoadSaveFile names them
    public static readonly string[] BuiltInLevels =
    {
        "Delightful Dance", "Overworld", "Blip Stream", "Aircraft", "Electrobrawl",
        "Shadow Siege", "Sus Confusion", "Amp It Up", "Moon Raiders", "Cosmic Growl"
    };

    static void Add(string name, System.Action build)
    {
        // When the engine runs this callback, a new inactive holder is made and assets is pointed
        // at it before the builder runs, since Prefab reads assets; in the other order, prefabs
        // would land in the previous scene's holder.
        Engine.RegisterScene(name, () =>
        {
            var holder = new GameObject("Assets");
            holder.SetActive(false);
            assets = holder.transform;
            build();
        });
    }

    static GameObject Obj(string name, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Before any scene has been built, assets is null, and Obj then leaves the prefab at the root.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged", int layer = 0) => Obj(name, assets, tag, layer);

    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent = null, string text = "")
    {
        TextMeshProUGUI t = Add<TextMeshProUGUI>(Obj(name, parent));
        t.text = text;
        return t;
    }

    static TMP_InputField Field(string name, Transform parent = null) => Add<TMP_InputField>(Obj(name, parent));

    static Slider SliderObj(string name, Transform parent = null, float value = 0)
    {
        Slider s = Add<Slider>(Obj(name, parent));
        s.value = value;
        return s;
    }

    static Image ImageObj(string name, Transform parent = null, Color? color = null)
    {
        Image i = Add<Image>(Obj(name, parent));
        i.color = color ?? Color.white;
        return i;
    }

    // A blank, silent clip of the given length
    static AudioClip Clip(string name, float seconds = 60) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    static Material Mat(string name) => new Material { name = name };

    static Sprite SpriteAsset(string name) => new Sprite { name = name };

    static T[] Many<T>(int count, System.Func<int, T> make)
    {
        var list = new T[count];
        // Many(3, i => i * 2) gives 0, 2, 4.
        for (int i = 0; i < count; i++) list[i] = make(i);
        return list;
    }

    static AudioSource Music(string name = "Music", AudioClip clip = null)
    {
        AudioSource source = Add<AudioSource>(Obj(name, null, "Music"));
        // Without a clip the source gets a 60-second silent one: Clip makes seconds times 1000
        // samples at 1000 Hz, so 60 gives 60000 samples, which is 60 s long.
        source.clip = clip ?? Clip(name);
        return source;
    }

    static Camera CameraObj(string name, bool orthographic, Vector3 position, Transform parent = null)
    {
        // Tagged MainCamera, the tag that Unity's Camera.main looks for.
        GameObject go = Obj(name, parent, "MainCamera");
        go.transform.position = position;
        Camera cam = Add<Camera>(go);
        cam.orthographic = orthographic;
        return cam;
    }

    // The level editor object with its lists, in every scene of the editor
    static LevelEditor LevelEditorObj()
    {
        // Each call makes a fresh item list, so every editor scene has its own prefabs under its
        // own holder.
        LevelEditor editor = Add<LevelEditor>(Obj("Level Editor"));
        editor.items = EditorItems();
        // Names are taken in item order, so itemNames[i] names items[i].
        editor.itemNames = Many(editor.items.Length, i => editor.items[i].name);
        editor.difficultySprites = Many(6, i => SpriteAsset("Difficulty " + i));
        // Songs run from 90 s for Song 0 to 160 s for Song 7.
        editor.songs = Many(8, i => Clip("Song " + i, 90 + 10 * i));
        editor.floors = Many(4, i => Mat("Floor " + i));
        editor.backgrounds = Many(4, i => Mat("Background " + i));
        editor.SkyMat2 = Mat("Stars");
        return editor;
    }
}
