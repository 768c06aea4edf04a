using System.Collections.Generic;
using UnityEngine;
using PathCreation;

/// <summary>
/// Rebuilds the scene's bezier path from LevelEditor.pathData, where each row is x, y, z in
/// hundredths and an anchor normal angle.
/// </summary>
public class PathSetterEditor : MonoBehaviour
{
    PathCreator pathCreator;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void UpdatePath()
    {
        pathCreator = FindObjectOfType<PathCreator>();
        // GetLength is read before the null check below, so pathData must not be null when this
        // runs. Fewer than two rows leave the path as it is.
        if (LevelEditor.pathData.GetLength(0) <= 1) { return; }

        int[,] pathData = LevelEditor.pathData;
        if (pathData == null)
        {
            return;
        }
        List<Vector3> path = new List<Vector3>();
        for (int i = 0; i < pathData.GetLength(0); i++)
        {
            path.Add(new Vector3(pathData[i, 0], pathData[i, 1], pathData[i, 2]) / 100);
        }
        // Needs at least two points; an extra point 2000 units past the end, along the last
        // segment, extends the track so the follower does not run off it.
        Vector3 p1 = path[path.Count - 1];
        Vector3 p2 = path[path.Count - 2];
        Vector3 dif = (p1 - p2).normalized * 2000;
        path.Add(dif + p1);
        BezierPath pathFromData = new BezierPath(path);
        pathCreator.bezierPath = pathFromData;
        // The mode is set to Aligned first and then to Automatic.
        pathCreator.bezierPath.ControlPointMode = BezierPath.ControlMode.Aligned;
        pathCreator.bezierPath.ControlPointMode = BezierPath.ControlMode.Automatic;
        for (int i = 0; i < pathData.GetLength(0); i++)
        {
            // Normal angles are applied only to anchors from the data, not to the added extension
            // point.
            pathCreator.bezierPath.SetAnchorNormalAngle(i, pathData[i, 3]);
        }
    }



}
