/*
 * Drives the player during an editor playtest. Awake resets the level color, path, camera and path
 * position; in practice mode it then restores the state stored on the most recent checkpoint and
 * skips level rows already passed. Outside practice mode it destroys any object tagged
 * EternalMusic. Update gathers jump input into jumpInput and jumpInputPressed. FixedUpdate
 * consumes that input to build vsp (and zsp for the hedron) for the active shape, stops it with
 * box checks against groundLayer, and adds it to the rigidbody velocity. MakeCheckpoint writes the
 * same fields Awake restores, so the two must change together.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerScriptEditor : PlayerScript
{

    /// <summary>
    /// True from the end of the physics step that consumed a press until the start of the next
    /// step, which clears it.
    /// </summary>
    public bool jumpInputWasPressed = false;
    
    void Awake()
    {
        // Camera curves are initialized before the camera is set to time 0.
        FindObjectOfType<LevelManagerEditor>().levelColor = LevelEditor.startingColor;
        FindObjectOfType<PathSetterEditor>().UpdatePath();
        FindObjectOfType<CameraPlayback>().InitializeCurves();
        FindObjectOfType<CameraPlayback>().SetAtTime(0);

        // The PathFollower sits on the grandparent transform. distanceTravelled is static, so it
        // is reset through the type as well as moving this follower to distance 0.
        pathFollower = transform.parent.parent.GetComponent<PathFollower>();
        PathFollower.distanceTravelled = 0;
        pathFollower.UpdatePositionInstant(0);

        if (PauseMenuManager.inPracticeMode)
        {
            GameObject mostRecentCheckpoint = PlayerScript.GetRecentCheckpoint();
            if (mostRecentCheckpoint)
            {
                CheckpointScript checkpoint = mostRecentCheckpoint.GetComponent<CheckpointScript>();

                // savedX holds path distance, not a world X, so it sets both the static distance
                // and this follower's position.
                PathFollower.distanceTravelled = checkpoint.savedX;
                pathFollower.UpdatePositionInstant(checkpoint.savedX);
                // savedY is the local height. Local X is set further down from savedZ.
                transform.localPosition = new Vector3(0, checkpoint.savedY, 0);
                SetCubeShape(checkpoint.savedMode);
                // Scale is uniform from savedSize, which MakeCheckpoint took from localScale.y.
                transform.localScale = Vector3.one * checkpoint.savedSize;
                pathFollower.speed = checkpoint.savedSpd;
                vsp = checkpoint.savedVsp;
                grav = checkpoint.savedGrav;

                FindObjectOfType<LevelManagerEditor>().levelColor = checkpoint.savedColor;
                // The restored color goes to three places: the level manager, the skybox tint and
                // the ground material.
                RenderSettings.skybox.SetColor("_Tint", checkpoint.savedColor);
                FindObjectOfType<LevelManagerEditor>().groundMat.color = checkpoint.savedColor;

                // Both currentTime and the camera pose are set, so playback resumes from the saved
                // time.
                FindObjectOfType<CameraPlayback>().currentTime = checkpoint.savedCameraTime;
                FindObjectOfType<CameraPlayback>().SetAtTime(checkpoint.savedCameraTime);
                FindObjectOfType<CameraRaiser>().gameObject.transform.localPosition = checkpoint.savedCameraPos;
                FindObjectOfType<CameraRaiser>().myHeight = checkpoint.savedCameraHeight;

                zsp = checkpoint.savedZsp;
                gravDirection = checkpoint.savedGravDirection;

                // savedZ was taken from localPosition.x, so it goes back into X here.
                transform.localPosition = Utils.ChangeX(transform.localPosition, checkpoint.savedZ);

                WorldGeneratorEditor world = FindObjectOfType<WorldGeneratorEditor>();

                world.myarrays = LevelEditor.levelData;

                if (world.myarrays != null && world.myarrays.GetLength(0) > 0)
                {
                    // Advances arrayIndex past rows whose column 1 lies more than deletionDistance
                    // behind the restored distance. For example, with distance 100 and
                    // deletionDistance 20, rows with column 1 below 80 are skipped. The loop stops
                    // at the first row that fails the test, so it relies on the rows being ordered
                    // by that column.
                    while (world.arrayIndex < world.myarrays.GetLength(0) && PathFollower.distanceTravelled - ItemScript.deletionDistance > world.myarrays[world.arrayIndex, 1])
                    {
                        world.arrayIndex++;
                    }
                }

                // FixedUpdate also keeps the collider off for the wave. Disabling it here covers
                // the frames before the first physics step.
                if (checkpoint.savedMode == (int)Shape.Wave)
                {
                    CubeCollider.enabled = false;
                }
            }
        }
        else
        {
            // Outside practice mode, any object tagged EternalMusic is removed if present.
            GameObject music = GameObject.FindGameObjectWithTag("EternalMusic");
            if (music)
            {
                Destroy(music);
            }
        }
    }

    /// <summary>
    /// Spawns the checkpoint prefab at the player and records every field Awake restores. It also
    /// records the music time, which Awake here does not read back.
    /// </summary>
    public override void MakeCheckpoint()
    {
        GameObject chkpoint = Instantiate(checkpoint, transform.position, transform.rotation);
        CheckpointScript script = chkpoint.GetComponent<CheckpointScript>();

        LevelManagerEditor lm = FindObjectOfType<LevelManagerEditor>();

        script.savedX = PathFollower.distanceTravelled;
        script.savedY = transform.localPosition.y;
        script.savedMode = GetCubeShape();
        script.savedSize = transform.localScale.y;
        script.savedSpd = pathFollower.speed;
        script.savedVsp = vsp;
        script.savedGrav = grav;
        // Requires an object tagged Music with an AudioSource; otherwise this line throws.
        script.savedMusicPos = GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().time;
        script.savedCameraTime = FindObjectOfType<CameraPlayback>().currentTime;
        script.savedColor = lm.levelColor;
        script.savedCameraPos = FindObjectOfType<CameraRaiser>().gameObject.transform.localPosition;
        script.savedCameraHeight = FindObjectOfType<CameraRaiser>().myHeight;
        script.savedZsp = zsp;
        script.savedGravDirection = gravDirection;
        script.savedZ = transform.localPosition.x;
    }

    /// <summary>
    /// Velocity is rebuilt from zero each step, so only vsp and zsp carry motion between steps.
    /// Each step applies gravity first, then runs the active shape's branch to clamp or set vsp,
    /// then adds the result to rb.velocity.
    /// </summary>
    void FixedUpdate()
    {
        jumpInputWasPressed = false;

        rb.velocity = Vector3.zero;
        // Until the follower moves, the player stays still because the velocity was just zeroed.
        if (!pathFollower.isMoving) { return; }

        speed = transform.parent.parent.GetComponent<PathFollower>().speed;
        // Shape flags come from which child of shapes is active: index 0 cube, 1 rocket, 2 wave, 3
        // hedron, 4 ufo.
        isCube = shapes[0].activeSelf;
        isRocket = shapes[1].activeSelf;
        isWave = shapes[2].activeSelf;
        isHedron = shapes[3].activeSelf;
        isUfo = shapes[4].activeSelf;

        // Small means a scale of exactly 0.5.
        isSmall = transform.localScale.x == 0.5f;
        CubeCollider.enabled = !isWave;

        if (noCollision)
        {
            CubeCollider.enabled = false;
        }

        // vsp grows by grav per second. Rocket and ufo scale this by gravityMultiplier, which
        // their branches below set only afterward, so the value used is the one from the previous
        // step.
        if (isCube)
        {
            vsp += grav * Time.fixedDeltaTime;
        }
        if (isRocket)
        {
            vsp += grav * Time.fixedDeltaTime * gravityMultiplier;

            UpdateRocketRotation();
        }
        if (isHedron)
        {
            // Hedron gravity is split by gravDirections[gravDirection] into a vertical part for
            // vsp and a sideways part for zsp.
            Vector3 gDir = gravDirections[gravDirection];
            vsp += gDir.y * grav * Time.fixedDeltaTime;
            zsp += gDir.z * grav * Time.fixedDeltaTime;
        }
        if (isUfo)
        {
            vsp += grav * Time.fixedDeltaTime * gravityMultiplier;
        }

        if (isCube)
        {
            // The sign of grav picks the floor side: negative grav checks groundCheck and positive
            // grav checks ceilingCheck. CheckBox takes half-extents, scaled by player size.
            if (Mathf.Sign(grav) == -1)
            {
                onGround = Physics.CheckBox(groundCheck.position, new Vector3(0.5f, 0.01f, 0.4f) * transform.localScale.y, transform.rotation, groundLayer);
            }
            else
            {
                onGround = Physics.CheckBox(ceilingCheck.position, new Vector3(0.5f, 0.01f, 0.4f) * transform.localScale.y, transform.rotation, groundLayer);
            }
            // Touching the floor counts only while at rest or moving toward it. Moving away, as
            // right after a jump, clears onGround.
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
            // Moving away from the floor into terrain on the opposite side stops vertical motion.
            if (Mathf.Sign(vsp) > 0 && Mathf.Sign(grav) == -1)
            {
                if (Physics.CheckBox(ceilingCheck.position, new Vector3(0.5f, 0.01f, 0.4f) * transform.localScale.y, transform.rotation, groundLayer))
                {
                    vsp = 0;
                }
            }
            else if (Mathf.Sign(vsp) < 0 && Mathf.Sign(grav) == 1)
            {
                if (Physics.CheckBox(groundCheck.position, new Vector3(0.5f, 0.01f, 0.4f) * transform.localScale.y, transform.rotation, groundLayer))
                {
                    vsp = 0;
                }
            }

            // The jump sets vsp from a target height. Because held input is tested, holding jumps
            // again on every landing.
            if (jumpInput && onGround)
            {
                vsp = velocityForHeight(2.133f);
            }

            // Speed is capped only in the direction gravity pulls.
            if (grav < 0)
            {
                if (vsp < -terminalVelocity)
                {
                    vsp = -terminalVelocity;
                }
            }
            if (grav > 0)
            {
                if (vsp > terminalVelocity)
                {
                    vsp = terminalVelocity;
                }
            }

            UpdateCubeRotation();

            // Run particles emit 30 per second only while grounded.
            var em = runParticles.GetComponent<ParticleSystem>().emission;
            if (onGround)
            {
                em.rateOverTime = 30;
            }
            else
            {
                em.rateOverTime = 0;
            }
        }
        else if (isRocket)
        {
            // Holding input flips the multiplier so gravity pushes the other way. Released, the
            // pull is 0.72 as strong and the cap is 0.81 of normal. For example, at normal size
            // held gives -0.475; released gives 0.342 with a cap of 0.81 times
            // terminalVelocityShip.
            gravityMultiplier = 0.475f;
            if (isSmall)
            {
                gravityMultiplier *= 1.1f;
            }

            float terminalMod = 1;

            if (jumpInput)
            {
                gravityMultiplier *= -1;
            }
            else
            {
                terminalMod = 0.81f;
                gravityMultiplier *= 0.72f;
            }

            // Stops against terrain on whichever side vsp is heading.
            if (Mathf.Sign(vsp) > 0)
            {
                if (Physics.CheckBox(ceilingCheck.position, new Vector3(0.5f, 0.01f, 0.4f) * transform.localScale.y, transform.rotation, groundLayer))
                {
                    vsp = 0;
                }
            }
            else if (Mathf.Sign(vsp) < 0)
            {
                if (Physics.CheckBox(groundCheck.position, new Vector3(0.5f, 0.01f, 0.4f) * transform.localScale.y, transform.rotation, groundLayer))
                {
                    vsp = 0;
                }
            }

            // The cap applies in both directions, with a separate value for small size.
            float tv = terminalVelocityShip;
            if (isSmall)
            {
                tv = terminalVelocityShipMini;
            }
            tv *= terminalMod;

            if (vsp < -tv)
            {
                vsp = -tv;
            }
            if (vsp > tv)
            {
                vsp = tv;
            }

            var em = runParticles.GetComponent<ParticleSystem>().emission;
            em.rateOverTime = 0;

            shipParticles.SetActive(true);
        }
        else if (isWave)
        {
            UpdateRocketRotation();

            // The wave moves diagonally at path speed: vsp equals speed in grav's direction,
            // doubled when small and reversed while held. For example, with speed 10.4, negative
            // grav, normal size and input held, vsp is 10.4.
            float wvsp = speed * Mathf.Sign(grav);
            if (isSmall)
            {
                wvsp *= 2;
            }

            if (jumpInput)
            {
                wvsp *= -1f;
            }

            vsp = wvsp;

            // The wave has no collider, so this box check stops it against terrain: a step that
            // would end in terrain is not taken. The 0.000001 widens the box very slightly in Y.
            if (Physics.CheckBox(transform.position + transform.TransformDirection(new Vector3(0, vsp * Time.fixedDeltaTime, 0)), new Vector3(0.25f, 0.25f + 0.000001f, 0.25f) / 2.0f * transform.localScale.y, transform.rotation, groundLayer) && Mathf.Abs(vsp) > 0)
            {
                vsp = 0;
            }

            var em = runParticles.GetComponent<ParticleSystem>().emission;
            em.rateOverTime = 0;
        }
        else if (isUfo)
        {
            // UFO gravity multiplier is 0.42, or 0.462 when small.
            gravityMultiplier = 0.42f;
            if (isSmall)
            {
                gravityMultiplier *= 1.1f;
            }

            if (Mathf.Sign(grav) == -1)
            {
                onGround = Physics.CheckBox(groundCheck.position, new Vector3(0.5f, 0.01f, 0.4f) * transform.localScale.y, transform.rotation, groundLayer);
            }
            else
            {
                onGround = Physics.CheckBox(ceilingCheck.position, new Vector3(0.5f, 0.01f, 0.4f) * transform.localScale.y, transform.rotation, groundLayer);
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
            // The bump checks here use a thicker box (0.1 half-height) than the floor check.
            if (Mathf.Sign(vsp) > 0)
            {
                if (Physics.CheckBox(ceilingCheck.position, new Vector3(0.5f, 0.1f, 0.4f) * transform.localScale.y, transform.rotation, groundLayer))
                {
                    vsp = 0;
                }
            }
            else if (Mathf.Sign(vsp) < 0)
            {
                if (Physics.CheckBox(groundCheck.position, new Vector3(0.5f, 0.1f, 0.4f) * transform.localScale.y, transform.rotation, groundLayer))
                {
                    vsp = 0;
                }
            }

            // Only a fresh press flaps, unlike the cube's held jump.
            if (jumpInputPressed)
            {
                vsp = velocityForHeight(1.45f, gravityMultiplier);
            }

            float tv = terminalVelocityUfo;
            if (isSmall)
            {
                tv = terminalVelocityUfoMini;
            }

            if (vsp < -tv)
            {
                vsp = -tv;
            }
            if (vsp > tv)
            {
                vsp = tv;
            }

            var em = runParticles.GetComponent<ParticleSystem>().emission;
            em.rateOverTime = 0;

            UpdateUfoRotation();
        }

        if (isHedron)
        {
            Vector3 gDir = gravDirections[gravDirection];
            // Zeroes the speed on any axis the current gravity direction does not pull along.
            if (gDir.y == 0)
            {
                vsp = 0;
            }
            if (gDir.z == 0)
            {
                zsp = 0;
            }

            Vector3 ofs = new Vector3(0,0,0);
            // The probe box is shifted 0.1 (times scale) along -gDir. That is the way gravity
            // pulls, because grav is kept negative for the hedron.
            ofs = transform.TransformVector(gDir) * -0.1f;
            onGround = false;
            if (Physics.CheckBox(transform.position + ofs * transform.localScale.y, new Vector3(0.49f, 0.49f, 0.392f) * transform.localScale.y, transform.rotation, groundLayer))
            {
                onGround = true;
            }
            // Moving away from the surface for the current direction means not grounded, even when
            // the probe touches.
            switch (gravDirection)
            {
                case 0:
                    if (vsp > 0)
                    {
                        onGround = false;
                        Debug.Log("bean");
                    }
                    break;
                case 1:
                    if (zsp < 0)
                    {
                        onGround = false;
                    }
                    break;
                case 2:
                    if (vsp < 0)
                    {
                        onGround = false;
                    }
                    break;
                case 3:
                    if (zsp > 0)
                    {
                        onGround = false;
                    }
                    break;
            }
            
            // When grounded, a press that follows a release steps gravDirection through 0, 1, 2, 3
            // and back to 0. canHedron requires a release between turns.
            if (onGround)
            {
                vsp = 0;
                zsp = 0;
                if (!jumpInput)
                {
                    canHedron = true;
                }
                if (jumpInput && canHedron)
                {
                    gravDirection++;
                    if (gravDirection > 3)
                    {
                        gravDirection = 0;
                    }
                    canHedron = false;
                }
            }
            else
            {
                if (!jumpInput)
                {
                    canHedron = true;
                }
            }

            UpdateHedronRotation();

            var em = runParticles.GetComponent<ParticleSystem>().emission;
            em.rateOverTime = 0;

            // Sideways speed is added here; vsp is added below for every shape.
            rb.velocity += transform.TransformDirection(new Vector3(0, 0, zsp));
            // The hedron dies once it drifts more than 15 units sideways.
            if (Mathf.Abs(transform.localPosition.x) > 15)
            {
                Die();
            }
        }
        else
        {
            // Other shapes keep no sideways motion, snap local X to a whole number and derive
            // gravDirection from grav: 2 for positive, 0 otherwise.
            zsp = 0;
            gravDirection = 0;
            if (Mathf.Sign(grav) == 1)
            {
                gravDirection = 2;
            }
            transform.localPosition = Utils.ChangeX(transform.localPosition, Mathf.Round(transform.localPosition.x));
        }
        transform.localPosition = Utils.ChangeZ(transform.localPosition, 0);

        rb.velocity += transform.TransformDirection(new Vector3(0, vsp, 0));

        // A release re-arms orb hits, and being grounded disarms them.
        if (!jumpInput)
        {
            canHitOrb = true;
        }
        if (onGround)
        {
            canHitOrb = false;
        }
        // Leaving the local height band from -15 to 35 kills the player.
        if (transform.localPosition.y > 35)
        {
            Die();
        }
        if (transform.localPosition.y < -15)
        {
            Die();
        }

        // A press is consumed once per physics step and exposed through jumpInputWasPressed until
        // the next step starts.
        if (jumpInputPressed)
        {
            jumpInputPressed = false;
            jumpInputWasPressed = true;
        }

        if (pathFollower.ready)
        {
            rocketTrail.emitting = isRocket;
            waveTrail.emitting = isWave;
            hedronTrail.emitting = isHedron;
            ufoTrail.emitting = isUfo;

            if (isWave)
            {
                // Trail lifetimes ease 5% toward their target each step. For example, a wave trail
                // at 0 reaches 0.1 after one step toward 2.
                waveTrail.time = Mathf.Lerp(waveTrail.time, 2, 10 * 0.005f);
            }
            else
            {
                waveTrail.time = Mathf.Lerp(waveTrail.time, 0, 10 * 0.005f);
            }
            if (isRocket)
            {
                rocketTrail.time = Mathf.Lerp(rocketTrail.time, 0.5f, 10 * 0.005f);
            }
            else
            {
                rocketTrail.time = Mathf.Lerp(rocketTrail.time, 0, 10 * 0.005f);
            }
            if (isHedron)
            {
                hedronTrail.time = Mathf.Lerp(hedronTrail.time, 1, 10 * 0.005f);
            }
            else
            {
                hedronTrail.time = Mathf.Lerp(hedronTrail.time, 0, 10 * 0.005f);
            }
            if (isUfo)
            {
                ufoTrail.time = Mathf.Lerp(ufoTrail.time, 0.5f, 10 * 0.005f);
            }
            else
            {
                ufoTrail.time = Mathf.Lerp(ufoTrail.time, 0, 10 * 0.005f);
            }
        }
    }

    void Update()
    {
        // The graphic flips vertically with grav's sign, and the particles turn upside down when
        // grav is positive.
        gfx.transform.localScale = new Vector3(1, -Mathf.Sign(grav), 1);

        particles.transform.localEulerAngles = new Vector3(0, 0, 0);
        if (Mathf.Sign(grav) > 0)
        {
            particles.transform.localEulerAngles = new Vector3(180, 0, 0);
        }

        // jumpInputPressed stays latched across frames until FixedUpdate consumes it, so a tap
        // between physics steps is not lost. It also keeps jumpInput true for that step.
        jumpInputPressed = jumpInputPressed || (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.UpArrow));
        jumpInput = Input.GetMouseButton(0) || Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.UpArrow) || jumpInputPressed;

        // On iPhone, touches that pass the viewport test set the same flags, and fog is turned
        // off.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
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

        // Pausing clears both input flags, overriding anything read above.
        if (PauseMenuManager.paused)
        {
            jumpInputPressed = false;
            jumpInput = false;
        }
        
        ManagePracticeMode();

        if (Input.GetKey(KeyCode.Backspace))
        {
            Die(true);
        }
    }

    void DisableAllShapes()
    {
        for (int i = 0; i < shapes.Length; i++)
        {
            shapes[i].SetActive(false);
        }
    }

    /// <summary>
    /// On ground, rotation eases 20% toward the nearest multiple of 90; for example, 100° becomes
    /// 98°. In the air it spins at a fixed 418.6° per second, with the direction set by grav's
    /// sign.
    /// </summary>
    void UpdateCubeRotation()
    {
        if (onGround)
        {
            float eulerRot = gfx.transform.localEulerAngles.z;
            float a = eulerRot;
            a /= 90f;
            a = Mathf.Round(a);
            a *= 90f;
            float lerpRot = Mathf.Lerp(eulerRot, a, 10 * 0.02f);
            gfx.transform.localEulerAngles = new Vector3(0, 0, lerpRot);
        }
        else
        {
            float rpm = 418.60464f;
            rpm *= -Mathf.Sign(grav);
            float rot = gfx.transform.localEulerAngles.z;
            rot += rpm * Time.fixedDeltaTime;
            gfx.transform.localEulerAngles = new Vector3(0, 0, rot);
        }
    }

    void UpdateRocketRotation()
    {
        // The target angle points the graphic along (speed, vsp); for example, vsp equal to speed
        // gives -45°. Angles above 180 are mapped to negatives so the Lerp does not turn the long
        // way round.
        float targetRot = -Mathf.Atan2(vsp, speed) * Mathf.Rad2Deg;
        float eulerRot = gfx.transform.localEulerAngles.z;
        if (eulerRot > 180)
        {
            eulerRot -= 360;
        }
        float shipRotSensitivity = 0.08f;
        if (isWave)
        {
            // The wave turns faster: 0.2 per step against the rocket's 0.08.
            shipRotSensitivity = 0.2f;
        }
        float lerpRot = Mathf.Lerp(eulerRot, targetRot, shipRotSensitivity);
        gfx.transform.localEulerAngles = new Vector3(0, 0, lerpRot);
    }

    void UpdateHedronRotation()
    {
        gfx.transform.Rotate(new Vector3(120, 130, 150) * Time.fixedDeltaTime * 2);
    }

    void UpdateUfoRotation()
    {
        // The tilt target is vsp itself, read as degrees and halved when vsp shares grav's sign.
        // For example, vsp -8 with negative grav targets -4°.
        float vsp2 = vsp;
        if (Mathf.Sign(grav) == Mathf.Sign(vsp))
        {
            vsp2 /= 2;
        }

        float targetRot = vsp2;
        float eulerRot = gfx.transform.localEulerAngles.z;
        if (eulerRot > 180)
        {
            eulerRot -= 360;
        }
        float shipRotSensitivity = 0.15f;
        float lerpRot = Mathf.Lerp(eulerRot, targetRot, shipRotSensitivity);
        gfx.transform.localEulerAngles = new Vector3(0, 0, lerpRot);
    }

    void OnCollisionEnter(Collision other)
    {
        GameObject collider = other.gameObject;
        // A wall kills only when the player's local Y lies within the wall's scaled half-height of
        // the wall's center, measured in the parent's space. Landing on top or passing underneath
        // therefore survives. For example, a wall of height 1 at scale 2 centered at y 3 kills
        // between y 2 and 4. The hedron must also be within the wall's sideways bounds.
        if (collider.tag.ToString() == "Wall")
        {
            float myBox = 0.25f;
            myBox = collider.GetComponent<BoxCollider>().size.y * collider.transform.localScale.y / 2;
            if (!isHedron)
            {
                Vector3 myLocalPos = transform.localPosition;
                Vector3 theirLocalPos = transform.parent.transform.InverseTransformPoint(collider.transform.position);
                float myYPos = myLocalPos.y;
                float theirYPos = theirLocalPos.y;
                if (!(myYPos > theirYPos + myBox))
                {
                    if (!(myYPos < theirYPos - myBox))
                    {
                        Die();
                    }
                }
            }
            else
            {
                Vector3 myLocalPos = transform.localPosition;
                Vector3 theirLocalPos = transform.parent.transform.InverseTransformPoint(collider.transform.position);
                float myYPos = myLocalPos.y;
                float theirYPos = theirLocalPos.y;
                float myXPos = myLocalPos.x;
                float theirXPos = theirLocalPos.x;
                // Sideways the bound is half of the wall's scaled width.
                float myWidth = collider.GetComponent<BoxCollider>().size.x * collider.transform.localScale.x / 2;
                if (!(myYPos > theirYPos + myBox))
                {
                    if (!(myYPos < theirYPos - myBox))
                    {
                        if (!(myXPos > theirXPos + myWidth))
                        {
                            if (!(myXPos < theirXPos - myWidth))
                            {
                                Die();
                            }
                        }
                    }
                }
            }
        }
        // A hazard kills on any contact.
        if (collider.tag == "Hazard")
        {
            Die();
        }
    }

    /// <summary>
    /// Reads the old shape before switching, then resets the rotation. Entering the UFO while
    /// holding input, from rocket, wave or a cube that can hit orbs, queues a flap. Entering the
    /// hedron maps grav's sign onto gravDirection (positive gives 2, negative gives 0) and forces
    /// grav negative. Leaving the hedron maps back: direction 2 gives positive grav, and any other
    /// direction gives negative grav.
    /// </summary>
    public override void SetCubeShape(int shapeIndex)
    {
        int currentShapeIndex = GetCubeShape();
        DisableAllShapes();
        shapes[shapeIndex].SetActive(true);
        gfx.transform.localEulerAngles = new Vector3(0, 0, 0);

        if (shapeIndex == (int)Shape.Ufo)
        {
            if (jumpInput)
            {
                if (currentShapeIndex == (int)Shape.Rocket || currentShapeIndex == (int)Shape.Wave || (currentShapeIndex == (int)Shape.Cube && canHitOrb))
                {
                    jumpInputPressed = true;
                }
            }
        }

        if (shapeIndex == (int)Shape.Hedron)
        {
            if (currentShapeIndex != shapeIndex)
            {
                if (Mathf.Sign(grav) == 1)
                {
                    gravDirection = 2;
                }
                else
                {
                    gravDirection = 0;
                }
                grav = Mathf.Abs(grav) * -1;
            }
        }
        else
        {
            if (currentShapeIndex == (int)Shape.Hedron)
            {
                if (gravDirection == 2)
                {
                    grav = Mathf.Abs(grav);
                }
                else
                {
                    grav = Mathf.Abs(grav) * -1;
                }
                gravDirection = 0;
            }
        }
    }

}
