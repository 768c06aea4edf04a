/*
 * For each spawn point, clones the path prefab at that point's position and rotation and parents
 * it there. It then creates one follower wired to that clone, so each follower runs on its own
 * copy of the path.
 */
using PathCreation;
using UnityEngine;

namespace PathCreation.Examples
{
    public class PathSpawner : MonoBehaviour
    {

        // Spawns a path and an instance of the follower prefab at each spawn point.

        public PathCreator pathPrefab;
        /// <summary>
        /// global:: picks the PathFollower type in the global namespace rather than one inside
        /// PathCreation.Examples.
        /// </summary>
        public global::PathFollower followerPrefab;
        public Transform[] spawnPoints;
        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                PathCreator path = Instantiate(pathPrefab, spawnPoints[i].position, spawnPoints[i].rotation);
                global::PathFollower pathFollower = Instantiate(followerPrefab);
                pathFollower.pathCreator = path;
                // Setting the parent after instantiation keeps the clone's world pose, and the
                // path then moves with its spawn point.
                path.transform.parent = spawnPoints[i];
            }
        }
    }
}
