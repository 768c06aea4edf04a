using System.Collections.Generic;
using UnityEngine;
using PathCreation;
using TMPro;
using UnityEngine.UI;

// generates world in a given window
// mainly used in level editor
public class PathWorldViewer : MonoBehaviour
{
    public PathCreator pathCreator; // what path to use
    public GameObject holder; // the parent object of all generated items
    public LevelEditor levelEditor; // self explanatory
    public int creationDistance = 14;
    public int deletionDistance = 50;
    public float spd = 10f;
    
    List<GameObject> items = new List<GameObject>(); // where the items currently being rendered are located in the array

    public int arrayIndex; // what index the for loops are using at the moment
    public TMP_Dropdown dropdown; // display
    /// <summary>
    /// Distance along the path in the same units as the item x column; clamped to 0..furthestBlockX
    /// while arrow keys move it.
    /// </summary>
    public float playerPos; // used to proportionaly move objects along with the player, in the part display mode
    public GameObject sectionMarker; // the player object, always set at the middle

    public Slider slider; // just another part of the display

    // item data
    int[,] data;
    const float minSpacing = 0.1f;

    /// <summary>
    /// Taken from the last row of the data, so rows are assumed sorted by x; it stays 0 when there
    /// is no data.
    /// </summary>
    private int furthestBlockX;

    private void Start() {
        data = LevelEditor.levelData; // inherit from editor
        // Guards empty data so furthestBlockX stays 0 instead of indexing row -1.
        if (data != null && data.GetLength(0) > 0) furthestBlockX = data[data.GetLength(0) - 1, 1];
    }

    void Update() {
        // slider only visible in part display mode
        slider.gameObject.SetActive(dropdown.value == 1);

        if (dropdown.value == 1) {
            // Holding Left Shift moves the marker ten times faster, e.g. spd 10 gives 100 units
            // per second.
            float multi = 1;
            if (Input.GetKey(KeyCode.LeftShift)) {
                multi = 10f;
            }

            // go left or right
            float change = 0;
            if (Input.GetKey(KeyCode.LeftArrow)) {
                change--;
            }

            if (Input.GetKey(KeyCode.RightArrow)) {
                change++;
            }

            // Only rebuilds when a key is held, because part preview destroys and re-instantiates
            // everything on every call.
            if (change != 0f) {
                // change index
                playerPos += spd * multi * change * Time.deltaTime;

                // clamp
                playerPos = Mathf.Clamp(playerPos, 0f, furthestBlockX);
                
                // update stuff
                UpdateSlider();
                UpdatePath();
            }
        }
    }

    void GenerateFull() {
        // move existing objs
        if (pathCreator == null || holder == null || data == null) return; // prevent unity-wide stack overflow errors

        // copied from item generator code, cuz im lazy

        if (items.Count != data.GetLength(0)) {
            // recreate everything
            DestroyObjects();
            items = new List<GameObject>();
            for (arrayIndex = 0; arrayIndex < data.GetLength(0); arrayIndex++) {
                items.Add(CreateObject(arrayIndex));
            }

        }
        else {
            for (arrayIndex = 0; arrayIndex < data.GetLength(0); arrayIndex++) {
                MoveObject(arrayIndex);
            }
        }
    }

    void GeneratePart() {
        // clone it to the correct position
        GameObject section = Instantiate(sectionMarker);
        // The marker copy is parented to this object, not to holder, so DestroyObjects only clears
        // it when holder is this object.
        section.transform.position = pathCreator.path.GetPointAtDistance(playerPos);
        section.transform.rotation = pathCreator.path.GetRotationAtDistance(playerPos);
        section.transform.parent = transform;

        // loop through all items in array and generate neccessary objects
        float minX = playerPos - deletionDistance;
        float maxX = playerPos + creationDistance;

        // find where item creation area starts
        int index = 0;
        // Linear scan that relies on rows being sorted by x; the second loop stops at the first
        // row past maxX.
        while (index < data.GetLength(0) && !(data[index, 1] > minX)) {
            index++;
        }

        while (index < data.GetLength(0) && data[index, 1] < maxX) {
            // place on path
            CreateObject(index);

            // end
            index++;
        }
    }

