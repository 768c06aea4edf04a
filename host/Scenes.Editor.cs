// Scene builders of the level editor's grid and path: 2D Editor and Path Editor
using System.Collections.Generic;
using PathCreation;
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class Scenes
{
    // 2D Editor: FlatEditor's item grid seen by an orthographic FlatCamera, and FlatMusic's song timeline
    static void FlatEditorScene()
    {
        LevelEditorObj();
        Add<EventSystem>(Obj("EventSystem"));
        Transform canvas = Obj("Canvas").transform;

        // The camera sees 10 rows at the smallest zoom; FlatCamera clamps it into the grid
        Camera cam = CameraObj("Main Camera", true, new Vector3(0, 0, -10));
        cam.orthographicSize = 5;
        FlatCamera flatCamera = Add<FlatCamera>(cam.gameObject);
        flatCamera.cam = cam;
        flatCamera.rightBound = 2000; // the grid's 2000 columns
        flatCamera.worldSlider = SliderObj("World Slider", canvas);

        FlatEditor editor = Add<FlatEditor>(Obj("Flat Editor"));
        editor.cam = cam;
        editor.cursorObject = Obj("Cursor", editor.transform); // replaced by a copy of the picked item at Start
        editor.zColors = Many(9, i => Color.HSVToRGB(0.6f, 0.5f, 0.1f + 0.05f * i)); // one background per layer
        editor.itemDescription = Text("Item Description", canvas);
        editor.objectLimitText = Text("Object Limit", canvas);

        // Song timeline: P plays, Space drops a marker, M or the button removes them
        FlatMusic music = Add<FlatMusic>(Obj("Flat Music"));
        music.audioSource = Add<AudioSource>(music.gameObject);
        music.timeLine = Obj("Timeline");
        music.marker = Prefab("Marker", "Marker");
        music.markerButton = Obj("Remove Markers Button", canvas);
        music.playButtonImage = ImageObj("Play Button", canvas);
        music.playSprite = SpriteAsset("Play");
        music.stopSprite = SpriteAsset("Stop");
    }

    // Path Editor: anchors on a ground plane make LevelPathEditor's path, PathWorldViewer previews the items on it
    static void PathEditorScene()
    {
        LevelEditor levelEditor = LevelEditorObj();
        Transform canvas = Obj("Canvas").transform;
        GameObject helpMenu = Inactive(Obj("Help Menu", canvas));
        Add<HelpButton>(Obj("Help Button", canvas)).helpMenu = helpMenu;

        // Fly camera behind and above the start, looking along +z (its reset rotation)
        Camera cam = CameraObj("Main Camera", false, new Vector3(0, 5, -10));
        Add<PathCamera>(cam.gameObject).helpMenu = helpMenu;

        // The ground anchors are put on: a big flat box at y = 0 with the floor material
        GameObject ground = Obj("Ground", null, "Ground", GroundLayer);
        Add<BoxCollider>(ground).size = new Vector3(10000, 0, 10000);
        Add<MeshRenderer>(ground);

        GameObject pathObject = Obj("Path");
        PathCreator pathCreator = Add<PathCreator>(pathObject);
        Add<LevelPathRenderer>(pathObject).lr = Add<LineRenderer>(pathObject);

        // Built before the path editor, so it has read the level's items when the first path is made
        PathWorldViewer viewer = Add<PathWorldViewer>(Obj("Path World Viewer"));
        viewer.pathCreator = pathCreator;
        viewer.holder = viewer.gameObject; // previews are made under the viewer itself
        viewer.levelEditor = levelEditor;
        viewer.dropdown = Add<TMPro.TMP_Dropdown>(Obj("Preview Dropdown", canvas));
        viewer.slider = SliderObj("Preview Slider", canvas);
        viewer.sectionMarker = Prefab("Section Marker");

        LevelPathEditor editor = Add<LevelPathEditor>(Obj("Level Path Editor"));
        editor.normalColor = Mat("Anchor");
        editor.selectedColor = Mat("Selected Anchor");
        editor.anchor = Anchor(Prefab("Anchor", "Untagged", AnchorLayer), editor.normalColor);
        editor.anchorObjects = new List<GameObject>
        {
            Anchor(Obj("Anchor", null, "Untagged", AnchorLayer), editor.normalColor),
            Anchor(Obj("Anchor", null, "Untagged", AnchorLayer), editor.normalColor, new Vector3(0, 0, 10))
        };
        editor.groundMask = 1 << GroundLayer;
        editor.anchorMask = 1 << AnchorLayer;
        editor.itemDescription = Text("Item Description", canvas);
        editor.objectLimitText = Text("Point Limit", canvas);
        editor.toggleImage = ImageObj("3D Toggle", canvas);
        editor.offSprite = SpriteAsset("Off");
        editor.onSprite = SpriteAsset("On");
        editor.arrow = Obj("Arrow");
        editor.helpMenu = helpMenu;
    }

    // A path anchor: AnchorScript, a clickable unit box and a renderer showing its selection
    static GameObject Anchor(GameObject go, Material material, Vector3 position = default)
    {
        go.transform.position = position;
        Add<AnchorScript>(go);
        Add<BoxCollider>(go).size = Vector3.one;
        Add<MeshRenderer>(go).material = material;
        return go;
    }
}
