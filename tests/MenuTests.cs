// Jobs 1, 2, 3 and 13 through the Menu, Save Select, Level Settings and HUB scenes, then LevelSettings' rules
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The active scene's name, read fresh at each assert.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    // Save Select, slot 1 (new), Level Settings after its Start
    static LevelSettings OpenSettings()
    {
        TestSupport.Start("Save Select");
        // One frame lets Save Select start before the click. Slot 1 is empty in a new folder, so
        // the button opens Level Settings, and two more frames let LevelSettings run its Start.
        TestSupport.Run("frames 1", "call SaveSelect.FileButton 1", "frames 2");
        return Object.FindObjectOfType<LevelSettings>();
    }

    [Fact]
    public void MainMenu_PansBetweenPanels_FadesIntoScene_Quits()
    {
        TestSupport.Start("Menu");
        MenuButtonScript menu = Object.FindObjectOfType<MenuButtonScript>();
        // Play slides the panel strip to -3000 within 120 frames and turns the title camera past 9
        // degrees on y.
        TestSupport.Run("frames 1", "call MenuButtonScript.Play", "frames 120");
        Assert.Equal(-3000, menu.panner.anchoredPosition.x, 0);
        Assert.True(Object.FindObjectOfType<TitleCamera>().transform.localEulerAngles.y > 9);

        TestSupport.Run("call MenuButtonScript.GoBack", "call MenuButtonScript.About", "frames 120");
        // After GoBack, About pans to the opposite side, +3000.
        Assert.Equal(3000, menu.panner.anchoredPosition.x, 0);

        // Leaving the menu fades first. After 30 frames the scene is still Menu and the music
        // source is disabled. The switch lands within 40 more frames.
        TestSupport.Run("call MenuButtonScript.GoToScene Save Select", "frames 30");
        Assert.Equal("Menu", Scene);
        Assert.False(GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().enabled);
        TestSupport.Run("frames 40");
        Assert.Equal("Save Select", Scene);

        TestSupport.Start("Menu");
        // Quit only sets the host's QuitRequested flag, so the test process keeps running to
        // assert on it.
        TestSupport.Run("frames 1", "call MenuButtonScript.Quit");
        Assert.True(Engine.QuitRequested);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void SaveSlots_ListNewFiles_CreateOne_LoadIt()
    {
        TestSupport.Start("Save Select");
        // Two frames let SaveSelect fill its labels. With an empty save folder, every slot reads
        // New File.
        TestSupport.Run("frames 2");
        SaveSelect select = Object.FindObjectOfType<SaveSelect>();
        Assert.All(select.fileTexts, t => Assert.Equal("New File", t.text));

        // Choosing an empty slot creates its file at once and opens Level Settings.
        TestSupport.Run("call SaveSelect.FileButton 2", "frames 2");
        Assert.Equal("Level Settings", Scene);
        Assert.True(File.Exists(SaveSelect.GetPath("2")));
        // This names the level Second and goes through HUB to the 2D editor. A click at screen
        // centre places one item, then the editor saves and the test returns to Save Select.
        TestSupport.Run("type LevelSettings.nameField Second", "frames 1", "call LevelEditor.GoToScene HUB", "frames 1",
            "call HubManager.GoToScene 2D Editor", "frames 2", "mouse 960 540", "tap Mouse0", "frames 1",
            "call FlatEditor.SaveAndQuit", "frames 1", "call HubManager.GoToScene Save Select", "frames 2");
        select = Object.FindObjectOfType<SaveSelect>();
        Assert.Equal(new[] { "New File", "Second", "New File" }, System.Array.ConvertAll(select.fileTexts, t => t.text));
        // Slot 2 is now labelled by its level name. Entering Save Select has reset the editor's
        // name to Default Name.
        Assert.Equal("Default Name", LevelEditor.levelName);

        // A slot with a file skips Level Settings and loads straight into HUB with that level.
        TestSupport.Run("call SaveSelect.FileButton 2", "frames 1");
        Assert.Equal("HUB", Scene);
        Assert.Equal("Second", LevelEditor.levelName);
        Assert.Equal(new int[,] { { 0, 9, 0, 0, 0 } }, LevelEditor.levelData);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void LevelSettings_EditsEverySetting_PreviewsSong_DeletesAfterConfirmation()
    {
        LevelSettings settings = OpenSettings();
        LevelEditor editor = Object.FindObjectOfType<LevelEditor>();
        // The name is typed with a leading space, which is kept while the exclamation mark is
        // dropped. Stepping difficulty and background back from 0 wraps them to 5 and 3.
        TestSupport.Run("type LevelSettings.nameField  Cool Level!", "type LevelSettings.authorField a_b",
            "call LevelSettings.difficultyButton -1", "call LevelSettings.songButton 1",
            "call LevelSettings.floorButton 1", "call LevelSettings.backgroundButton -1",
            "type LevelSettings.songStartField 2500", "set LevelSettings.startColorSlider 0.3", "frames 1");
        Assert.Equal(" Cool Level", LevelEditor.levelName);
        Assert.Equal("ab", LevelEditor.levelAuthor);
        Assert.Equal((5, 1, 1, 3, 2500), (LevelEditor.difficulty, LevelEditor.songId, LevelEditor.floorId, LevelEditor.backgroundId, LevelEditor.songStartTime));
        // The slider sets only the hue; saturation 0.7 and value 0.9 are fixed. The chosen floor's
        // material takes the same colour.
        Assert.Equal(Color.HSVToRGB(0.3f, 0.7f, 0.9f), LevelEditor.startingColor);
        Assert.Equal(LevelEditor.startingColor, editor.floors[1].color);
        Assert.Equal(("Song 1", "1", "3"), (settings.songText.text, settings.floorText.text, settings.backgroundText.text));
        Assert.Same(editor.difficultySprites[5], settings.difficultyImage.sprite);

        // Preview starts at the 2500 ms song start. Reaching 3.5 s after 60 frames means the clip
        // advanced one second.
        TestSupport.Run("call LevelSettings.playButton", "frames 60");
        Assert.True(settings.myAudioSource.isPlaying);
        Assert.Same(editor.songs[1], settings.myAudioSource.clip);
        Assert.Equal(3.5f, settings.myAudioSource.time, 2);
        Assert.Same(settings.pauseSprite, settings.playButtonImage.sprite);
        // A second press pauses and puts the play sprite back.
        TestSupport.Run("call LevelSettings.playButton", "frames 1");
        Assert.False(settings.myAudioSource.isPlaying);
        Assert.Same(settings.playSprite, settings.playButtonImage.sprite);

        // The first delete press only shows the confirmation menu in place of the button.
        // Returning swaps them back and leaves the file in place.
        TestSupport.Run("call LevelSettings.DeleteButton");
        Assert.True(settings.deletionMenu.activeSelf && !settings.deleteButton.activeSelf);
        TestSupport.Run("call LevelSettings.ReturnToDeleteButton");
        Assert.True(!settings.deletionMenu.activeSelf && settings.deleteButton.activeSelf);
        Assert.True(File.Exists(SaveSelect.GetPath("1")));
        // ActuallyDelete removes slot 1's file and returns to the main menu.
        TestSupport.Run("call LevelSettings.DeleteButton", "call LevelSettings.ActuallyDelete", "frames 1");
        Assert.Equal("Menu", Scene);
        Assert.False(File.Exists(SaveSelect.GetPath("1")));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ResumeLastLevel_SaveGameStoresSceneIndex_LoadGameReturnsThere()
    {
        TestSupport.Start("HUB");
        // SaveGame stores the active scene's build index under Level; HUB is index 3. LoadGame
        // loads that index back.
        TestSupport.Run("frames 1", "call Utils.SaveGame", "call HubManager.GoToScene Menu", "frames 1");
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        Assert.Equal("Menu", Scene);
        TestSupport.Run("call Utils.LoadGame", "frames 1");
        Assert.Equal("HUB", Scene);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void LevelSettingsButtons_WrapPastEitherEnd()
    {
        OpenSettings();
        // difficulty: 6 sprites, song: 8 names, floor and background: 4 materials
        foreach (string button in new[] { "difficultyButton", "songButton", "floorButton", "backgroundButton" })
        {
            // Every setting starts at 0 here, so one step back wraps each to its last index.
            TestSupport.Run("call LevelSettings." + button + " -1");
        }
        Assert.Equal((5, 7, 3, 3), (LevelEditor.difficulty, LevelEditor.songId, LevelEditor.floorId, LevelEditor.backgroundId));
        foreach (string button in new[] { "difficultyButton", "songButton", "floorButton", "backgroundButton" })
        {
            // One step forward from the last index wraps each back to 0.
            TestSupport.Run("call LevelSettings." + button + " 1");
        }
        Assert.Equal((0, 0, 0, 0), (LevelEditor.difficulty, LevelEditor.songId, LevelEditor.floorId, LevelEditor.backgroundId));
    }

    [Theory]
    [InlineData("Lvl 2", "Lvl 2")]
    [InlineData("a-b_c!?.,", "abc")]
    [InlineData("tab\tnew\nline", "tabnewline")]
    [InlineData("Éclair 9", "Éclair 9")]
    public void NameAndAuthor_KeepOnlyLettersDigitsAndSpaces(string typed, string kept)
    {
        LevelSettings settings = OpenSettings();
        // Both fields are emptied so the typed text is the whole content.
        settings.nameField.text = settings.authorField.text = "";
        // The same input goes to both fields, so one filter is checked twice. Tabs and newlines
        // are removed, while plain spaces and the accented letter stay.
        settings.nameField.Type(typed);
        settings.authorField.Type(typed);
        TestSupport.Run("frames 1");
        Assert.Equal((kept, kept), (LevelEditor.levelName, LevelEditor.levelAuthor));
    }

    [Theory]
    [InlineData("1500", false, "1500", 1500)]
    [InlineData("99999999", false, "90000", 90000)]
    [InlineData("", false, "0", 0)]
    [InlineData("", true, "", 700)]
    [InlineData("-", false, "0", 0)]
    public void SongStart_ClampedToSongLengthInMs_EmptyResetsUnlessFocused(string typed, bool focused, string shown, int stored)
    {
        // song 0 is 90 s long; a reset field reaches the data on the next frame
        LevelSettings settings = OpenSettings();
        // Preset so the focused empty case can show that the stored value stays at 700 instead of
        // resetting.
        LevelEditor.songStartTime = 700;
        settings.songStartField.text = "";
        settings.songStartField.isFocused = focused;
        // A value over the 90 000 ms song length is clamped and rewritten in the field. A lone
        // minus sign, or an empty field that is not focused, becomes 0.
        settings.songStartField.Type(typed);
        TestSupport.Run("frames 2");
        Assert.Equal(shown, settings.songStartField.text);
        Assert.Equal(stored, LevelEditor.songStartTime);
    }
}
