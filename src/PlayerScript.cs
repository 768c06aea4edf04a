/*
 * Drives the player along a path-following level. Update reads jump input from mouse, keyboard and
 * touch. FixedUpdate turns that input into a vertical speed for whichever shape is active (cube,
 * rocket, wave, hedron or ufo), then rebuilds the rigidbody velocity from that speed on every
 * physics step. Forward travel comes from the PathFollower two parents up, and its static distance
 * is also what checkpoints store. In practice mode, MakeCheckpoint copies player, camera and
 * level-color state into a spawned object, and Awake restores the farthest one on load. Die and
 * Win each end the run once.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    public Rigidbody rb;
    public Transform groundCheck;
    public Transform ceilingCheck;
    public GameObject playerRoot;
    public LayerMask groundLayer;
    public GameObject gfx;
    public PathFollower pathFollower;
    public bool noDeath;
    public bool noCollision;
    public bool jumpInput;
    public bool jumpInputPressed;
    /// <summary>
    /// Gravity along the player's local y. A negative value pulls toward groundCheck, and a
    /// positive value makes ceilingCheck the floor. The sign also flips the graphics, the particles
    /// and the jump direction.
    /// </summary>
    public float grav = -105.591f;
    public bool canHedron = true;
    public GameObject[] shapes;
    public GameObject DeathFX, WinFX;
    public GameObject cam;
    public GameObject particles;
    public GameObject runParticles;
    public GameObject shipParticles;
    public BoxCollider CubeCollider;
    public TrailRenderer waveTrail, rocketTrail, hedronTrail, ufoTrail;
    public bool canHitOrb;
    /// <summary>
    /// Refreshed from shapes[0..4].activeSelf at the start of each moving FixedUpdate, so they can
    /// lag a SetCubeShape call by one step.
    /// </summary>
    public bool isCube, isRocket, isWave, isHedron, isUfo;
    public bool isSmall;
    public bool dead;
    /// <summary>
    /// Vertical speed in local y. It is rebuilt into rb.velocity each step rather than read back
    /// from the rigidbody.
    /// </summary>
    public float vsp = 0f;
    public float terminalVelocity = 27.04f;
    public float terminalVelocityShip = 14.56f;
    public float terminalVelocityShipMini = 17f;
    public bool onGround = false;
    public float speed = 0;
    /// <summary>
    /// Hedron gravity directions in local space, stepping 90 degrees per index: +y, +z, -y, -z.
    /// With negative grav, index 0 pulls down and index 2 pulls up, which is why non-hedron shapes
    /// reset the index to 0 or 2 from grav's sign.
    /// </summary>
    public Vector3[] gravDirections = new Vector3[4] { new Vector3(0, 1, 0), new Vector3(0, 0, 1), new Vector3(0, -1, 0), new Vector3(0, 0, -1) };
    public float terminalVelocityUfo = 10.7f;
    public float terminalVelocityUfoMini = 14f;
    public float gravityMultiplier = 1;
    /// <summary>
    /// Hedron speed along local z, used alongside vsp when gravity points sideways.
    /// </summary>
    public float zsp = 0;
    public int gravDirection;
    public GameObject checkpoint;

    private void Awake()
    {
        // The PathFollower sits two levels above this object. The static distance is zeroed before
        // the position snap so that a fresh run starts at the path's beginning.
        pathFollower = transform.parent.transform.parent.GetComponent<PathFollower>();
        PathFollower.distanceTravelled = 0;
        pathFollower.UpdatePositionInstant(0);
        // In practice mode, every saved field of the farthest checkpoint is written back in place
        // of the fresh start.
        if (PauseMenuManager.inPracticeMode)
        {
            GameObject newest = GetRecentCheckpoint();
            if (newest)
            {
                CheckpointScript cs = newest.GetComponent<CheckpointScript>();
                PathFollower.distanceTravelled = cs.savedX;
                pathFollower.UpdatePositionInstant(cs.savedX);
                transform.localPosition = new Vector3(0, cs.savedY);
                // Scale is set after the shape, and FixedUpdate later derives isSmall from scale.x
                // being exactly 0.5.
                SetCubeShape(cs.savedMode);
                transform.localScale = Vector3.one * cs.savedSize;
                pathFollower.speed = cs.savedSpd;
                vsp = cs.savedVsp;
                grav = cs.savedGrav;
                FindObjectOfType<LevelManager>().levelColor = cs.savedColor;
                RenderSettings.skybox.SetColor("_Tint", cs.savedColor);
                FindObjectOfType<LevelManager>().groundMat.color =  cs.savedColor;
                var camVar = FindObjectOfType<Animator>();
                if (camVar)
                {
                    camVar.Play("Cam Animation 1", 0, cs.savedCameraTime);
                    // Advancing the animator by a tiny step applies the restored pose at once
                    // instead of on the next frame.
                    camVar.Update(0.001f);
                }
                FindObjectOfType<CameraRaiser>().gameObject.transform.localPosition = cs.savedCameraPos;
                FindObjectOfType<CameraRaiser>().myHeight = cs.savedCameraHeight;
                zsp = cs.savedZsp;
                gravDirection = cs.savedGravDirection;
                transform.localPosition = transform.localPosition.ChangeX(cs.savedZ);
                WorldGenerator wg = FindObjectOfType<WorldGenerator>();
                if (wg.myarrays == null)
                {
                    wg.myarrays = wg.LoadSaveFile();

                }
                // Steps the world generator's index past entries whose column 1 value already lies
                // more than deletionDistance behind the restored distance, so the level resumes at
                // the matching item.
                while (PathFollower.distanceTravelled - ItemScript.deletionDistance > wg.myarrays[wg.arrayIndex, 1])
                {
                    wg.arrayIndex++;
                }
                // FixedUpdate only re-enables or disables the collider once the path is moving, so
                // a restored wave must drop its collider here.
                if (cs.savedMode == (int)Shape.Wave)
                {
                    CubeCollider.enabled = false;
                }
            }
        }
        else
        {
            // Outside practice mode, any object tagged EternalMusic is removed on load.
            var mus = GameObject.FindGameObjectWithTag("EternalMusic");
            if (mus)
            {
                Destroy(mus);
            }
        }
    }
    public void ManagePracticeMode()
    {
        if (PauseMenuManager.inPracticeMode)
        {
            // Z places a checkpoint only once the path follower reports ready.
            if (Input.GetKeyDown(KeyCode.Z) && pathFollower.ready)
            {
                MakeCheckpoint();
            }
        }
    }
    /// <summary>
    /// Spawns the checkpoint prefab at the player's pose and records the state that Awake reads
    /// back. Fields added here need a matching restore there.
    /// </summary>
    public virtual void MakeCheckpoint()
    {
        GameObject spawn = Instantiate(checkpoint, transform.position, transform.rotation);
        CheckpointScript cs = spawn.GetComponent<CheckpointScript>();
        LevelManager lm = FindObjectOfType<LevelManager>();
        cs.savedX = PathFollower.distanceTravelled;
        cs.savedY = transform.localPosition.y;
        cs.savedMode = GetCubeShape();
        cs.savedSize = transform.localScale.y;
        cs.savedSpd = pathFollower.speed;
        cs.savedVsp = vsp;
        cs.savedGrav = grav;
        cs.savedMusicPos = GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().time;
        // Normalized time of the camera animator's layer 0 state, which Awake replays with Play on
        // the same layer.
        cs.savedCameraTime = cam.transform.parent.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
        cs.savedColor = lm.levelColor;
        cs.savedCameraPos = FindObjectOfType<CameraRaiser>().gameObject.transform.localPosition;
        cs.savedCameraHeight = FindObjectOfType<CameraRaiser>().myHeight;
        cs.savedZsp = zsp;
        cs.savedGravDirection = gravDirection;
        // The lateral hedron offset is stored as local x under the name savedZ.
        cs.savedZ = transform.localPosition.x;
    }
    /// <summary>
    /// Returns the checkpoint farthest along the path, which is the newest, since a run only goes
    /// forward from the one it restarted at; null when there are no checkpoints.
    /// </summary>
    public static GameObject GetRecentCheckpoint()
    {
        GameObject[] checkpoints = GameObject.FindGameObjectsWithTag("Checkpoint");
        GameObject newest = null;
        foreach (GameObject cp in checkpoints)
        {
            // Uses >= so that among equal distances the later one in FindGameObjectsWithTag order
            // wins.
            if (!newest || cp.GetComponent<CheckpointScript>().savedX >= newest.GetComponent<CheckpointScript>().savedX) newest = cp;
        }
        return newest;
    }

        void FixedUpdate()
    {
        // Velocity is rebuilt from vsp and zsp each step, so clearing it first keeps physics from
        // accumulating motion. While the path is stopped the player stays still.
        rb.velocity = Vector3.zero;

        if (!pathFollower.isMoving)
        {
            return;
        }

        speed = transform.parent.transform.parent.GetComponent<PathFollower>().speed;
        isCube = shapes[0].activeSelf;
        isRocket = shapes[1].activeSelf;
        isWave = shapes[2].activeSelf;
        isHedron = shapes[3].activeSelf;
        isUfo = shapes[4].activeSelf;
        isSmall = transform.localScale.x == 0.5f;
        // The wave moves by its own box check (see below) rather than by a collider, and
        // noCollision disables the collider for every shape.
        CubeCollider.enabled = !isWave;
        if (noCollision)
        {
            CubeCollider.enabled = false;
        }
        if (isCube)
        {
            vsp += grav * Time.fixedDeltaTime;
        }
        if (isRocket)
        {
            // gravityMultiplier is assigned further down in the rocket branch, so this step uses
            // the value from the previous step.
            vsp += grav * Time.fixedDeltaTime * gravityMultiplier;
            UpdateRocketRotation();
        }
        if (isHedron)
        {
            Vector3 dir = gravDirections[gravDirection];
            // Only the y and z parts of the chosen direction feed vsp and zsp. For example, index
            // 1 (0,0,1) with grav -105.591 adds -105.591*dt to zsp and nothing to vsp.
            vsp += dir.y * grav * Time.fixedDeltaTime;
            zsp += dir.z * grav * Time.fixedDeltaTime;
        }
        if (isUfo)
        {
            vsp += grav * Time.fixedDeltaTime * gravityMultiplier;
        }
        if (isCube)
        {
            // Which check box counts as the floor follows the sign of grav, so reversed gravity
            // lands on the ceiling side.
            if (Mathf.Sign(grav) == -1)
            {
                onGround = Physics.CheckBox(groundCheck.position, new Vector3(0.5f, 0.01f, 0.5f) * transform.localScale.y, transform.rotation, groundLayer);
            }
            else
            {
                onGround = Physics.CheckBox(ceilingCheck.position, new Vector3(0.5f, 0.01f, 0.5f) * transform.localScale.y, transform.rotation, groundLayer);
            }
            if (onGround)
            {
                // A touch only counts as grounded when vsp is not moving away from the surface.
                // With grav negative and vsp 5 (just jumped), onGround becomes false, so the jump
                // is not cancelled on the next step.
                if (grav < 0)
                {
                    if (vsp <= 0)
                    {
                        vsp = 0;
                    }
                    else
                    {
                        onGround = false;
                    }
                }
                else
                {
                    if (vsp >= 0)
                    {

                        vsp = 0;
                    }
                    else
                    {
                        onGround = false;
                    }
                }

            }
            if (jumpInput && onGround)
            {
                // Cube jumps fire whenever jump is held while grounded, so holding jump repeats
                // them on every landing.
                vsp = velocityForHeight(2.133f);
            }
            // Falling speed is capped only in the direction gravity pulls, and rising is not
            // limited here.
            if (grav < 0 && vsp < -terminalVelocity)
            {
                vsp = -terminalVelocity;
            }
            if (grav > 0 && vsp > terminalVelocity)
            {
                vsp = terminalVelocity;
            }
            UpdateCubeRotation();
            var emission = runParticles.GetComponent<ParticleSystem>().emission;

            if (onGround)
            {
                emission.rateOverTime = 30;
            }
            else
            {
                emission.rateOverTime = 0;
            }
        }
        else if (isRocket)
        {
            // Holding jump negates the pull, so the ship climbs. Releasing it keeps 72% of the
            // pull and 81% of the speed cap. For a normal ship that is 0.475*0.72 = 0.342 and
            // 14.56*0.81 ≈ 11.79, and a small ship starts at 0.475*1.1 = 0.5225.
            gravityMultiplier = 0.475f;
            if (isSmall)
            {
                gravityMultiplier *= 1.1f;
            }
            float terminalMultiplier = 1;
            if (jumpInput)
            {
                gravityMultiplier = gravityMultiplier * -1;

            }
            else
            {
                terminalMultiplier = 0.81f;
                gravityMultiplier = gravityMultiplier * 0.72f;
            }
            // Speed toward a ceiling or floor the ship is touching is zeroed. Speed away from it
            // is left alone.
            if (Mathf.Sign(vsp) > 0)
            {
                if (Physics.CheckBox(ceilingCheck.position, new Vector3(0.5f, 0.01f, 0.5f) * transform.localScale.y, transform.rotation, groundLayer))
                {
                    vsp = 0;
                }
            }
            else if (Mathf.Sign(vsp) < 0)
            {
                if (Physics.CheckBox(groundCheck.position, new Vector3(0.5f, 0.01f, 0.5f) * transform.localScale.y, transform.rotation, groundLayer))
                {
                    vsp = 0;
                }
            }
            float terminalToUse = terminalVelocityShip;
            if (isSmall)
            {
                terminalToUse = terminalVelocityShipMini;
            }
            terminalToUse *= terminalMultiplier;
            if (vsp < -terminalToUse)
            {
                vsp = -terminalToUse;
            }
            if (vsp > terminalToUse)
            {
                vsp = terminalToUse;
            }
            var emission = runParticles.GetComponent<ParticleSystem>().emission;
            emission.rateOverTime = 0;
            shipParticles.SetActive(true);
        }
        else if (isWave)
        {
            UpdateRocketRotation();
            // Wave speed equals the forward speed, so its path is a 45-degree diagonal, doubled
            // for small. With grav negative and speed 10, release gives -10 and holding gives +10
            // (or ±20 when small).
            float mult = speed * Mathf.Sign(grav);
            if (isSmall)
            {
                mult *= 2;
            }
            if (jumpInput)
            {
                mult *= -1;
            }
            vsp = mult;
            // The wave has no collider: a step that would end in terrain is not taken.
            if (Physics.CheckBox(transform.position + transform.TransformDirection(new Vector3(0, vsp * Time.fixedDeltaTime, 0)), new Vector3(.25f, .250001f, .25f) / 2 * transform.localScale.y, transform.rotation, groundLayer))
            {
                // A blocked step leaves vsp at zero, so the wave slides along the surface at its
                // current height.
                if (Mathf.Abs(vsp) > 0)
                {
                    vsp = 0;
                }
            }

            var emission = runParticles.GetComponent<ParticleSystem>().emission;
            emission.rateOverTime = 0;
        }
        else if (isUfo)
        {
            gravityMultiplier = 0.42f;
            if (isSmall)
            {
                gravityMultiplier *= 1.1f;
            }
            if (Mathf.Sign(grav) == -1)
            {
                onGround = Physics.CheckBox(groundCheck.position, new Vector3(0.5f, 0.01f, 0.5f) * transform.localScale.y, transform.rotation, groundLayer);
            }
            else
            {
                onGround = Physics.CheckBox(ceilingCheck.position, new Vector3(0.5f, 0.01f, 0.5f) * transform.localScale.y, transform.rotation, groundLayer);
            }
            if (onGround)
            {
                if (grav < 0)
                {
                    if (vsp <= 0)
                    {
                        vsp = 0;
                    }
                    else
                    {
                        onGround = false;
                    }
                }
                else
                {
                    if (vsp >= 0)
                    {

                        vsp = 0;
                    }
                    else
                    {
                        onGround = false;
                    }
                }

            }
            // Head and floor bumps use a taller box (0.1 half-height) than the ground check
            // (0.01).
            if (Mathf.Sign(vsp) > 0)
            {
                if (Physics.CheckBox(ceilingCheck.position, new Vector3(0.5f, .1f, 0.5f) * transform.localScale.y, transform.rotation, groundLayer))
                {
                    vsp = 0;
                }
            }
            else if (Mathf.Sign(vsp) < 0)
            {
                if (Physics.CheckBox(groundCheck.position, new Vector3(0.5f, .1f, 0.5f) * transform.localScale.y, transform.rotation, groundLayer))
                {
                    vsp = 0;
                }
            }
            // The ufo jumps on each fresh press, in mid-air too, not on held input. With grav
            // -105.591 and multiplier 0.42, velocityForHeight(1.45) gives about 11.34, which the
            // cap below cuts to 10.7. A small ufo gives about 9.88, under its 14 cap.
            if (jumpInputPressed)
            {
                vsp = velocityForHeight(1.45f, gravityMultiplier);
            }
            float terminalToUse = terminalVelocityUfo;
            if (isSmall)
            {
                terminalToUse = terminalVelocityUfoMini;
            }
            if (vsp < -terminalToUse)
            {
                vsp = -terminalToUse;
            }
            if (vsp > terminalToUse)
            {
                vsp = terminalToUse;
            }
            var emission = runParticles.GetComponent<ParticleSystem>().emission;
            emission.rateOverTime = 0;
            UpdateUfoRotation();
        }
        if (isHedron)
        {
            Vector3 gravDir = gravDirections[gravDirection];
            // Speed along an axis that the current gravity does not act on is dropped, so only the
            // active axis carries motion.
            if (gravDir.y == 0)
            {
                vsp = 0;
            }
            if (gravDir.z == 0)
            {
                zsp = 0;
            }
            Vector3 offset = new Vector3(0, 0, 0);
            // Probes half a unit against the gravity vector, that is, on the side gravity pulls
            // toward.
            offset = transform.TransformVector(gravDir) * -0.5f;
            if (Physics.CheckBox(transform.position + offset, new Vector3(.1f, .1f, .1f) * transform.localScale.y, transform.rotation, groundLayer))
            {
                vsp = 0;
                zsp = 0;
                onGround = true;
                // canHedron rearms only after release, so one held press rotates gravity exactly
                // once. The index wraps 3 to 0.
                if (!jumpInput)
                {
                    canHedron = true;
                }
                if (jumpInput)
                {
                    if (canHedron)
                    {
                        gravDirection = gravDirection + 1;
                        if (gravDirection > 3)
                        {
                            gravDirection = 0;
                        }
                        canHedron = false;
                    }
                }
            }
            else
            {
                onGround = false;
                if (!jumpInput)
                {
                    canHedron = true;
                }
            }
            UpdateHedronRotation();
            var emission = runParticles.GetComponent<ParticleSystem>().emission;
            emission.rateOverTime = 0;
            // zsp is added along local z on top of the zeroed velocity, before vsp is added below.
            rb.velocity = rb.velocity + transform.TransformDirection(new Vector3(0, 0, zsp));
            // The hedron may drift sideways in local x but dies beyond 15 units either way.
            if (Mathf.Abs(transform.localPosition.x) > 15)
            {
                Die();
            }
        }
        else
        {
            // Other shapes keep the hedron state consistent with grav and snap local x back to the
            // nearest whole unit.
            zsp = 0;
            gravDirection = 0;
            if (Mathf.Sign(grav) == 1)
            {
                gravDirection = 2;
            }
            transform.localPosition = transform.localPosition.ChangeX(Mathf.Round(transform.localPosition.x));
        }

        transform.localPosition = transform.localPosition.ChangeZ(0);

        rb.velocity = rb.velocity + transform.TransformDirection(new Vector3(0, vsp, 0));
        // canHitOrb is set by a release and cleared while grounded. SetCubeShape reads it when
        // switching from cube to ufo.
        if (!jumpInput)
        {
            canHitOrb = true;
        }
        if (onGround)
        {
            canHitOrb = false;
        }
        if (transform.localPosition.y > 35)
        {
            Die();
        }
        if (transform.localPosition.y < -15)
        {
            Die();
        }
        // Cleared here because Update ORs presses in between physics steps, so each press is
        // consumed by exactly one FixedUpdate.
        jumpInputPressed = false;
        if (pathFollower.ready)
        {
            rocketTrail.emitting = isRocket;
            waveTrail.emitting = isWave;
            hedronTrail.emitting = isHedron;
            ufoTrail.emitting = isUfo;
            if (isWave)
            {
                // Each trail's lifetime eases 5% per step toward its target, or toward 0 when the
                // shape is inactive, so trails grow and fade gradually.
                waveTrail.time = Mathf.Lerp(waveTrail.time, 2f, 0.05f);
            }
            else
            {
                waveTrail.time = Mathf.Lerp(waveTrail.time, 0, 0.05f);
            }
            if (isRocket)
            {
                rocketTrail.time = Mathf.Lerp(rocketTrail.time, .5f, 0.05f);
            }
            else
            {
                rocketTrail.time = Mathf.Lerp(rocketTrail.time, 0, 0.05f);
            }
            if (isHedron)
            {
                hedronTrail.time = Mathf.Lerp(hedronTrail.time, 1, 0.05f);
            }
            else
            {
                hedronTrail.time = Mathf.Lerp(hedronTrail.time, 0, 0.05f);
            }
            if (isUfo)
            {
                ufoTrail.time = Mathf.Lerp(ufoTrail.time, .5f, 0.05f);
            }
            else
            {
                ufoTrail.time = Mathf.Lerp(ufoTrail.time, 0, 0.05f);
            }
        }
    }
    private void Update()
    {
        // The graphics are mirrored vertically when grav is positive. Particles are turned 180
        // degrees to match.
        gfx.transform.localScale = new Vector3(1, -Mathf.Sign(grav), 1);
        particles.transform.localEulerAngles = new Vector3(0f, 0, 0);
        if (Mathf.Sign(grav) > 0)
        {
            particles.transform.localEulerAngles = new Vector3(180, 0, 0);
        }
        // The press flag accumulates with |= so that a press landing between physics steps is
        // kept. jumpInput also counts that pending press as held.
        jumpInputPressed |= Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.UpArrow);
        jumpInput = Input.GetMouseButton(0) || Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.UpArrow) || jumpInputPressed;
        if (Application.platform == RuntimePlatform.Android)
        {
            foreach (Touch touch in Input.touches)
            {
                if (Camera.main.ScreenToViewportPoint(touch.position).x > 2)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        jumpInputPressed = true;
                    }
                    jumpInput = true;
                }

            }
            RenderSettings.fog = false;
        }
        // While paused, all input is discarded, including a pending press.
        if (PauseMenuManager.paused)
        {
            jumpInputPressed = false;
            jumpInput = false;
        }
        ManagePracticeMode();
        // Backspace forces death even when noDeath is set.
        if (Input.GetKey(KeyCode.Backspace))
        {
            Die(true);
        }
    }
    /// <summary>
    /// Launch speed for a given height from v = sqrt(2*h*|g*m|), signed against gravity. For the
    /// cube, height 2.133 with grav -105.591 gives sqrt(2*2.133*105.591) ≈ 21.22 upward. Small
    /// players use 69% of the height (≈17.63 here).
    /// </summary>
    public float velocityForHeight(float height, float gravMultiplier = 1)
    {
        float h = height;
        if (isSmall)
        {
            h *= 0.69f;
        }
        return Mathf.Sqrt(2 * h * Mathf.Abs(grav * gravMultiplier)) * -Mathf.Sign(grav);
    }
    public enum Shape { Cube, Rocket, Wave, Hedron, Ufo }
    public virtual void SetCubeShape(int shapeIndex)
    {
        // The previous shape is read from the flags of the last physics step and decides whether a
        // buffered jump fires.
        int prev = GetCubeShape();
        DisableAllShapes();
        // shapeIndex must be a valid index into shapes, matching the Shape enum order.
        shapes[shapeIndex].SetActive(true);
        gfx.transform.localEulerAngles = new Vector3(0, 0, 0);
        if (shapeIndex == (int)Shape.Ufo && jumpInput)
        {
            // Switching into ufo while jump is held queues a jump press when the previous shape
            // was rocket or wave, or an airborne cube whose jump had been released since it last
            // touched ground.
            if (prev == (int)Shape.Rocket || prev == (int)Shape.Wave || (prev == (int)Shape.Cube && canHitOrb))
            {
                jumpInputPressed = true;
            }
        }
    }
    public int GetCubeShape()
    {
        if (isCube)
        {
            return (int)Shape.Cube;
        }
        if (isRocket)
        {
            return (int)Shape.Rocket;
        }
        if (isWave)
        {
            return (int)Shape.Wave;
        }
        if (isHedron)
        {
            return (int)Shape.Hedron;
        }
        if (isUfo)
        {
            return (int)Shape.Ufo;
        }
        // With no flag set, such as before the first moving step, this reports Cube.
        return (int)Shape.Cube;
    }
    void DisableAllShapes()
    {
        for (int i = 0; i < shapes.Length; i++)
        {
            shapes[i].SetActive(false);
        }
    }
    void UpdateCubeRotation()
    {
        // On the ground, the angle eases 20% per call toward the nearest multiple of 90. For
        // example, 100 degrees targets 90 and moves to 98.
        if (onGround)
        {
            float rot = gfx.transform.localEulerAngles.z;
            float rot2 = rot;
            rot2 /= 90;
            rot2 = Mathf.Round(rot2);
            rot2 *= 90;
            float newRot = Mathf.Lerp(rot, rot2, 0.2f);
            gfx.transform.localEulerAngles = new Vector3(0, 0, newRot);
        }
        else
        {
            // Airborne spin in degrees per second. Its direction follows gravity, so a reversed
            // cube spins the other way.
            float spins = 418.60464f;
            float speed = spins * -Mathf.Sign(grav);
            float newRot = gfx.transform.localEulerAngles.z + speed * Time.fixedDeltaTime;
            gfx.transform.localEulerAngles = new Vector3(0, 0, newRot);
        }
    }
    void UpdateRocketRotation()
    {
        // Faces the direction of travel: the angle of (speed, vsp) in degrees, negated for this z
        // rotation.
        float max = -Mathf.Atan2(vsp, speed) * Mathf.Rad2Deg;
        float rot = gfx.transform.localEulerAngles.z;
        // Euler z comes back in 0..360, so values above 180 are mapped to negatives to stop the
        // lerp from sweeping the long way round.
        if (rot > 180)
        {
            rot -= 360;
        }
        float acceleration = 0.08f;
        if (isWave)
        {
            acceleration = 0.2f;
        }
        float newRot = Mathf.Lerp(rot, max, acceleration);
        gfx.transform.localEulerAngles = new Vector3(0, 0, newRot);
    }
    void UpdateHedronRotation()
    {
        gfx.transform.Rotate(new Vector3(120f, 130f, 150f) * Time.fixedDeltaTime * 2);
    }
    void UpdateUfoRotation()
    {
        // Tilts in degrees equal to vsp, halved when moving with gravity. With grav negative,
        // falling at -10 targets -5, and rising at 10 targets 10.
        float max = vsp;
        if (Mathf.Sign(grav) == Mathf.Sign(vsp))
        {
            max = max / 2;
        }
        float rot = gfx.transform.localEulerAngles.z;
        if (rot > 180)
        {
            rot -= 360;
        }
        float acceleration = 0.150f;
        float newRot = Mathf.Lerp(rot, max, acceleration);
        gfx.transform.localEulerAngles = new Vector3(0, 0, newRot);
    }
    private void OnCollisionEnter(Collision other)
    {
        GameObject obj = other.gameObject;
        if (obj.tag.ToString() == "Wall")
        {
            var size = 0.25f;
            var wallSize = obj.GetComponent<BoxCollider>().size;
            // Half the wall's box height in world scale. Contact kills only when the player's
            // local y falls inside that band around the wall's center. For example, box height 1
            // at scale 1 gives 0.5, so a wall centered at y 0 kills a player at y 0.3 but not at y
            // 0.6.
            size = wallSize.y * obj.transform.localScale.y / 2;
            // The hedron ignores walls entirely.
            if (isHedron)
            {
                return;
            }
            {
                Vector3 myLocalPos = transform.localPosition;
                Vector3 theirLocalPos = transform.parent.transform.InverseTransformPoint(obj.transform.position);
                float myYPos = myLocalPos.y;
                float theirYPos = theirLocalPos.y;
                if (!(myYPos > (theirYPos + size) || myYPos < (theirYPos - size)))
                {
                    Die();
                }
            }
        }
        // Hazard contact kills regardless of shape.
        if (obj.tag == "Hazard")
        {
            Die();
        }
    }
    public void Die(bool deathOverride = false)
    {
        // dead makes later calls do nothing, so overlapping causes of death spawn effects only
        // once.
        if (dead)
        {
            return;
        }
        if (!noDeath || deathOverride)
        {
            dead = true;
            // Switching off the parent stops this script and everything under it. The spawned copy
            // of cam is made at cam's current pose.
            transform.parent.gameObject.SetActive(false);
            Instantiate(DeathFX, transform.position, transform.rotation);
            Instantiate(cam, cam.transform.position, cam.transform.rotation);
        }
    }
    public void Win()
    {
        if (dead)
        {
            return;
        }

        // Win is also gated by noDeath. When it passes, it ends the run the same way as Die, but
        // with WinFX.
        if (!noDeath)
		{
            dead = true;
            transform.parent.gameObject.SetActive(false);
            Instantiate(WinFX, transform.position, transform.rotation);
            Instantiate(cam, cam.transform.position, cam.transform.rotation);
        }
    }
}