    GameObject CreateObject(int ind) {
        int id = data[ind, 0];
        float xPos = data[ind, 1];
        float yPos = data[ind, 2];
        float xOff = data[ind, 3];
        float rot = data[ind, 4];

        // create obj
        GameObject obj = levelEditor.items[id];

        // place on path
        Vector3 pos = pathCreator.path.GetPointAtDistance(xPos);
        Quaternion rt = pathCreator.path.GetRotationAtDistance(xPos);

        // Adds a quarter turn about z to the path rotation so the item's up and right axes line up
        // with the track.
        rt = Quaternion.Euler(rt.eulerAngles.x, rt.eulerAngles.y, rt.eulerAngles.z + 90f);

        GameObject item = Instantiate(obj, pos, rt, transform);

        item.transform.position += item.transform.up * yPos;
        item.transform.position += item.transform.right * xOff;

        // The rot column turns the item about its own x axis after the offsets are applied, so the
        // offsets use the unrotated axes.
        item.transform.Rotate(new Vector3(-rot, 0f, 0f), Space.Self);

        if (id == 31) {
            // color changer!
            ColorChangerEditor changer = item.GetComponent<ColorChangerEditor>();

            // Hue comes from rot, and brightness from yPos capped at 0.9, e.g. yPos 0 gives value
            // 0.9 and yPos -5 gives 0.45.
            changer.myColor = Color.HSVToRGB((rot / 360f) % 1f, 0.7f, Mathf.Min(1f, ((yPos + 10) / 10f)) * 0.9f);
            changer.myDistance = xPos;
        }

        if (id == 27 || id == 28 || id == 29) {
            // switch bin around
            item.GetComponentsInChildren<PortalScript>()[0].myDist = xPos;
        }

        // iz mein las secrit integer
        item.transform.position += new Vector3(0f, 1f, 0f) * ((xPos % 100) / 10000f);

        item.GetComponent<ItemScript>().xPos = xPos;
        item.GetComponent<ItemScript>().startSmall = false;

        return item;
    }

    void MoveObject(int ind) {
        int id = data[ind, 0];
        float xPos = data[ind, 1];
        float yPos = data[ind, 2];
        float xOff = data[ind, 3];
        float rot = data[ind, 4];

        // only reassign pos and rot
        Vector3 pos = pathCreator.path.GetPointAtDistance(xPos);
        Quaternion rt = pathCreator.path.GetRotationAtDistance(xPos);

        rt = Quaternion.Euler(rt.eulerAngles.x, rt.eulerAngles.y, rt.eulerAngles.z + 90f);

        // Assumes items still matches data row for row; GenerateFull only calls this when the
        // counts are equal.
        GameObject obj = items[ind];

        obj.transform.position = pos;
        obj.transform.rotation = rt;

        obj.transform.position += obj.transform.up * yPos;
        obj.transform.position += obj.transform.right * xOff;

        obj.transform.Rotate(new Vector3(-rot, 0f, 0f), Space.Self);

        // iz mein las secrit integer
        obj.transform.position += new Vector3(0f, 1f, 0f) * ((xPos % 100f) / 10000f);
    }

    void DestroyObjects() {
        // Walks backwards so removing a child does not shift the indices still to visit.
        for (int i = holder.transform.childCount - 1; i >= 0; i--) {
            // destroy now
            DestroyImmediate(holder.transform.GetChild(i).gameObject);
        }
    }

    public void UpdatePath() {
        // check if path is there
        if (pathCreator != null) {
            if (data == null) return;

            switch (dropdown.value) {
                case 0: // default, erase all
                    DestroyObjects();
                    items = new List<GameObject>();
                    break;
                case 1: // part preview
                    DestroyObjects();
                    // Part preview leaves items empty, so switching to full preview always
                    // rebuilds instead of moving objects it does not track.
                    items = new List<GameObject>(); // prevents the repositioning code from running in full preview mode
                    GeneratePart();
                    break;
                case 2: // full preview
                    GenerateFull();
                    break;
            }
        }
    }

    public void SliderUpdated() {
        // The slider runs 0..1, mapped onto 0..furthestBlockX.
        playerPos = slider.value * furthestBlockX;

        UpdatePath();
    }

    void UpdateSlider() {
        // set correct value
        // With furthestBlockX 0 the marker can only be at 0.
        slider.value = furthestBlockX > 0 ? playerPos / furthestBlockX : 0;
    }
}
