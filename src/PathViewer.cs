/*
 * Draws a short line along the path, centred on the follower's current distance and flattened to a
 * fixed height of -0.45.
 */
using System.Collections.Generic;
using PathCreation;
using UnityEngine;
using UnityEngine.UI;

public class PathViewer : MonoBehaviour
{
    public float lineLength = 15;
    public LineRenderer lr;
    PathCreator pathCreator;
    Vector3[] positions = new Vector3[80];

    // Start is called before the first frame update
    void Start()
    {
        pathCreator = FindObjectOfType<PathCreator>();
    }

    // Update is called once per frame
    void Update()
    {
        int numOfPositions = lr.positionCount;
        // This is the spacing between points. With lineLength 15 and 80 positions, points are
        // 0.1875 apart and run from 7.5 before the follower to 7.3125 after it; points before the
        // start of the path are clamped to 0.
        float numOfPositionsPerUnitDistance = lineLength / numOfPositions;
        for(int i=0;i<numOfPositions;i++)
        {
            float distance = PathFollower.distanceTravelled - (lineLength / 2);
            distance += i * numOfPositionsPerUnitDistance;
            if(distance < 0)
            {
                distance = 0;
            }
            Vector3 pointInPath = pathCreator.path.GetPointAtDistance(distance);
            positions[i] = new Vector3(pointInPath.x, -0.45f, pointInPath.z);
        }
        lr.SetPositions(positions);
    }
}
