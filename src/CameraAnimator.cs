/*
 * Records a camera-arm take while the rider follows the level path. Every timeStep seconds of ride
 * time it stores the boom arm's Euler angles and the elapsed time, as [X, Y, Z, Time], in the
 * static recordedPoints list. Start rebuilds the path from LevelEditor.pathData and puts the
 * follower at its start, and recording only advances once the follower reports ready. Meanwhile W
 * and S raise or lower the player block. Escape, or passing distance 2100, loads the hub scene,
 * and the take is kept only if the ride had started.
 */
using System.Collections.Generic;
using UnityEngine;
using PathCreation;
using UnityEngine.SceneManagement;

public class CameraAnimator : MonoBehaviour // [X, Y, Z, Time]
{
    public BoomArm boomArm;
    
    /// <summary>
    /// Static so the take outlives the scene change; the hub reads it and treats null as nothing
    /// recorded.
    /// </summary>
    public static List<float[]> recordedPoints;
    private PathCreator pathCreator;

    public GameObject block;
    public GameObject gfx;
    public float playerHeight;

    public static float timeScale = 1f;
    public static float timeStep = 0.5f;

    public GameObject startOverlay;
    public GameObject recordingOverlay;

    public GameObject particles;

    private float time;
    private float checkingTime;

    private PathFollower pathFollower;
    private void Awake()
    {
        // Colors, though this is only really an issue in the editor...
        GameObject.FindObjectOfType<LevelManagerEditor>().levelColor = LevelEditor.startingColor;

    }
    void Start()
    {
        recordedPoints = new List<float[]>();
        pathFollower = GameObject.FindObjectOfType<PathFollower>();
        pathCreator = GameObject.FindObjectOfType<PathCreator>();
        // Applies the playback speed chosen in the hub; it is set back to 1 before leaving.
        Time.timeScale = timeScale;
        // Skips rebuilding when there are fewer than two path rows; UpdatePath needs at least two.
        if (LevelEditor.pathData.GetLength(0) > 1)
        {
            UpdatePath();

        }
        GameObject.FindObjectOfType<PathFollower>().UpdatePositionInstant(0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (pathFollower.ready)
        {

            // Have the timer run...
            time += Time.deltaTime;

            if (time > checkingTime)
            {
                RecordArm();
                // checkingTime starts at 0, so the first key is taken on the first ready frame.
                // Adding timeStep keeps a fixed grid, so with 0.5 the keys land just after 0, 0.5,
                // 1.0 s, at most one per frame.
                checkingTime += timeStep;
            }
        }
        particles.SetActive(false); 
        startOverlay.SetActive(!pathFollower.ready);
        recordingOverlay.SetActive(pathFollower.ready);
        // Raise and lower the player...
        block.transform.localPosition = new Vector3(0, playerHeight, 0);
        gfx.transform.localRotation = Quaternion.identity;
        // Determine input...
        float vel = 0;
        float spd = 3;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            spd = 10;
        }
        if (Input.GetKey(KeyCode.W))
        {
            vel += 1;
        }
        if (Input.GetKey(KeyCode.S))
        {
            vel -= 1;
        }
        // The height stays frozen until the ride starts.
        if (!pathFollower.ready)
        {
            vel = 0;
        }
        
        playerHeight += vel*spd*Time.deltaTime;

        
        // Ends on Escape, or automatically once the rider passes 2100 units.
        if (Input.GetKey(KeyCode.Escape) || PathFollower.distanceTravelled > 2100f)
        {
            if (pathFollower.ready)
            {
                RecordArm();

            } else
            {
                recordedPoints = null;
            }

            Cursor.lockState = CursorLockMode.None;
            Time.timeScale = 1f;
            SceneManager.LoadScene("Camera Animator Hub");
        }
    }

    private void RecordArm()
    {
        float[] arr = new float[4];
        Vector3 angles = boomArm.myEulerAngles;
        arr[0] = angles.x;
        arr[1] = angles.y;
        arr[2] = angles.z;
        arr[3] = time;
        recordedPoints.Add(arr);
    }

    private void UpdatePath()
    {
        int[,] d = LevelEditor.pathData;
        if (d == null) { return; }
        List<Vector3> ancPoints = new List<Vector3>();

        // Point the path in the right direction..
        Vector3 lastPoint;
        Vector3 secondLastPoint;
        // Place a bunch of points...
        for (int i = 0; i < d.GetLength(0); i++)
        {
            Vector3 vecAdd = new Vector3(d[i, 0], d[i, 1], d[i, 2]);
            // Path rows hold integer x, y, z in hundredths plus a normal angle, so dividing by 100
            // gives world units.
            vecAdd = vecAdd / 100f;
            ancPoints.Add(vecAdd);
        }
        lastPoint = ancPoints[ancPoints.Count - 1];
        secondLastPoint = ancPoints[ancPoints.Count - 2];
        // An extra anchor 2000 units beyond the last one, along the last segment's direction, lets
        // the path run straight on; anchors at (0,0,0) and (0,0,1) add one at (0,0,2001).
        Vector3 postPoint = ((lastPoint - secondLastPoint).normalized) * 2000f;

        ancPoints.Add(postPoint + lastPoint);
        pathCreator.bezierPath = new BezierPath(ancPoints, false, PathSpace.xyz);

        // Control mode was auto...
        pathCreator.bezierPath.ControlPointMode = BezierPath.ControlMode.Aligned;
        pathCreator.bezierPath.ControlPointMode = BezierPath.ControlMode.Automatic;
        // Place the angles based off the angle data...
        for (int i = 0; i < d.GetLength(0); i++)
        {
            // Only the original rows get angles; the appended anchor keeps its default.
            pathCreator.bezierPath.SetAnchorNormalAngle(i, d[i, 3]);
        }
    }
    
}
