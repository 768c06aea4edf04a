/*
 * Each frame copies the path's local points into the line renderer, so it redraws the path after
 * any edit.
 */
using UnityEngine;
using PathCreation;

public class LevelPathRenderer : MonoBehaviour
{
    public LineRenderer lr;

    PathCreator pathCreator;

    Vector3[] positions = new Vector3[0];

    void Start()
    {
        pathCreator = FindObjectOfType<PathCreator>();
    }

    void Update()
    {
        positions = pathCreator.path.localPoints;
        lr.positionCount = positions.Length;
        lr.SetPositions(positions);
    }
}
