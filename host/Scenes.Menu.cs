// Scene builders: the main menu, save slots, level settings and the editor's hub
using UnityEngine;

public static partial class Scenes
{
    // Main menu: a wide panel panned between screens, a fade square, the title camera and music
    static void Menu()
    {
        Transform canvas = Obj("Canvas").transform;
        var panner = new GameObject("Panner", typeof(RectTransform));
        panner.transform.SetParent(canvas, false);
        GameObject blackout = Inactive(ImageObj("Blackout Square", canvas, new Color(0, 0, 0, 0)).gameObject);

        GameObject buttons = Obj("Menu Buttons", canvas);
        Add<AudioSource>(buttons);
        MenuButtonScript menu = Add<MenuButtonScript>(buttons);
        menu.panner = (RectTransform)panner.transform;
        menu.blackoutSquare = blackout;
        menu.menuButtonSfx = Clip("Menu Button", 0.2f);
        menu.levelSelectSfx = Clip("Level Select", 1);

        Add<TitleCamera>(CameraObj("Main Camera", false, new Vector3(0, 5, -10)).gameObject);
        AudioSource music = Music("Menu Music");
        music.loop = true;
        music.Play();
    }

    // Save slots: three file buttons, each with its text
    static void SaveSelectScene()
    {
        LevelEditorObj();
        Transform canvas = Obj("Canvas").transform;
        SaveSelect select = Add<SaveSelect>(Obj("Save Select", canvas));
        select.fileTexts = Many(3, i => Text("File " + (i + 1), Obj("File Button " + (i + 1), canvas).transform));
    }

    // Level settings: name, author, difficulty, song, start time, floor, background, start colour, delete
    static void LevelSettingsScene()
    {
        LevelEditor editor = LevelEditorObj();
        Transform canvas = Obj("Canvas").transform;
        LevelSettings settings = Add<LevelSettings>(Obj("Level Settings", canvas));
        settings.nameField = Field("Name Field", canvas);
        settings.authorField = Field("Author Field", canvas);
        settings.difficultyImage = ImageObj("Difficulty Image", canvas);
        settings.songText = Text("Song Text", canvas);
        settings.songAuthorText = Text("Song Author Text", canvas);
        settings.playButtonImage = ImageObj("Play Button", canvas);
        settings.songStartField = Field("Song Start Field", canvas);
        settings.songStartField.onValidateInput = (text, index, added) => char.IsDigit(added) || added == '-' && index == 0 ? added : '\0'; // an integer field
        settings.floorText = Text("Floor Text", canvas);
        settings.backgroundText = Text("Background Text", canvas);
        settings.startColorSlider = SliderObj("Start Color Slider", canvas);
        settings.deleteButton = Obj("Delete Button", canvas);
        settings.deletionMenu = Inactive(Obj("Deletion Menu", canvas));
        Text("Deletion Text", settings.deletionMenu.transform, "Delete this level?");
        settings.songNames = Many(editor.songs.Length, i => "Song " + i);
        settings.songAuthors = Many(editor.songs.Length, i => "Artist " + i);
        settings.playSprite = SpriteAsset("Play");
        settings.pauseSprite = SpriteAsset("Pause");
        settings.myAudioSource = Add<AudioSource>(Obj("Song Preview"));
    }

    // The editor's hub: buttons to the editors, playtest and publish
    static void Hub()
    {
        LevelEditorObj();
        Add<HubManager>(Obj("Hub Manager"));
    }
}
