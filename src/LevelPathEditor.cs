/*
 * Edits the level's path as an ordered list of anchor objects and rebuilds a Bezier path through
 * them after each change. Start loads saved anchors from LevelEditor.pathData. Update turns mouse
 * clicks into adding, inserting, deleting, selecting and dragging anchors, and keys into nudging
 * or rolling the selected one. Every edit calls UpdatePath, which appends a far extension point,
 * rebuilds the path, applies anchor angles and refreshes the PathWorldViewer. SaveAndQuit writes
 * the anchors back to pathData and loads HUB, where LevelEditor saves the file.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using PathCreation;

public class LevelPathEditor : MonoBehaviour
{
    PathCreator pathCreator;

    /// <summary>
    /// Upper bound on anchors; shift-clicks stop adding once the count reaches it.
    /// </summary>
    public int anchorLimit = 500;
    /// <summary>
    /// List order is path order; UpdatePath needs at least two entries.
    /// </summary>
    public List<GameObject> anchorObjects;
    public GameObject anchor;

    public LayerMask groundMask;
    public LayerMask anchorMask;

    /// <summary>
    /// At most one anchor at a time carries selectedColor.
    /// </summary>
    public GameObject selectedAnchor;

    public TextMeshProUGUI itemDescription;
    public TextMeshProUGUI objectLimitText;

    /// <summary>
    /// Switches clicks, drags and keys between ground-plane editing and free 3D editing, which adds
    /// up/down movement and roll.
    /// </summary>
    public bool pathIs3d;

    public Material selectedColor;
    public Material normalColor;

    Vector3 mousePos;
    /// <summary>
    /// Last frame's mouse position, so a drag moves the anchor only when the cursor has moved.
    /// </summary>
    Vector3 mousePosPrev;

    public Image toggleImage;
    public Sprite offSprite;
    public Sprite onSprite;

    public GameObject arrow;
    public GameObject helpMenu;

    Camera cam;

    void Start()
    {
        // Resets the static follower distance to zero.
        PathFollower.distanceTravelled = 0;
        cam = FindObjectOfType<Camera>();
        pathCreator = FindObjectOfType<PathCreator>();
        // Saved anchors replace the scene's default ones only when there are at least two;
        // otherwise the defaults stay.
        if (LevelEditor.pathData != null && LevelEditor.pathData.GetLength(0) > 1) 
        {
            for (int i = 0; i < anchorObjects.Count; i++)
            {
                Destroy(anchorObjects[i]);
            }
            // Saved coordinates are in hundredths; EditorDataToPathData scales them back to units.
            anchorObjects = LevelEditor.EditorDataToPathData(LevelEditor.pathData, anchor);
        }

        // Builds the first path, which needs at least two anchors.
        UpdatePath();
    }

    void Update()
    {
        // While the help menu is open, no input is handled and mousePosPrev is not updated.
        if (helpMenu.activeSelf) return;
        mousePos = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // isFull blocks every shift-click add; inserting also needs room for two anchors.
        bool isFull = (anchorObjects.Count >= anchorLimit);

        UpdateUI();
        //mouse click, either add a point, select a point, or do nothing
        if (Input.GetMouseButtonDown(0))
        {
            bool deselect = true;
            if (Input.GetKey(KeyCode.LeftShift) && !isFull) //add point(s)
            {
                //add a new point between two other points using shift
                if (Physics.Raycast(ray, out hit, 1000, anchorMask))
                {
                    // Insertion adds two anchors, so the count must be below anchorLimit - 1: with
                    // a limit of 500, 498 anchors can still grow to 500.
                    if (anchorObjects.Count < anchorLimit - 1)
                    {
                        GameObject targetAnchor = hit.collider.gameObject;
                        int targetIndex = anchorObjects.IndexOf(targetAnchor);
                        //cant be first or last, already checked if anchor is selected for deselect by Physics.Raycast
                        if (targetIndex > 0 && targetIndex < anchorObjects.Count - 1)
                        {
                            //two new points halfway between surrouding points for other anchors
                            Vector3 posA = anchorObjects[targetIndex - 1].transform.position;
                            Vector3 posB = targetAnchor.transform.position;
                            Vector3 posC = anchorObjects[targetIndex + 1].transform.position;
                            //find time along path
                            float timeA = pathCreator.path.GetClosestTimeOnPath(posA);
                            float timeB = pathCreator.path.GetClosestTimeOnPath(posB);
                            float timeC = pathCreator.path.GetClosestTimeOnPath(posC);
                            //midpoint of one path to another
                            float midTimeAB = timeB + ((timeA - timeB) / 2);
                            float midTimeBC = timeB + ((timeC - timeB) / 2);
                            Vector3 pointmidAB = pathCreator.path.GetPointAtTime(midTimeAB);
                            Vector3 pointmidBC = pathCreator.path.GetPointAtTime(midTimeBC);

                            GameObject tempAnchorAB = Instantiate(anchor, pointmidAB, Quaternion.identity);
                            GameObject tempAnchorBC = Instantiate(anchor, pointmidBC, Quaternion.identity);

                            tempAnchorAB.GetComponent<AnchorScript>().Snap();
                            tempAnchorBC.GetComponent<AnchorScript>().Snap();

                            // BC goes in after B first so B's index is unchanged for the next
                            // insert; [A, B, C] becomes [A, AB, B, BC, C].
                            anchorObjects.Insert(targetIndex + 1, tempAnchorBC);
                            anchorObjects.Insert(targetIndex, tempAnchorAB);
                            UpdatePath();
                        }
                        // A shift-click on any anchor, first or last included, sets this, so the
                        // selection check below fails and any selection is cleared.
                        deselect = false;
                    }
                }
                //in 3d add a point in front of the camera instead of on the ground. slightly iffy
                else if (pathIs3d)
                {
                    // The new anchor sits under the cursor at the same camera depth as the last
                    // anchor.
                    float distance = cam.WorldToScreenPoint(anchorObjects[anchorObjects.Count-1].transform.position).z;
                    Vector3 mousePos3d = new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance);
                    Vector3 worldPoint = cam.ScreenToWorldPoint(mousePos3d);
                    GameObject tempAnchor = Instantiate(anchor, worldPoint, Quaternion.identity);
                    tempAnchor.GetComponent<AnchorScript>().Snap();
                    // Shift-clicks off an anchor always append to the end of the path.
                    anchorObjects.Add(tempAnchor);
                    UpdatePath();
                }
                //normal click on ground
                else if (Physics.Raycast(ray, out hit, 1000, groundMask))
                {
                    // Ground anchors are flattened to y = 0.
                    Vector3 rayPos = new Vector3(hit.point.x, 0, hit.point.z);
                    GameObject tempAnchor = Instantiate(anchor, rayPos, Quaternion.identity);
                    tempAnchor.GetComponent<AnchorScript>().Snap();
                    anchorObjects.Add(tempAnchor);
                    UpdatePath();
                }
            }
            else if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftCommand))) //erase point(s)
            {
                //delete one point using control
                if (Physics.Raycast(ray, out hit, 1000, anchorMask) && anchorObjects.Count > 2) 
                {
                    GameObject targetAnchor = hit.collider.gameObject;
                    anchorObjects.Remove(targetAnchor);
                    Destroy(targetAnchor);
                    UpdatePath();
                }
                // Control-clicks never select, so any current selection is cleared below.
                deselect = false;
            }
            //select point with mouse
            if (Physics.Raycast(ray, out hit, 1000, anchorMask) & deselect)
            {
                if (selectedAnchor != null)
                {
                    // The previous anchor gets its normal material back before the switch.
                    selectedAnchor.GetComponent<Renderer>().material = normalColor;
                }
                selectedAnchor = hit.collider.gameObject;
                selectedAnchor.GetComponent<Renderer>().material = selectedColor;
            }
            else //deselect
            {
                if (selectedAnchor != null)
                {
                    selectedAnchor.GetComponent<Renderer>().material = normalColor;
                    selectedAnchor = null;
                }
            }
        }
        //mouse move selected point, slightly iffy
        if (Input.GetMouseButton(0) && selectedAnchor != null && mousePos != mousePosPrev)
        {
            if (pathIs3d)
            {
                // Keeps the anchor at its current camera depth while it follows the cursor.
                float distance = cam.WorldToScreenPoint(selectedAnchor.transform.position).z;
                Vector3 mousePos3d = new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance);
                Vector3 worldPoint = cam.ScreenToWorldPoint(mousePos3d);
                selectedAnchor.transform.position = worldPoint;
                selectedAnchor.GetComponent<AnchorScript>().Snap();
                UpdatePath();
            }
            else if (Physics.Raycast(ray, out hit, 1000, groundMask))
            {
                Vector3 rayPos = new Vector3(hit.point.x, 0, hit.point.z);
                selectedAnchor.transform.position = rayPos;
                selectedAnchor.GetComponent<AnchorScript>().Snap();
                UpdatePath();
            }
        }

        //arrow thats -ONLY- shown when there is a selected anchor and theres 3d mode
        arrow.SetActive(selectedAnchor != null && pathIs3d);
        if (arrow.activeSelf)
        {
            arrow.transform.position = selectedAnchor.transform.position;
            // The arrow takes the path's rotation at the point nearest the anchor.
            float distance = pathCreator.path.GetClosestDistanceAlongPath(selectedAnchor.transform.position);
            arrow.transform.rotation = pathCreator.path.GetRotationAtDistance(distance);
        }

        //keyboard inputs for selected point, yucky nested if statements
        if (!Input.GetMouseButton(1) && selectedAnchor != null)
        {
            //movement
            float movementMult = 0.1f;
            int rotationMult = 10;
            if (Input.GetKey(KeyCode.LeftShift)) //slow and precise
            {
                movementMult = 0.01f;
                rotationMult = 1;
            }
            // Checked after shift, so holding both keys gives the fast values.
            if (Input.GetKey(KeyCode.LeftControl)) //fast movement
            {
                movementMult = 1f;
                rotationMult = 45;
            }
            Vector3 moveVector = Vector3.zero;
            // GetKeyDown moves one step per press: with shift held, W moves the anchor 0.01 along
            // +z.
            if        (Input.GetKeyDown(KeyCode.W)) {
                moveVector += new Vector3(0, 0, 1);
            }
            if        (Input.GetKeyDown(KeyCode.A)) {
                moveVector += new Vector3(-1, 0, 0);
            }
            if        (Input.GetKeyDown(KeyCode.S)) {
                moveVector += new Vector3(0, 0, -1);
            }
            if        (Input.GetKeyDown(KeyCode.D)) {
                moveVector += new Vector3(1, 0, 0);
            }
            if (pathIs3d) //3d controls
            {
                if        (Input.GetKeyDown(KeyCode.Q)) {
                    moveVector += new Vector3(0, -1, 0);
                }
                if        (Input.GetKeyDown(KeyCode.E)) {
                    moveVector += new Vector3(0, 1, 0);
                }
            }
            // Keys pressed on the same frame add together, so W and D together move on both axes.
            if (!Equals(moveVector, Vector3.zero))
            {
                selectedAnchor.transform.position += moveVector * movementMult;
                UpdatePath();
            }
            if (pathIs3d)
            {
                int rotation = 0;
                if (Input.GetKeyDown(KeyCode.Z)) {
                    rotation++;
                }
                if (Input.GetKeyDown(KeyCode.C)) {
                    rotation--;
                }
                if (rotation != 0) {
                    AnchorScript script = selectedAnchor.GetComponent<AnchorScript>();
                    // Angles wrap into 0 to 359: 355 plus 10 gives 365, which is stored as 5.
                    script.angle += (rotation * rotationMult);
                    if (script.angle >= 360) script.angle -= 360;
                    if (script.angle < 0) script.angle += 360;
                    UpdatePath();
                }
            }

        }
        mousePosPrev = mousePos;
    }

    void UpdateUI()
    {
        objectLimitText.text = "Points: " + anchorObjects.Count.ToString() + "/" + anchorLimit.ToString();
        itemDescription.gameObject.SetActive(selectedAnchor != null); 
        if (itemDescription.gameObject.activeSelf)
        {
            itemDescription.text = "Selected Point\n";
            // Appends the position in Vector3's default string form.
            itemDescription.text += selectedAnchor.transform.position;
            if (pathIs3d)
            {
                itemDescription.text += "\n" + selectedAnchor.GetComponent<AnchorScript>().angle + " degrees";
            }

        }
    }

    void UpdatePath()
    {
        // Collects positions only; angles are applied after the path is built.
        List<Vector3> points = new List<Vector3>();
        for (int i = 0; i < anchorObjects.Count; i++)
        {
            points.Add(anchorObjects[i].transform.position);
        }
        //add third point to have the player face a certain direction at the end, making end rotations more concise, to make buttons work better, etc.
        Vector3 point1 = points[points.Count - 1];
        Vector3 point2 = points[points.Count - 2];
        Vector3 extendedDirection = (point1 - point2).normalized * 2000;
        points.Add(extendedDirection + point1);


        //path setup
        pathCreator.bezierPath = new BezierPath(points, false, PathSpace.xyz); //world anchor points to path, creates path and points
        pathCreator.bezierPath.ControlPointMode = BezierPath.ControlMode.Aligned; //changes to control points, wont move anything, since all anchors are manually adjusted
        pathCreator.bezierPath.ControlPointMode = BezierPath.ControlMode.Automatic; //then lets the control points be placed automatically
        // Angles are set only for real anchors; the extension point keeps its default normal.
        for (int i = 0; i < anchorObjects.Count; i++) //changes local normal angle of anchors
        {
            pathCreator.bezierPath.SetAnchorNormalAngle(i, anchorObjects[i].GetComponent<AnchorScript>().angle);
        }

        //update the cam and player to reflect new path
        FindObjectOfType<PathWorldViewer>().UpdatePath();
    }

    public void SaveAndQuit()
    {
        // Anchors are stored in hundredths; LevelEditor.Awake in HUB then writes them to the save
        // file.
        LevelEditor.pathData = LevelEditor.PathDataToEditorData(anchorObjects);
        SceneManager.LoadScene("HUB");
    }

    public void ModeToggle()
    {
        // Flips only the mode and its icon; existing anchors keep their positions.
        if (pathIs3d)
        {
            pathIs3d = false;
            toggleImage.sprite = offSprite;
        }
        else
        {
            pathIs3d = true;
            toggleImage.sprite = onSprite;
        }
    }
}
