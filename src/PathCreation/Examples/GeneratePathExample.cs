/*
 * Builds a bezier path from the waypoint transforms at startup and gives it to the PathCreator
 * that this component requires on the same object.
 */
using PathCreation;
using UnityEngine;

namespace PathCreation.Examples
{
    // Example of creating a path at runtime from the points in a transform array.
    [RequireComponent(typeof(PathCreator))]
    public class GeneratePathExample : MonoBehaviour
    {

        // Transform used to set the path points (and control points).
        public Transform[] waypoints;
        /// <summary>
        /// Passed to the BezierPath constructor to make the path a closed loop.
        /// </summary>
        public bool closedLoop = true;

        // Use this for initialization
        void Start()
        {
            // With an empty array no path is built, and the PathCreator keeps whatever path it
            // had.
            if (waypoints.Length > 0)
            {
                // Create a new bezier path from the waypoints.
                BezierPath bezierPath = new BezierPath(waypoints, closedLoop, PathSpace.xyz);
                GetComponent<PathCreator>().bezierPath = bezierPath;
            }
        }
    }
}
