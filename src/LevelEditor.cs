/*
 * Keeps the level being edited in static fields so it survives scene loads, and converts it
 * between the save record, flattened int grids and scene objects. Awake acts on the active scene:
 * the save-select scene clears the data, the HUB scene writes it to the current save, and every
 * scene recolours its materials. Export and Import go through Level, with GridToArray and
 * ArrayToGrid flattening and rebuilding rows. The path editor fills pathData and relies on the HUB
 * save. EditorDataToFlatData and FlatDataToEditorData turn five-column item rows into instantiated
 * objects bucketed by z and x, and back again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelEditor : MonoBehaviour
{
    //do not save, just for file saving
    public static int currentID = -1;
    /// <summary>
    /// Save slot name that SaveLevel and DeleteLevel hand to SaveSelect.
    /// </summary>
    public static string currentSave = "-1";

    /// <summary>
    /// Prefabs indexed by the first column of each levelData row.
    /// </summary>
    public GameObject[] items;
    public string[] itemNames;

    /// <summary>
    /// Indexed by difficulty, so difficulty must stay within this array's bounds.
    /// </summary>
    public Sprite[] difficultySprites;

    public AudioClip[] songs;

    public Material[] floors;
    public Material[] backgrounds;

    //save this
    public static string levelName = "Default Name";
    public static string levelAuthor = "Default Author";
    public static int difficulty = 0;
    public static int songId = 0;
    public static int songStartTime = 0;
    public static int floorId = 0;
    public static int backgroundId = 0;
    public static Color startingColor = Color.HSVToRGB(0.6f, 0.7f, 0.9f);
    /// <summary>
    /// Rows of five: item index, x, y, z, angle.
    /// </summary>
    public static int[,] levelData = new int[0, 0];
    /// <summary>
    /// Rows of four: x, y and z in hundredths of a unit, then the normal angle in degrees.
    /// </summary>
    public static int[,] pathData = new int[0, 0];
    /// <summary>
    /// Rows of four values in tenths, as made by CameraDataToEditorData.
    /// </summary>
    public static int[,] cameraData = new int[0, 0];

    public static AudioClip song;

    public Material SkyMat2;

    void Awake()
    {
        // A set online id in the hub scene sends the player straight to that level's game page.
        if (currentID != -1)
        {
            if (SceneManager.GetActiveScene().name == "Online Levels Hub") FindObjectOfType<OnlineLevelsHub>().LoadGamePage();
        }
        if (SceneManager.GetActiveScene().name == "Save Select") ResetMyData();
        // Arriving in HUB writes the static level to currentSave; the path editor's SaveAndQuit
        // relies on this after it stores pathData.
        if (SceneManager.GetActiveScene().name == "HUB") SaveLevel();
        UpdateColors();
        song = songs[songId];
    }

    void Update()
    {
        // Reapplied every frame, so a change to floorId or backgroundId shows on the next frame.
        UpdateMaterials();
        song = songs[songId];
    }

    //transforms editor data into flat data for the world generator
    public static List<GameObject>[][] EditorDataToFlatData(int[,] inData)
    {
        // Nine z layers by 2000 x columns, each cell a list so several items can share it; z must
        // be -4 to 4 and x 0 to 1999, or the indexing below throws.
        List<GameObject>[][] outData = new List<GameObject>[9][];
        LevelEditor editor = FindObjectOfType<LevelEditor>();
        for (int i = 0; i < outData.Length; i++)
        {
            outData[i] = new List<GameObject>[2000];
            for (int j = 0; j < outData[i].Length; j++)
            {
                outData[i][j] = new List<GameObject>();
            }
        }

        for (int i = 0; i < inData.GetLength(0); i++)
        {
            //data
            int index = inData[i, 0];
            int x = inData[i, 1];
            int y = inData[i, 2];
            int z = inData[i, 3];
            int angle = inData[i, 4];

            //create game object, add to correct flat data position
            GameObject obj = Instantiate(editor.items[index], new Vector3(x, y, 0), Quaternion.identity);
            // Facing right first and then pitching by -angle degrees about its own x axis sets the
            // item's rotation; an angle of 90 gives a quarter turn.
            obj.transform.forward = Vector3.right;
            obj.transform.Rotate(new Vector3(-angle, 0, 0));
            outData[z + 4][x].Add(obj); //Magic number 4 is because the levels use both positive and negative z axis data

            //flat item
            obj.AddComponent<FlatItem>();
            obj.GetComponent<FlatItem>().index = index;
            obj.GetComponent<FlatItem>().x = x;
            obj.GetComponent<FlatItem>().y = y;
            obj.GetComponent<FlatItem>().z = z;
            obj.GetComponent<FlatItem>().angle = angle;
        }
        return outData;
    }

    //2d array of 5 items, since the objects would be an easily compressible list of millions of empty values and thousands of objects
    //transforms flat data into editor data, to save a lot of space.
    //totalItems is the total items among all flat data lists
    public static int[,] FlatDataToEditorData(List<GameObject>[][] inData, int totalItems)
    {
        // totalItems must equal the object count across all lists: a count too small throws, and
        // one too large leaves trailing rows of zeros.
        int[,] outData = new int[totalItems, 5];
        int j = 0;
        // Walks x outermost and z inside, so rows come out sorted by x and then by z layer; the
        // column count is read from layer 0.
        for (int x = 0; x < inData[0].Length; x++)
        {
            for (int z = 0; z < inData.Length; z++)
            {
                List<GameObject> tempList = inData[z][x];
                for (int i = 0; i < tempList.Count; i++)
                {
                    FlatItem tempObj = tempList[i].GetComponent<FlatItem>();
                    outData[j, 0] = tempObj.index;
                    outData[j, 1] = tempObj.x;
                    outData[j, 2] = tempObj.y;
                    outData[j, 3] = tempObj.z;
                    outData[j, 4] = tempObj.angle;
                    j++;
                }
            }
        }
        return outData;
    }

    public static List<GameObject> EditorDataToPathData(int[,] inData, GameObject anchor)
    {
        List<GameObject> outData = new List<GameObject>();

        for (int i = 0; i < inData.GetLength(0); i++)
        {
            //data from list
            float x = inData[i, 0] / 100f;
            float y = inData[i, 1] / 100f;
            float z = inData[i, 2] / 100f;
            int angle = inData[i, 3];
            GameObject tempAnchor = Instantiate(anchor, new Vector3(x, y, z), Quaternion.identity);
            tempAnchor.GetComponent<AnchorScript>().angle = angle;

            //add anchor
            outData.Add(tempAnchor);
        }
        return outData;
    }

    public static int[,] PathDataToEditorData(List<GameObject> anchors)
    {
        int[,] outData = new int[anchors.Count, 4];
        for (int i = 0; i < anchors.Count; i++)
        {
            GameObject anchor = anchors[i];
            AnchorScript script = anchor.GetComponent<AnchorScript>();
            // Rounded to hundredths, so positions survive the round trip only to 0.01; for example
            // 1.234 saves as 123.
            outData[i, 0] = Mathf.RoundToInt(anchor.transform.position.x * 100);
            outData[i, 1] = Mathf.RoundToInt(anchor.transform.position.y * 100);
            outData[i, 2] = Mathf.RoundToInt(anchor.transform.position.z * 100);
            outData[i, 3] = script.angle;
        }
        return outData;
    }

    public static int[,] CameraDataToEditorData(List<float[]> points)
    {
        int[,] outData = new int[points.Count, 4];
        for (int i = 0; i < points.Count; i++)
        {
            float[] point = points[i];
            // Each of the four values is kept in tenths: 1.26 saves as 13.
            outData[i, 0] = Mathf.RoundToInt(point[0] * 10);
            outData[i, 1] = Mathf.RoundToInt(point[1] * 10);
            outData[i, 2] = Mathf.RoundToInt(point[2] * 10);
            outData[i, 3] = Mathf.RoundToInt(point[3] * 10);
        }
        return outData;
    }

    public void GoToScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void UpdateMaterials()
    {
        RenderSettings.skybox = backgrounds[backgroundId];
        // Only the first object tagged Ground is recoloured, and nothing happens if none exists.
        GameObject level = GameObject.FindGameObjectWithTag("Ground");
        if (level != null) level.GetComponent<Renderer>().material = floors[floorId];
    }

    public void UpdateColors()
    {
        UpdateMaterials();
        //skybox, ground, and stars color
        Material material = floors[floorId];
        float h, s, v;
        Color.RGBToHSV(startingColor, out h, out s, out v);
        Color color = Color.HSVToRGB(h, s, v * 1);
        
        //set material color
        if (backgroundId != 2) SetSkyboxColor(color);
        // Colours the floor material itself, which every renderer using it shares.
        material.color = color;
        if (SkyMat2 != null)
        {
            Color.RGBToHSV(color, out h, out s, out v);
            // Stars keep the hue and saturation at 40% of the value: a value of 0.9 becomes 0.36.
            SetStarsColor(Color.HSVToRGB(h, s, v * 0.4f));
        }
    }

    void SetSkyboxColor(Color color)
    {
        RenderSettings.skybox.SetColor("_Tint", color);
    }

    Color GetSkyboxColor()
    {
        return RenderSettings.skybox.GetColor("_Tint");
    }

    void SetStarsColor(Color color)
    {
        SkyMat2.SetColor("_TintColor", color);
    }

    Color GetStarsColor()
    {
        return SkyMat2.GetColor("_TintColor");
    }

    public static void SaveLevel()
    {
        SaveSelect.SaveFile(ExportToLevelObject(), currentSave);
    }

    public static void LoadLevel(string number) 
    {
        // Replaces every static level field with the file's contents.
        ImportFromLevelObject(SaveSelect.LoadFile(number));
    }

    public static void DeleteLevel() 
    {
        SaveSelect.DeleteFile(currentSave);
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Restores the same defaults as the field initialisers and clears the online id; currentSave
    /// is left unchanged.
    /// </summary>
    public void ResetMyData()
    {
        currentID = -1;
        levelName = "Default Name";
        levelAuthor = "Default Author";
        difficulty = 0;
        songId = 0;
        songStartTime = 0;
        floorId = 0;
        backgroundId = 0;
        startingColor = Color.HSVToRGB(0.6f, 0.7f, 0.9f);
        levelData = new int[0, 0];
        pathData = new int[0, 0];
        cameraData = new int[0, 0];
    }

    public string LevelToJSON(Level level)
    {
        return (JsonUtility.ToJson(level));
    }

    public Level JSONToLevel(string json)
    {
        return (JsonUtility.FromJson<Level>(json));
    }

    public static void ImportFromLevelObject(Level level)
    {
        levelName = level.name;
        levelAuthor = level.author;
        difficulty = level.difficulty;
        songId = level.songId;
        songStartTime = level.songStartTime;
        floorId = level.floorId;
        backgroundId = level.backgroundId;
        // Expects at least three entries in startingColor.
        startingColor = ArrayToColor(level.startingColor);
        // Row widths must match those the editors write: five for items, four for path and camera.
        levelData = ArrayToGrid(level.levelData, 5);
        pathData = ArrayToGrid(level.pathData, 4);
        cameraData = ArrayToGrid(level.cameraData, 4);
    }

    public static Level ExportToLevelObject()
    {
        // Grids are flattened row by row and the colour stored as whole percentages, so Import can
        // rebuild the same shapes.
        return (new Level{
            name = levelName,
            author = levelAuthor,
            difficulty = difficulty,
            songId = songId,
            songStartTime = songStartTime,
            floorId = floorId,
            backgroundId = backgroundId,
            startingColor = ColorToArray(startingColor),
            levelData = GridToArray(levelData),
            pathData = GridToArray(pathData),
            cameraData = GridToArray(cameraData)
        });
    }

    //converting multidimensional arrays to regular arrays and back again
    private static int[] GridToArray(int[,] array)
    {
        // Row-major: a 2x5 grid becomes ten ints, row 0 and then row 1; a 0x0 grid gives an empty
        // array.
        int dim1Length = array.GetLength(0);
        int dim2Length = array.GetLength(1);
        int[] outArray = new int[dim1Length*dim2Length];
        int index = 0;
        for (int i = 0; i < dim1Length; i++)
        {
            for (int j = 0; j < dim2Length; j++)
            {
                outArray[index] = array[i, j];
                index++;
            }
        }
        return outArray;
    }

    private static int[,] ArrayToGrid(int[] array, int arraySize)
    {
        int dim2Length = arraySize;
        // Integer division drops a partial last row: 12 ints at width 5 give two rows, and the
        // last two ints are ignored.
        int dim1Length = array.Length / arraySize;
        int[,] outArray = new int[dim1Length, dim2Length];
        int index = 0;
        for (int i = 0; i < dim1Length; i++)
        {
            for (int j = 0; j < dim2Length; j++)
            {
                outArray[i, j] = array[index];
                index++;
            }
        }
        return outArray;
    }

    private static int[] ColorToArray(Color color)
    {
        // Channels are kept as percentages and alpha is dropped, so 0.27 red saves as 27, and
        // loaded colours get alpha 1.
        return (new int[3] { Mathf.RoundToInt(color.r * 100), Mathf.RoundToInt(color.g * 100), Mathf.RoundToInt(color.b * 100) });
    }

    private static Color ArrayToColor(int[] array)
    {
        return (new Color((float)array[0] / 100, (float)array[1] / 100, (float)array[2] / 100));
    }
}
