/*
 * Spawns objects in the same ordered, distance-triggered way as WorldGenerator, but for the level
 * open in the editor. Rows come from LevelEditor.levelData and prefabs from the LevelEditor
 * instance's items. Item ids differ from the other generator: portals are 27 to 29 and the pad is
 * 11. The color changer stays at 31 but uses ColorChangerEditor with its own brightness rule.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldGeneratorEditor : MonoBehaviour
{
    public GameObject[] itemPrefabs;

    public float renderDistance = 3;

    public int[,] myarrays;

    public PathFollower pathFollower;

    public int arrayIndex;

    public TextAsset[] levelFiles;

    public LevelEditor editor;

    private void Awake()
    {
        // The table reference is taken once, so assigning a new array to LevelEditor.levelData
        // after Awake is not seen here.
        myarrays = LevelEditor.levelData;
        editor = FindObjectOfType<LevelEditor>();
    }

    void Update()
    {
        while (true)
        {
            float checkDist = PathFollower.distanceTravelled + renderDistance;

            // Unlike WorldGenerator, a null table is accepted and simply spawns nothing.
            if (myarrays == null)
            {
                return;
            }
            if (myarrays.GetLength(0) == 0)
            {
                return;
            }
            if (arrayIndex >= myarrays.GetLength(0))
            {
                return;
            }
            // Column 1 is the row's distance along the path, compared with the look-ahead point.
            float lineCheck = myarrays[arrayIndex, 1];
            if (checkDist > lineCheck)
            {
                int id = myarrays[arrayIndex, 0];
                float xPosition = myarrays[arrayIndex, 1];
                float ypos = myarrays[arrayIndex, 2];
                float xpos = myarrays[arrayIndex, 3];
                float spin = myarrays[arrayIndex, 4];
                GameObject cube = editor.items[id];
                Vector3 instantiatePos = pathFollower.pathCreator.path.GetPointAtDistance(xPosition, pathFollower.endOfPathInstruction);
                Quaternion instantiateRot = pathFollower.pathCreator.path.GetRotationAtDistance(xPosition, pathFollower.endOfPathInstruction);
                instantiateRot = Quaternion.Euler(instantiateRot.eulerAngles.x, instantiateRot.eulerAngles.y, instantiateRot.eulerAngles.z + 90);
                GameObject newCube = Instantiate(cube, instantiatePos, instantiateRot);
                newCube.transform.position += newCube.transform.up * ypos;
                newCube.transform.position += newCube.transform.right * xpos;
                newCube.transform.Rotate(new Vector3(-spin, 0, 0), Space.Self);

                if (id == 31) //color changer
                {
                    ColorChangerEditor changer = newCube.GetComponent<ColorChangerEditor>();
                    // The hue wraps with % 1, so spin 450 gives 0.25. Brightness is min(1, (ypos +
                    // 10) / 10) * 0.9, so ypos 0 gives 0.9 and ypos -5 gives 0.45.
                    changer.myColor = Color.HSVToRGB((spin / 360) % 1, 0.7f, Mathf.Min(1, (ypos + 10) / 10) * 0.9f);

                    changer.myDistance = xPosition; changer.myY = ypos;
                }

                if (id == 27 || id == 28 || id == 29) //portal
                {
                    newCube.GetComponentsInChildren<PortalScript>()[0].myDist = xPosition;
                }

                if (id == 11)
                {
                    newCube.GetComponentInChildren<PadScript>().myAngle = spin;
                }

                // Uses the same small lift as WorldGenerator, below 0.01 units.
                newCube.transform.position += new Vector3(0, 1, 0) * (xPosition % 100) / 10000;

                newCube.GetComponent<ItemScript>().xPos = xPosition;

                // The row is consumed, and the loop then tests the next one in the same frame.
                arrayIndex++;
            }
            else
            {
                break;
            }
        }
    }
}
