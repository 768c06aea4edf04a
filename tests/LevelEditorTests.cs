/*
 * Tests LevelEditor's static converters between int rows and scene objects, its level object and
 * JSON round trip, and its save-file write, load and delete. Each test starts the host on the HUB
 * scene with a new temporary save folder. It then sets LevelEditor's static fields and asserts on
 * what the calls return. Those fields are shared between tests, so each test assigns every value
 * it later reads.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// LevelEditor's conversions and the save file's round trip
public class LevelEditorTests
{
    [Fact]
    public void FlatGridRoundTripSortsRowsAlongX()
    {
        TestSupport.Start("HUB");
        // The rows are given out of order. FlatDataToEditorData returns the same rows ordered by
        // first value 0, 1, 4.
        var rows = new int[,] { { 4, 10, 2, -1, 90 }, { 0, 3, 0, 0, 0 }, { 1, 10, 5, -4, 0 } };
        List<GameObject>[][] flat = LevelEditor.EditorDataToFlatData(rows);
        Assert.Single(flat[3][10]);
        Assert.Equal(4, flat[3][10][0].GetComponent<FlatItem>().index);
        Assert.Equal(new int[,] { { 0, 3, 0, 0, 0 }, { 1, 10, 5, -4, 0 }, { 4, 10, 2, -1, 90 } }, LevelEditor.FlatDataToEditorData(flat, 3));
    }

    [Fact]
    public void PathRowsAreHundredthsAndCameraRowsTenths()
    {
        TestSupport.Start("HUB");
        var anchor = new GameObject("Anchor");
        anchor.AddComponent<AnchorScript>();
        List<GameObject> anchors = LevelEditor.EditorDataToPathData(new int[,] { { 150, -25, 1000, 30 } }, anchor);
        Assert.Equal(new Vector3(1.5f, -0.25f, 10), anchors[0].transform.position);
        // Converting back rounds rather than truncates: -2.006 is -200.6 hundredths and becomes
        // -201, and 1.2345 becomes 123. The fourth value, 30, comes back from the anchor
        // unchanged.
        anchors[0].transform.position = new Vector3(1.2345f, 0, -2.006f);
        Assert.Equal(new int[,] { { 123, 0, -201, 30 } }, LevelEditor.PathDataToEditorData(anchors));
        // Camera rows use tenths with the same rounding: 2.36 gives 24, 0.04 gives 0 and 10 gives
        // 100.
        Assert.Equal(new int[,] { { 24, -10, 0, 100 } }, LevelEditor.CameraDataToEditorData(new List<float[]> { new[] { 2.36f, -1f, 0.04f, 10f } }));
    }

    [Fact]
    public void LevelObjectKeepsColourAsPercentagesThroughJson()
    {
        TestSupport.Start("HUB");
        // Colour is stored as whole percentages, so 0.904 becomes 90 and 0.126 becomes 13.
        // Importing then yields 0.9 and 0.13, not the values set here.
        LevelEditor.startingColor = new Color(0.904f, 0.5f, 0.126f);
        LevelEditor.levelData = new int[,] { { 1, 2, 3, 4, 5 } };
        Level level = LevelEditor.ExportToLevelObject();
        Assert.Equal(new[] { 90, 50, 13 }, level.startingColor);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, level.levelData);
        LevelEditor editor = Object.FindObjectOfType<LevelEditor>();
        Level back = editor.JSONToLevel(editor.LevelToJSON(level));
        Assert.Equal(level.startingColor, back.startingColor);
        Assert.Equal(level.name, back.name);
        LevelEditor.ImportFromLevelObject(back);
        Assert.Equal(new Color(0.9f, 0.5f, 0.13f), LevelEditor.startingColor);
    }

    [Fact]
    public void SaveFileRoundTripAndDelete()
    {
        TestSupport.Start("HUB");
        LevelEditor.currentSave = "3";
        LevelEditor.levelName = "Saved";
        LevelEditor.songStartTime = 1500;
        LevelEditor.pathData = new int[,] { { 0, 0, 0, 0 }, { 0, 0, 1000, 15 } };
        LevelEditor.SaveLevel();
        // These in-memory values are overwritten so the asserts show that LoadLevel read them from
        // slot 3's file.
        LevelEditor.levelName = "Changed";
        LevelEditor.pathData = new int[0, 0];
        LevelEditor.LoadLevel("3");
        Assert.Equal("Saved", LevelEditor.levelName);
        Assert.Equal(1500, LevelEditor.songStartTime);
        Assert.Equal(new int[,] { { 0, 0, 0, 0 }, { 0, 0, 1000, 15 } }, LevelEditor.pathData);
        LevelEditor.DeleteLevel();
        Assert.False(File.Exists(SaveSelect.GetPath("3")));
        Assert.Null(SaveSelect.LoadFile("3"));
    }
}
