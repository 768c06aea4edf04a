/*
 * Moves an object along a PathCreator path at a constant speed during physics steps. The distance
 * covered is kept in a static field that other scripts read. The first step after ready only
 * starts the run: it plays the camera animation and then either resumes it from the latest
 * checkpoint's saved time, when an object tagged EternalMusic exists, or starts the Music source.
 * Update sets ready either immediately or, with waitForClick, on the first left mouse release.
 */
using UnityEngine;
using PathCreation;

public class PathFollower : MonoBehaviour
{
    public PathCreator pathCreator;
    public EndOfPathInstruction endOfPathInstruction;
    public float speed = 5;

    /// <summary>
    /// Static, so it is shared by every instance and by readers such as PathViewer, and it keeps
    /// its value across scene loads unless reset.
    /// </summary>
    public static float distanceTravelled;

    public GameObject gfx;

    public bool isMoving; //the cube is moving. when the auto or jump button is hit, this becomes true. endless until death.
    public bool ready; //the level is done loading from the start
    public bool waitForClick;

    void Awake()
    {
        // Subscribe to the path changed event
        if (pathCreator != null)
        {
            pathCreator.pathUpdated += OnPathChanged;
        }
    }

    void FixedUpdate()
    {
        if (!ready) { return; } //if the level is not loaded, don't move
        
        if (!isMoving)
        {
            GameObject musicCheck = GameObject.FindGameObjectWithTag("EternalMusic");
            AudioSource musicSource = GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>();

            isMoving = true;
            // Starts the animation from the beginning; with a checkpoint it is restarted below at
            // the saved time.
            FindObjectOfType<Animator>().Play("Cam Animation 1", 0, 0f);

            if (musicCheck)
            {
                GameObject recentCheckpoint = PlayerScript.GetRecentCheckpoint();
                if (recentCheckpoint != null)
                {
                    Animator animator = FindObjectOfType<Animator>();
                    if (animator)
                    {
                        animator.Play("Cam Animation 1", 0, recentCheckpoint.GetComponent<CheckpointScript>().savedCameraTime);
                    }
                }
            }
            else if(musicSource.enabled)
            {
                musicSource.Play();
            }
        }
        else
        {
            // Distance grows only from the step after the start. For example, speed 5 with the
            // default 0.02 s step adds 0.1 units per step.
            distanceTravelled += speed * Time.fixedDeltaTime;
        }
        transform.position = pathCreator.path.GetPointAtDistance(distanceTravelled, endOfPathInstruction);
        gfx.transform.rotation = pathCreator.path.GetRotationAtDistance(distanceTravelled, endOfPathInstruction);
        // Rolls the graphics a further 90 degrees about local z on top of the path's rotation.
        gfx.transform.localEulerAngles = Utils.ChangeZ(gfx.transform.localEulerAngles, gfx.transform.localEulerAngles.z + 90);
    }

    void Update() {
        if (!waitForClick) { ready = true; return; }
        if (Input.GetMouseButtonUp(0))
        {
            ready = true;
        }
    }

    void OnPathChanged()
    {
        // When the path is edited, the distance snaps to the point nearest the follower, so it
        // does not jump along the changed curve.
        distanceTravelled = pathCreator.path.GetClosestDistanceAlongPath(transform.position);
    }

    public void UpdatePositionInstant(float dist)
    {
        // Places the object at dist without changing distanceTravelled.
        transform.position = pathCreator.path.GetPointAtDistance(dist, endOfPathInstruction);
        gfx.transform.rotation = pathCreator.path.GetRotationAtDistance(dist, endOfPathInstruction);
        gfx.transform.localEulerAngles = Utils.ChangeZ(gfx.transform.localEulerAngles, gfx.transform.localEulerAngles.z + 90);
    }
}
