/*
 * Spawns a level's objects along the path just ahead of the player. Awake picks a fixed int table
 * by the active scene's name. Each row holds an item id, a distance along the path, an up offset,
 * a right offset and a spin angle. Update walks the rows in order from arrayIndex and instantiates
 * each one whose distance falls within renderDistance of PathFollower.distanceTravelled, so the
 * rows must be sorted by distance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldGenerator : MonoBehaviour
{
    public GameObject[] itemPrefabs;

    public float renderDistance = 3;

    public int[,] myarrays;

    public PathFollower pathFollower;

    /// <summary>
    /// Index of the next row to spawn; every row before it has already been placed.
    /// </summary>
    public int arrayIndex;

    public TextAsset[] levelFiles;
    
    private void Awake()
    {
        myarrays = LoadSaveFile();
    }

    void Update()
    {
        // Loops so that several rows coming into range in the same frame all spawn at once, and
        // stops at the first row still out of range.
        while (true)
        {
            float checkDist = PathFollower.distanceTravelled + renderDistance;
            // An empty table, or an index past the last row, ends Update for this frame.
            if (myarrays.GetLength(0) == 0)
            {
                return;
            }
            if (arrayIndex >= myarrays.GetLength(0))
            {
                return;
            }
            if (checkDist > myarrays[arrayIndex, 1])
            {
                int id = myarrays[arrayIndex, 0];
                float xPosition = myarrays[arrayIndex, 1];
                float ypos = myarrays[arrayIndex, 2];
                float xpos = myarrays[arrayIndex, 3];
                float spin = myarrays[arrayIndex, 4];
                GameObject cube = itemPrefabs[id];
                // Position and rotation come from the path at the row's distance, using the
                // follower's end-of-path rule. The rotation is then turned 90 degrees about Z.
                Vector3 instantiatePos = pathFollower.pathCreator.path.GetPointAtDistance(xPosition, pathFollower.endOfPathInstruction);
                Quaternion instantiateRot = pathFollower.pathCreator.path.GetRotationAtDistance(xPosition, pathFollower.endOfPathInstruction);
                instantiateRot = Quaternion.Euler(instantiateRot.eulerAngles.x, instantiateRot.eulerAngles.y, instantiateRot.eulerAngles.z + 90);
                GameObject newCube = Instantiate(cube, instantiatePos, instantiateRot);
                // Offsets follow the spawned object's own up and right axes, so they turn with the
                // path. The spin is applied afterwards about local X.
                newCube.transform.position += newCube.transform.up * ypos;
                newCube.transform.position += newCube.transform.right * xpos;
                newCube.transform.Rotate(new Vector3(-spin, 0, 0), Space.Self);

                if (id == 31) //color changer
                {
                    ColorChanger changer = newCube.GetComponent<ColorChanger>();
                    // Spin 180 gives hue 0.5, and brightness is ypos / 18, so ypos 9 gives 0.5.
                    changer.myColor = Color.HSVToRGB(Mathf.Abs(spin / 360), 0.7f, ypos / 18);

                    changer.myDistance = xPosition;
                }

                if (id == 25 || id == 26 || id == 27) //portal
                {
                    // Only the first PortalScript found under the object receives the distance.
                    newCube.GetComponentsInChildren<PortalScript>()[0].myDist = xPosition;
                }

                if (id == 10)
                {
                    newCube.GetComponentInChildren<PadScript>().myAngle = spin;
                }

                // Lifts each object by (distance mod 100) / 10000, which stays below 0.01;
                // distance 250 lifts it 0.005.
                newCube.transform.position += new Vector3(0, 1, 0) * (xPosition % 100) / 10000;

                newCube.GetComponent<ItemScript>().xPos = xPosition;

                arrayIndex++;
            }
            else
            {
                break;
            }
        }
    }

    public int[,] LoadSaveFile()
    {
        int[,] data = new int[0,0];

        string sceneName = SceneManager.GetActiveScene().name;

        // The checks are independent, and a scene that matches none keeps the empty 0-by-0 table,
        // so Update returns at once.
        if (sceneName == "Delightful Dance")
        {
            data = Save1.GetData();
        }
        if (sceneName == "Overworld")
        {
            data = Save2.GetData();
        }
        if (sceneName == "Blip Stream")
        {
            data = Save3.GetData();
        }
        if (sceneName == "Aircraft")
        {
            data = Save4.GetData();
        }
        if (sceneName == "Electrobrawl")
        {
            data = Save5.GetData();
        }
        if (sceneName == "Shadow Siege")
        {
            data = Save6.GetData();
        }
        if (sceneName == "Sus Confusion")
        {
            data = Save7.GetData();
        }
        if (sceneName == "Amp It Up")
        {
            data = Save8.GetData();
        }
        if (sceneName == "Moon Raiders")
        {
            data = Save9.GetData();
        }
        if (sceneName == "Cosmic Growl")
        {
            data = Save0.GetData();
        }

        return data;
    }
}
