/*
 * Runs a grid-based side-view level editor. Each frame, Update maps the mouse to an integer cell
 * on the current Z layer and then places, replaces, picks or deletes objects, which are stored in
 * levelData by layer and by column. Only the current layer's columns near the camera are kept
 * active: RefreshObjects rebuilds that set after a zoom or layer change, and UpdateRendering
 * shifts it as the camera scrolls. A preview copy of the selected item follows the mouse. Start
 * converts LevelEditor's shared data into this layout, and SaveAndQuit converts it back.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class FlatEditor : MonoBehaviour
{
    public Camera cam;
    public GameObject cursorObject;
    /// <summary>
    /// Indexes both editor.items and editor.itemNames; scrolling keeps it within 0 to
    /// numberOfItems-1 and does not wrap.
    /// </summary>
    private int currentIndex = 0;
    private int numberOfItems;
    public int objectLimit = 5000;

    /// <summary>
    /// Whole degrees, brought back into 0..359 by Update's wrap step; displayAngle is the eased
    /// value drawn on the preview and can briefly fall outside that range.
    /// </summary>
    private int currentAngle = 0;
    private float displayAngle = 0;

    private Vector3 mousePos = Vector3.zero;
    private Vector3 mousePosPrev = Vector3.zero;
    private Vector3 mousePosFirstHeld = Vector3.zero;

    private Vector3 mousePosWorld = Vector3.zero;
    private Vector3 mousePosWorldInt = Vector3.zero;
    private Vector3 mousePosWorldIntPrev = Vector3.zero;

    /// <summary>
    /// Nine layers (currentZ -4..4, stored at currentZ + 4), each with 2000 one-unit columns
    /// listing the objects placed at that x; an object's row is read back from its transform's y.
    /// </summary>
    public List<GameObject>[][] levelData = new List<GameObject>[9][];

    public Color[] zColors;
    public TextMeshProUGUI itemDescription;
    public TextMeshProUGUI objectLimitText;
    private int currentZ;
    /// <summary>
    /// Rounded camera x from the previous frame, used to detect scrolling in whole columns.
    /// </summary>
    private int lastX;

    /// <summary>
    /// Lets a held left button place once per cell: it is cleared by a placement and set again when
    /// the button is released or the cursor reaches another cell.
    /// </summary>
    private bool canPlace = false;
    /// <summary>
    /// Stays true while a left press that began over UI is still held, so a drag starting on a UI
    /// button paints nothing.
    /// </summary>
    private bool overUI = false;
    LevelEditor editor;
    // Start is called before the first frame update
    void Start()
    {
        // ItemScript measures its distance against this shared value, so it is reset before items
        // are spawned here.
        PathFollower.distanceTravelled = 0f;
        editor = FindObjectOfType<LevelEditor>();
        numberOfItems = editor.items.Length;
        UpdateCursorObject();
        // Loaded data is converted into layers and columns; otherwise nine layers of 2000 empty
        // lists are built so that every later column lookup finds a list.
        if (LevelEditor.levelData != null)
        {
            levelData = LevelEditor.EditorDataToFlatData(LevelEditor.levelData);
            // The camera is clamped before RefreshObjects because the render bounds come from
            // FlatCamera's sides.
            Camera.main.gameObject.GetComponent<FlatCamera>().ClampPosition();
            RefreshObjects();
        }
        else
        {
            for (int i = 0; i < levelData.Length; i++)
            {
                levelData[i] = new List<GameObject>[2000];
                for (int j = 0; j < levelData[i].Length; j++)
                {
                    levelData[i][j] = new List<GameObject>();
                }
            }
        }

    }
    void FixedUpdate()
    {
        // Cursor easing runs at the fixed step, so its constant Lerp factor does not depend on
        // frame rate.
        RotateCursorObject();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs before the placement checks so that overUI already reflects this frame's press.
        NullifyIfOverUI();
        //Get other mouse positions
        mousePos = Input.mousePosition;
        mousePosWorld = cam.ScreenToWorldPoint(mousePos);
        // Z is zeroed so the mouse point lies in the editing plane; GetIntWorldCoords then fills
        // in currentZ.
        mousePosWorld = Utils.ChangeZ(mousePosWorld, 0);
        mousePosWorldInt = GetIntWorldCoords(mousePosWorld);

        //Scroll or change level color
        if (Input.GetKey(KeyCode.LeftControl))
        {
            if (Input.mouseScrollDelta.y < 0)
            {
                cam.orthographicSize += 1;
                RefreshObjects();
            }
            if (Input.mouseScrollDelta.y > 0)
            {
                cam.orthographicSize -= 1;
                RefreshObjects();
            }
            // Zoom is held between 5 and 15, applied after the refresh.
            cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, 5, 15); 
        }
        else
        {
            // Without Control held, scrolling down selects the next item and scrolling up the
            // previous one.
            if (Input.mouseScrollDelta.y < 0)
            {
                currentIndex += 1;
                currentIndex = Mathf.Clamp(currentIndex, 0, numberOfItems-1);
                UpdateCursorObject();
            }
            if (Input.mouseScrollDelta.y > 0)
            {
                currentIndex -= 1;
                currentIndex = Mathf.Clamp(currentIndex, 0, numberOfItems-1);
                UpdateCursorObject();
            }
        }

        if (Input.GetMouseButtonDown(2))
        {
            mousePosFirstHeld = mousePos;
        }
        // The middle button acts as an eyedropper only if it is released within 16 screen pixels
        // of where it was pressed, so middle-button drags pick nothing.
        if (Input.GetMouseButtonUp(2) && Vector3.Distance(mousePosFirstHeld, mousePos) < 16 && mousePosWorldInt.x >= 0 && mousePosWorldInt.x < 2000)
        {
            //Use the middle mouse button as eyedropper
            List<GameObject> foundList = levelData[currentZ+4][(int)mousePosWorldInt.x];
            // Copies the item index and angle from the first object in this column whose y equals
            // the cell's row.
            for (int i = 0; i < foundList.Count; i++)
            {
                GameObject itemObject = foundList[i];
                if (itemObject.transform.position.y == mousePosWorldInt.y)
                {
                    currentIndex = itemObject.GetComponent<FlatItem>().index;
                    currentAngle = itemObject.GetComponent<FlatItem>().angle;
                    UpdateCursorObject();
                    break;
                }
            }
        }

        UpdateUI();
        RepositionCursorObject();
        UpdateBackground();

        // Place and destroy tiles
        if (canPlace && !overUI)
        {
            if (Input.GetMouseButton(0))
            {
                // Cleared at once so that holding the button does not place again in the same cell
                // on the next frame.
                canPlace = false;
                bool isInBounds = mousePosWorldInt.x >= 0 && mousePosWorldInt.x < 2000 && mousePosWorldInt.y >= -10 && mousePosWorldInt.y < 30;
                // The count is taken before any replacement, so at the limit even overwriting an
                // occupied cell is refused.
                bool isAtLimit = GetTotalItems() >= objectLimit;
                if (isInBounds && !isAtLimit)
                {
                    //Delete an object if there is one in the way
                    List<GameObject> foundList = levelData[currentZ + 4][(int)mousePosWorldInt.x];
                    // Keeps one object per cell: the occupant is flagged dead, so ItemScript
                    // shrinks and destroys it, and it is removed from the column before the new
                    // object is added.
                    for (int i = 0; i < foundList.Count; i++)
                    {
                        GameObject itemObject = foundList[i];
                        if (itemObject.transform.position.y == mousePosWorldInt.y)
                        {
                            itemObject.GetComponentInChildren<ItemScript>().dead = true;
                            foundList.RemoveAt(i);
                            break;
                        }
                    }
                    //Place the object under the mouse
                    GameObject newItem = Instantiate(editor.items[currentIndex], new Vector3(mousePosWorldInt.x, mousePosWorldInt.y, 0), Quaternion.identity);
                    //Rotate
                    newItem.transform.forward = Vector3.right;
                    newItem.transform.Rotate(new Vector3(-currentAngle, 0, 0));
                    //Add the new object under the mouse to the list of items to spawn in each level, as well as the FlatItem
                    levelData[currentZ + 4][(int)mousePosWorldInt.x].Add(newItem);
                    // FlatItem stores the index, cell and angle for the eyedropper, FlatMusic and
                    // the save conversion; z is currentZ.
                    newItem.AddComponent<FlatItem>();
                    newItem.GetComponent<FlatItem>().index = currentIndex;
                    newItem.GetComponent<FlatItem>().x = (int)mousePosWorldInt.x;
                    newItem.GetComponent<FlatItem>().y = (int)mousePosWorldInt.y;
                    newItem.GetComponent<FlatItem>().z = (int)mousePosWorldInt.z;
                    newItem.GetComponent<FlatItem>().angle = currentAngle;
                }
            }
        }
        else
        {
            if (!Input.GetMouseButton(0))
            {
                canPlace = true;
            }
            if (mousePosWorldInt != mousePosWorldIntPrev)
            {
                canPlace = true;
            }
        }

        //Delete items
        if (Input.GetMouseButton(1))
        {
            // The rounded x, the same column that placing uses.
            int xValue = (int)(mousePosWorldInt.x);
            // Same column range as placing, but with no row limit; an empty column simply loops
            // zero times.
            if (xValue >= 0 && xValue <= 1999)
            {
                List<GameObject> foundList = levelData[currentZ + 4][xValue];
                for (int i = 0; i < foundList.Count; i++)
                {
                    GameObject itemObject = foundList[i];
                    if (itemObject.transform.position.y == mousePosWorldInt.y)
                    {
                        itemObject.GetComponentInChildren<ItemScript>().dead = true;
                        foundList.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        //Change angle
        if (Input.GetKey(KeyCode.LeftShift))
        {
            // Shift gives 5-degree steps; without it, each press turns 45 degrees.
            if (Input.GetKeyDown(KeyCode.Q))
            {
                currentAngle += 5;
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                currentAngle -= 5;
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                currentAngle += 45;
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                currentAngle -= 45;
            }
        }
        // Wraps currentAngle into 0..359 and shifts displayAngle by the same 360 so the easing
        // takes the short way. Example: at 0, E gives -45, which becomes 315, and displayAngle
        // goes from 0 to 360, so the preview eases from 360 down to 315.
        if (currentAngle < 0)
        {
            currentAngle += 360;
            displayAngle += 360;
        }
        else if (currentAngle >= 360)
        {
            currentAngle -= 360;
            displayAngle -= 360;
        }

        //Change Z coordinate
        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Z))
        {
            // Up or Z lowers currentZ and Down or C raises it; the clamp keeps currentZ + 4 within
            // the nine layers, and the refresh switches the visible layer.
            currentZ -= 1;
            currentZ = Mathf.Clamp(currentZ, -4, 4);
            RefreshObjects();
        }
        if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.C))
        {
            currentZ += 1;
            currentZ = Mathf.Clamp(currentZ, -4, 4);
            RefreshObjects();
        }

        // Saved last so the next frame's cell comparison, which re-arms canPlace, sees this
        // frame's values.
        mousePosPrev = mousePos;
        mousePosWorldIntPrev = mousePosWorldInt;
        int prevX = lastX;
        lastX = (int)(Mathf.Round(Camera.main.gameObject.transform.position.x));
        // An incremental update runs only when the rounded camera x changes; a previous value of
        // 0, which is also lastX's starting value, skips it.
        if (lastX != prevX && prevX != 0)
        {
            UpdateRendering(prevX);
        }
    }
    /// <summary>
    /// Moves the active window by the camera's movement, read against bounds already at the new
    /// position. Example: going from 100 to 103 gives d = 3, so columns LeftRenderBound()-3 through
    /// LeftRenderBound() are disabled and RightRenderBound()-3 through RightRenderBound() are
    /// enabled. Moving left enables LeftRenderBound() through LeftRenderBound()+d and disables
    /// RightRenderBound() through RightRenderBound()+d. Only the current layer is touched.
    /// </summary>
    private void UpdateRendering(int prevX)
    {
        if (lastX > prevX)
        {
            //Disable what fell off the screen
            for (int i = Mathf.Max(0, LeftRenderBound() - (lastX - prevX)); i < LeftRenderBound() + 1; i++)
            {
                List<GameObject> foundList = levelData[currentZ + 4][i];
                for (int j = 0; j < foundList.Count; j++)
                {
                    foundList[j].SetActive(false);
                }
            }
            //Enable what entered the screen
            for (int i = RightRenderBound() - (lastX - prevX); i <= Mathf.Min(1999, RightRenderBound()); i++)
            {
                List<GameObject> foundList = levelData[currentZ + 4][i];
                for (int j = 0; j < foundList.Count; j++)
                {
                    foundList[j].SetActive(true);
                }
            }
        }
        else
        {
            for (int i = Mathf.Max(0, LeftRenderBound()); i < LeftRenderBound() + (prevX - lastX) + 1; i++)
            {
                List<GameObject> foundList = levelData[currentZ + 4][i];
                for (int j = 0; j < foundList.Count; j++)
                {
                    foundList[j].SetActive(true);
                }
            }
            for (int i = RightRenderBound(); i < Mathf.Min(2000, RightRenderBound() + (prevX - lastX) + 1); i++)
            {
                List<GameObject> foundList = levelData[currentZ + 4][i];
                for (int j = 0; j < foundList.Count; j++)
                {
                    foundList[j].SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Rounds to the nearest whole unit: (3.6, -0.4) becomes (4, 0, currentZ). Mathf.RoundToInt
    /// sends halves to the even neighbour, so 2.5 becomes 2.
    /// </summary>
    private Vector3 GetIntWorldCoords(Vector3 vec)
    {
        int xInt = Mathf.RoundToInt(vec.x);
        int yInt = Mathf.RoundToInt(vec.y);
        int zInt = currentZ;
        return new Vector3(xInt, yInt, zInt);
    }

    private void UpdateBackground()
    {
        // zColors needs at least nine entries, one per layer.
        Camera.main.backgroundColor = zColors[currentZ + 4];
    }

    /// <summary>
    /// Deactivates every layer, then re-enables only the current layer's columns between the render
    /// bounds, which hides all other layers.
    /// </summary>
    private void RefreshObjects()
    {
        DeactivateAll();
        for (int i = LeftRenderBound(); i <= RightRenderBound(); i++)
        {
            List<GameObject> foundList = levelData[currentZ + 4][i];
            for (int j = 0; j < foundList.Count; j++)
            {
                foundList[j].SetActive(true);
            }
        }
    }
    private void DeactivateAll()
    {
        for (int i = 0; i < levelData.Length; i++)
        {
            for (int j = 0; j < levelData[i].Length; j++)
            {
                List<GameObject> foundList = levelData[i][j];
                for (int k = 0; k < foundList.Count; k++)
                {
                    foundList[k].SetActive(false);
                }
            }
        }
    }
    private void ActivateAll()
    {
        for (int i = 0; i < levelData.Length; i++)
        {
            for (int j = 0; j < levelData[i].Length; j++)
            {
                List<GameObject> foundList = levelData[i][j];
                for (int k = 0; k < foundList.Count; k++)
                {
                    foundList[k].SetActive(true);
                }
            }
        }
    }
    private void UpdateUI()
    {
        itemDescription.text = editor.itemNames[currentIndex] + "\n";
        itemDescription.text += "(" + mousePosWorldInt.x.ToString() + ", " + mousePosWorldInt.y.ToString() + ", " + mousePosWorldInt.z.ToString() + ")\n";
        itemDescription.text += currentAngle.ToString() + " degrees";
        // Through this call, GetTotalItems walks every list on every frame.
        objectLimitText.text = "Objects: " + GetTotalItems().ToString() + "/" + objectLimit.ToString(); 
    }
    private void RepositionCursorObject()
    {
        cursorObject.transform.position = mousePosWorld;
        // The preview follows the unrounded mouse position at z -2 rather than snapping to the
        // cell.
        cursorObject.transform.position = Utils.ChangeZ(cursorObject.transform.position, -2);
        // For item index 31, ColorChangerEditor computes the preview's colour from its height and
        // the displayed angle.
        if (currentIndex == 31)
        {
            cursorObject.GetComponent<ColorChangerEditor>().myColor = cursorObject.GetComponent<ColorChangerEditor>().GetColorAtValues(cursorObject.transform.position.y, displayAngle);
        }
    }	
	private void RotateCursorObject()
    {
        // Each fixed step covers 10% of the remaining gap: easing from 0 toward 45 gives 4.5, then
        // 8.55.
        displayAngle = Mathf.Lerp(displayAngle, currentAngle, 0.1f);
        // Turns the preview in the screen plane about the view axis, then adds a 90-degree turn
        // about y.
        cursorObject.transform.rotation = Quaternion.AngleAxis(displayAngle, Vector3.forward);
        cursorObject.transform.Rotate(new Vector3(0, 90, 0));
    }
    private void NullifyIfOverUI()
    {
        // Set only on the frame a press starts over UI and cleared once the button is up, so it
        // stays true through the whole drag.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButtonDown(0))
        {
            overUI = true;
        }
        else if (!Input.GetMouseButton(0))
        {
            overUI = false;
        }
    }
    /// <summary>
    /// Replaces the preview with a fresh instance of the selected prefab, parented to this editor;
    /// RotateCursorObject sets its rotation on the next fixed step.
    /// </summary>
    private void UpdateCursorObject()
    {
        if (cursorObject)
        {
            Destroy(cursorObject);
        }
        cursorObject = Instantiate(editor.items[currentIndex], mousePosWorld, Quaternion.identity);
        cursorObject.transform.SetParent(transform);
        cursorObject.transform.forward = Vector3.right;
    }

    /// <summary>
    /// Counts objects in all nine layers, not only the current one, both for the limit and for the
    /// on-screen counter.
    /// </summary>
    private int GetTotalItems()
    {
        int count = 0;
        for (int i = 0; i < levelData.Length; i++)
        {
            for (int j = 0; j < levelData[i].Length; j++)
            {
                List<GameObject> foundList = levelData[i][j];
                for (int k = 0; k < foundList.Count; k++)
                {
                    count += 1;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Takes the camera's left edge, rounds it, widens it by 10 columns and floors it at 0: a
    /// leftSide of 4.6 gives 5 - 10 = -5, so the result is 0.
    /// </summary>
    private int LeftRenderBound()
    {
        int val = (int)(Mathf.Round(Camera.main.gameObject.GetComponent<FlatCamera>().leftSide)) - 10;
        if (val >= 0)
        {
            return val;
        }
        return 0;
    }
    /// <summary>
    /// Widens the right edge by 10 columns and caps it at 1999: a rightSide of 1995.2 gives 2005,
    /// so the result is 1999.
    /// </summary>
    private int RightRenderBound()
    {
        int val = (int)(Mathf.Round(Camera.main.gameObject.GetComponent<FlatCamera>().rightSide)) + 10;
        if (val < 2000)
        {
            return val;
        }
        return 1999;
    }
    /// <summary>
    /// The converted data goes into static LevelEditor.levelData, which Start reads back the next
    /// time this editor opens.
    /// </summary>
    public void SaveAndQuit()
    {
        LevelEditor.levelData = LevelEditor.FlatDataToEditorData(levelData, GetTotalItems());
        SceneManager.LoadScene("HUB");
    }
}
