// Jobs 8, 9 and 10 through the Playtester, a built-in level and the pause menu, then the player's rules:
// jump and terminal speed, shape switches, orbs, pads, portals, walls, checkpoints and the pause menu's routing
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// There is no fixture: each test resets the shared statics through Level before it loads a scene.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// These are looked up on every use, since a reload replaces the player, the follower and the
    /// scene.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;
    static PlayerScript Player => Object.FindObjectOfType<PlayerScript>();
    static PathFollower Follower => Object.FindObjectOfType<PathFollower>();
    static float Distance => PathFollower.distanceTravelled;
    /// <summary>
    /// Counts scene loads after the current Level call, so RideTo and UntilLoad can notice a reload
    /// caused by a death, a win or a quit.
    /// </summary>
    static int loads;

    /// <summary>
    /// Used by a single Level call and then set back to 0, so later levels start their music at the
    /// beginning.
    /// </summary>
    static int songStart; // LevelEditor.songStartTime (ms) for the next Level()

    static PlayerScript Playtest(params int[][] rows) => Level("Playtester", rows);

    // A scene after setting LevelEditor's statics: the item rows on a straight 100-unit path along +z
    // (anchors in hundredths), a two-key camera animation
    static PlayerScript Level(string scene, params int[][] rows)
    {
        // Each row must hold at least five values: extra values are ignored, and a shorter row
        // throws while it is copied.
        var data = new int[rows.Length, 5];
        for (int i = 0; i < rows.Length; i++)
        {
            for (int j = 0; j < 5; j++) data[i, j] = rows[i][j];
        }
        LevelEditor.levelData = data;
        // Two anchors, at z 0 and at z 10000 hundredths, make a straight path 100 units long along
        // +z, so distance travelled equals world z.
        LevelEditor.pathData = new int[,] { { 0, 0, 0, 0 }, { 0, 0, 10000, 0 } };
        LevelEditor.cameraData = new int[,] { { 0, 0, 0, 0 }, { 100, 200, 0, 10 } };
        LevelEditor.songId = LevelEditor.floorId = LevelEditor.backgroundId = 0;
        LevelEditor.songStartTime = songStart;
        songStart = 0;
        // These statics survive scene loads, so a test that paused or entered practice would
        // otherwise carry that state into the next one.
        PauseMenuManager.inPracticeMode = PauseMenuManager.paused = PauseMenuManager.pathOn = false;
        TestSupport.Start(scene);
        loads = 0;
        Engine.SceneLoaded += name => loads++;
        return Player;
    }

    // Frames until the rider passes the distance (or the scene reloads)
    static void RideTo(float distance)
    {
        int before = loads;
        // Stops at the distance, at a reload (after which distance starts again from 0 or from a
        // checkpoint), or after 3000 frames if the rider never gets there.
        for (int i = 0; i < 3000 && Distance < distance && loads == before; i++) Engine.Frame();
    }

    // Frames until the next scene load
    static void UntilLoad()
    {
        int before = loads;
        // Gives up after 600 frames; the assert then requires exactly one load, so a missing load
        // or a double load fails here.
        for (int i = 0; i < 600 && loads == before; i++) Engine.Frame();
        Assert.Equal(before + 1, loads);
    }

    // An item of the scene's list sent one OnTriggerStay from the player, as the physics step does
    static void Touch(GameObject prefab, PlayerScript player)
    {
        // Placed high above the path so the player's own collider never meets it; only the
        // explicit call below delivers the contact.
        GameObject item = Object.Instantiate(prefab, new Vector3(0, 500, 0), Quaternion.identity);
        foreach (MonoBehaviour script in item.GetComponents<MonoBehaviour>())
        {
            // Only a non-public instance OnTriggerStay is found; scripts without one are skipped
            // through ?., and the player's CubeCollider is passed as the Collider argument.
            script.GetType().GetMethod("OnTriggerStay", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(script, new object[] { player.CubeCollider });
        }
    }

    /// <summary>
    /// The index is the item ID in the level rows, for example 16 for the UFO portal, which makes
    /// sense only in a scene that has a LevelEditor.
    /// </summary>
    static GameObject EditorItem(int id) => Object.FindObjectOfType<LevelEditor>().items[id];

    [Fact]
    public void Playtest_BlockInTheWayKillsAndReloads_FinishWinsAndGoesToSubmission()
    {
        // Item 0 at distance 8 stands on the path in the player's way, so the player dies about
        // one unit before it.
        PlayerScript player = Playtest(new[] { 0, 8, 0, 0, 0 });
        RideTo(7.5f);
        Assert.True(player.dead);
        // On death the player's parent object is switched off; the death effect left behind marks
        // where it happened, near z 7.1.
        Assert.False(player.transform.parent.gameObject.activeSelf);
        Assert.InRange(Object.FindObjectOfType<DeathScript>().transform.position.z, 6.9f, 7.3f);
        UntilLoad();
        Assert.Equal("Playtester", Scene);
        Assert.False(Player.dead);
        Assert.Equal(0, Distance);

        // 1500 ms makes the Playtester's music start at 1.5 s once the first frame has run.
        songStart = 1500;
        // Item 25 at distance 8 also marks the player dead, but it leaves a WinScript, and the
        // next load goes to Submission instead of reloading.
        player = Playtest(new[] { 25, 8, 0, 0, 0 });
        TestSupport.Run("frames 1");
        Assert.Equal(1.5f, Object.FindObjectOfType<Playtester>().musicSource.time);
        RideTo(7.5f);
        Assert.True(player.dead);
        Assert.NotNull(Object.FindObjectOfType<WinScript>());
        UntilLoad();
        Assert.Equal("Submission", Scene);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void BlipStream_SpawnsItsItemsAheadAsThePlayerRides()
    {
        // No rows are given: Blip Stream builds its own items through its WorldGenerator.
        Level("Blip Stream");
        WorldGenerator world = Object.FindObjectOfType<WorldGenerator>();
        TestSupport.Run("frames 60");
        Assert.InRange(Distance, 8, 11);
        Assert.True(GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().isPlaying);
        ItemScript[] items = Object.FindObjectsOfType<ItemScript>();
        // Nothing has been passed and removed yet, so every item spawned so far (arrayIndex) is
        // still alive.
        Assert.Equal(world.arrayIndex, items.Length);
        Assert.All(items, i => Assert.True(i.xPos <= Distance + world.renderDistance));
        // Column 1 of the next unspawned row is its distance; being at or beyond the horizon minus
        // one shows that spawning has kept up with the rider.
        Assert.True(world.myarrays[world.arrayIndex, 1] >= Distance + world.renderDistance - 1);
        // The first spike (row 0, at 15) stands on the path at its distance
        Assert.Equal(15, items[0].transform.position.z, 3);
        Assert.Equal(0, items[0].transform.position.x, 3);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void Practice_ZMakesCheckpoint_DeathRestartsThere_XAndButtonDelete()
    {
        Playtest(new[] { 0, 12, 0, 0, 0 });
        TestSupport.Run("frames 1", "call PauseMenuManager.PracticeButton");
        Assert.True(PauseMenuManager.inPracticeMode);
        // In practice mode the music comes from the source tagged EternalMusic rather than from
        // the level's own track.
        Assert.True(GameObject.FindGameObjectWithTag("EternalMusic").GetComponent<AudioSource>().isPlaying);
        RideTo(5);
        TestSupport.Run("tap Z");
        GameObject checkpoint = PlayerScript.GetRecentCheckpoint();
        float saved = checkpoint.GetComponent<CheckpointScript>().savedX;
        Assert.InRange(saved, 5, 5.7f);
        // RideTo stops at the reload caused by the block at 12, long before distance 20.
        RideTo(20);
        UntilLoad();
        Assert.Equal(saved, Distance);
        Assert.Equal(saved, Follower.transform.position.z, 3);
        // The same checkpoint object survives the reload, which is why the restart can read its
        // savedX.
        Assert.Same(checkpoint, PlayerScript.GetRecentCheckpoint());

        TestSupport.Run("frames 5", "tap X", "frames 1");
        Assert.Null(PlayerScript.GetRecentCheckpoint());
        // Placing a checkpoint by touch needs the press and the release, while deleting acts on
        // the press alone.
        TestSupport.Run("touch Place Checkpoint down", "touch Place Checkpoint up", "frames 1");
        Assert.NotNull(PlayerScript.GetRecentCheckpoint());
        TestSupport.Run("touch Delete Checkpoint down", "frames 1");
        Assert.Null(PlayerScript.GetRecentCheckpoint());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EscapeAndPauseButtonPauseTimeAndMusic()
    {
        Playtest();
        RideTo(3);
        AudioSource music = GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>();
        TestSupport.Run("tap Escape");
        float at = Distance;
        // Space held while paused must not register as a jump, and with timeScale 0 the distance
        // must not move in 30 frames.
        TestSupport.Run("hold Space", "frames 30");
        Assert.True(PauseMenuManager.paused);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(at, Distance);
        Assert.False(music.isPlaying);
        Assert.False(Player.jumpInput);
        Assert.Contains("text Practice Button Text: Practice Mode", Commands.Run("show"));
        // The pause button resumes play, so ten frames later the music is playing and the distance
        // has grown.
        TestSupport.Run("release Space", "touch Pause Button down", "frames 10");
        Assert.False(PauseMenuManager.paused);
        Assert.True(music.isPlaying);
        Assert.True(Distance > at);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    // Apex by shape: cube 2.133 (x0.69 small); ufo 1.45 at gravity x0.42 (x1.1 small), its launch capped by
    // its terminal speed 10.7 when not small (10.7² / (2 · 105.591 · 0.42) = 1.2908)
    [Theory]
    [InlineData(0, false, 2.133f, 1f)]
    [InlineData(0, true, 2.133f * 0.69f, 1f)]
    [InlineData(4, false, 1.2908f, 0.42f)]
    [InlineData(4, true, 1.45f * 0.69f, 0.462f)]
    public void JumpReachesTheShapesHeight(int shape, bool small, float height, float gravityScale)
    {
        PlayerScript player = Playtest();
        TestSupport.Run("frames 10");
        // Ten frames first let the player land, and scale 0.5 is what makes it small.
        player.SetCubeShape(shape);
        player.transform.localScale = Vector3.one * (small ? 0.5f : 1);
        TestSupport.Run("frames 15");
        float bottom = player.transform.localPosition.y, top = bottom;
        TestSupport.Run("hold Space");
        // Twenty-five frames take the jump past its apex, and the highest y reached is kept.
        for (int i = 0; i < 25; i++)
        {
            Engine.Frame();
            top = Mathf.Max(top, player.transform.localPosition.y);
        }
        // From v² = 2·g·h: for the cube, sqrt(2 · 2.133 · 105.591) ≈ 21.22, so the upper bound is
        // 2.133 + 21.22 · 0.02 + 0.01 ≈ 2.567.
        float launch = Mathf.Sqrt(2 * height * 105.591f * gravityScale);
        // One 0.02 s step of the launch speed above the exact apex, as the steps move before gravity slows them
        Assert.InRange(top - bottom, height - 0.01f, height + launch * 0.02f + 0.01f);
    }

    [Theory]
    [InlineData(0, false, 27.04f)]
    [InlineData(0, true, 27.04f)]
    [InlineData(1, false, 14.56f * 0.81f)]
    [InlineData(1, true, 17f * 0.81f)]
    [InlineData(4, false, 10.7f)]
    [InlineData(4, true, 14f)]
    public void FallStopsAtTheShapesTerminalSpeed(int shape, bool small, float terminal)
    {
        PlayerScript player = Playtest();
        TestSupport.Run("frames 10");
        player.SetCubeShape(shape);
        player.transform.localScale = Vector3.one * (small ? 0.5f : 1);
        // Thirty units of height give the fall enough time within 40 frames to reach its cap
        // without landing; for example, the small ship's cap is 17 · 0.81 = 13.77.
        player.transform.localPosition = new Vector3(0, 30, 0);
        TestSupport.Run("frames 40");
        Assert.Equal(-terminal, player.vsp, 3);
        Assert.False(player.dead);
    }

    [Theory]
    [InlineData(1, false, true)]  // rocket into ufo while holding: a fresh tap
    [InlineData(2, false, true)]  // wave
    [InlineData(0, true, true)]   // a cube that can hit orbs (airborne, released since)
    [InlineData(0, false, false)] // a cube on the ground
    public void UfoPortalCarriesAHeldInputAsATap(int from, bool canHitOrb, bool tap)
    {
        PlayerScript player = Playtest();
        TestSupport.Run("frames 1");
        player.SetCubeShape(from);
        TestSupport.Run("frames 2");
        // Input is held but not marked as newly pressed, so any tap seen afterwards must have come
        // from the portal.
        player.jumpInput = true;
        player.jumpInputPressed = false;
        player.canHitOrb = canHitOrb;
        Touch(EditorItem(16), player);
        Assert.True(player.shapes[4].activeSelf);
        Assert.Equal(tap, player.jumpInputPressed);
    }

    // The hedron turns grav's sign into a direction (2 up, 0 down) with grav negative; leaving maps it back
    [Theory]
    [InlineData(105.591f, 2)]
    [InlineData(-105.591f, 0)]
    public void HedronPortalTurnsGravityIntoADirection(float grav, int direction)
    {
        PlayerScript player = Playtest();
        TestSupport.Run("frames 3");
        // The hedron keeps grav negative and uses gravDirection instead: positive gravity becomes
        // direction 2, and SetCubeShape(0) turns it back into the original grav with direction 0.
        player.grav = grav;
        Touch(EditorItem(15), player);
        Assert.Equal(direction, player.gravDirection);
        Assert.Equal(-105.591f, player.grav);
        TestSupport.Run("frames 2");
        player.SetCubeShape(0);
        Assert.Equal(grav, player.grav);
        Assert.Equal(0, player.gravDirection);
    }

    // Off the hedron, the built-in player's lane snaps to the nearest whole one, not back to the middle
    [Fact]
    public void BuiltInPlayerSnapsItsLaneToAWholeOne()
    {
        PlayerScript player = Level("Cosmic Growl");
        TestSupport.Run("frames 3");
        // The x of 2.3 is more than two lanes from the middle, and it must settle on lane 2 rather
        // than on 0.
        player.transform.localPosition = player.transform.localPosition.ChangeX(2.3f);
        TestSupport.Run("frames 2");
        Assert.Equal(2, player.transform.localPosition.x, 3);
    }

    // Editor items: 4 jump, 5 gravity, 6 reverse, 7 slam orbs; 11 pad, 10 gravity pad (angle 0)
    [Theory]
    [InlineData(4, 0, 0, 20.551f, 0, -105.591f, 0)]
    [InlineData(5, 0, 0, -20.551f, 0, 105.591f, 0)]
    [InlineData(6, 0, 0, -20.551f, 0, -105.591f, 0)]
    [InlineData(7, 0, 0, -16, 0, -105.591f, 0)]
    [InlineData(5, 3, 3, 0, -20.551f, -105.591f, 1)]
    [InlineData(6, 3, 2, 20.551f, 0, -105.591f, 2)]
    [InlineData(7, 3, 1, 0, 16, -105.591f, 1)]
    [InlineData(11, 0, 0, 20.551f, 0, -105.591f, 0)]
    [InlineData(10, 0, 0, 20.551f, 0, 105.591f, 0)]
    [InlineData(10, 3, 0, 20.551f, 0, -105.591f, 2)]
    [InlineData(11, 3, 1, 0, -20.551f, -105.591f, 1)]
    public void OrbsAndPadsSetSpeedGravityAndDirection(int item, int shape, int direction, float vsp, float zsp, float grav, int newDirection)
    {
        PlayerScript player = Playtest();
        TestSupport.Run("frames 3");
        player.SetCubeShape(shape);
        TestSupport.Run("frames 2");
        // Set after the shape change because SetCubeShape resets gravDirection, and with zero
        // speeds and the input held the item's effect shows in full; for example, item 5 on the
        // hedron facing direction 3 gives zsp -20.551 and direction 1.
        player.gravDirection = direction;
        player.vsp = player.zsp = 0;
        player.jumpInput = player.canHitOrb = true;
        Touch(EditorItem(item), player);
        Assert.Equal(vsp, player.vsp, 3);
        Assert.Equal(zsp, player.zsp, 3);
        Assert.Equal(grav, player.grav, 3);
        Assert.Equal(newDirection, player.gravDirection);
    }

    [Fact]
    public void GravityPadMatchingTheGravityJumpsWithoutAFlip()
    {
        PlayerScript player = Playtest();
        TestSupport.Run("frames 3");
        // Gravity is already positive, so the gravity pad launches at -20.551 and leaves grav
        // unchanged instead of flipping it.
        player.grav = 105.591f;
        player.vsp = 0;
        Touch(EditorItem(10), player);
        Assert.Equal(-20.551f, player.vsp, 3);
        Assert.Equal(105.591f, player.grav, 3);
    }

    [Theory]
    [InlineData("Playtester")]
    [InlineData("Overworld")]
    public void WaveStopsOnTheFloorAndRisesOffIt(string scene)
    {
        PlayerScript player = Level(scene);
        TestSupport.Run("frames 3");
        player.SetCubeShape(2);
        // Sixty frames let the wave drop onto the floor; ten frames of holding Space must then
        // lift it above 0.5.
        TestSupport.Run("frames 60");
        Assert.False(player.dead);
        Assert.InRange(player.transform.localPosition.y, -0.5f, -0.1f); // the floor's top is at -0.5
        TestSupport.Run("hold Space", "frames 10", "release Space");
        Assert.True(player.transform.localPosition.y > 0.5f);
    }

    [Fact]
    public void BuiltInPlayerOrbsReverseAndPadsJump()
    {
        PlayerScript player = Level("Blip Stream");
        TestSupport.Run("frames 3");
        GameObject[] items = Object.FindObjectOfType<WorldGenerator>().itemPrefabs;
        // The reverse orb (prefab 21) negates vsp, 7 → -7; the pad (10) then sets 20.551 whatever
        // the speed was.
        player.vsp = 7;
        player.jumpInput = player.canHitOrb = true;
        Touch(items[21], player);
        Assert.Equal(-7, player.vsp);
        Touch(items[10], player);
        Assert.Equal(20.551f, player.vsp, 3);
        // canHitOrb is set again so that the slam orb's result does not depend on what the earlier
        // touches left in it.
        player.canHitOrb = true;
        Touch(items[22], player);
        Assert.Equal(-16, player.vsp);
    }

    // Rocket portal, mini portal, gravity-up portal in a row on the floor; then gravity on the hedron
    [Fact]
    public void PortalsChangeShapeSizeAndGravityOnContact()
    {
        // Rows put a rocket portal at 5, a mini portal at 7 and a gravity portal at 9, all on the
        // floor, so by distance 8 only the first two have fired.
        PlayerScript player = Playtest(new[] { 13, 5, 0, 0, 0 }, new[] { 17, 7, 0, 0, 0 }, new[] { 19, 9, 0, 0, 0 });
        RideTo(8);
        Assert.True(player.shapes[1].activeSelf);
        Assert.Equal(Vector3.one * 0.5f, player.transform.localScale);
        Assert.True(player.grav < 0);
        RideTo(9.6f);
        Assert.True(player.isSmall);
        Assert.Equal(105.591f, player.grav);

        player = Playtest();
        TestSupport.Run("frames 3");
        player.SetCubeShape(3);
        TestSupport.Run("frames 2");
        // On the hedron each gravity portal halves vsp as it turns the direction: 10 → 5 with item
        // 19, then 5 → 2.5 with item 20.
        player.vsp = 10;
        Touch(EditorItem(19), player);
        Assert.Equal(2, player.gravDirection);
        Assert.Equal(5, player.vsp);
        Assert.Equal(-105.591f, player.grav);
        Touch(EditorItem(20), player);
        Assert.Equal(0, player.gravDirection);
        Assert.Equal(2.5f, player.vsp);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    // Speed portal 28 (12.9) high above the path: it fires by distance, not by contact
    [Fact]
    public void SpeedPortalFiresByDistance()
    {
        // Row height 20 keeps the portal far out of reach, so the speed changes from 10.4 to 12.9
        // only because distance 6 was passed.
        Playtest(new[] { 28, 6, 20, 0, 0 });
        RideTo(5.5f);
        Assert.Equal(10.4f, Follower.speed);
        RideTo(6.5f);
        Assert.Equal(12.9f, Follower.speed);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    // A block row from firstBlock to 20 at height blockY; the player held until the blocks have grown
    [Theory]
    [InlineData(6, 0, 0, true)]   // into its side
    [InlineData(0, 0, 1, false)]  // riding on top
    [InlineData(6, 1, 0, false)]  // passing under it
    public void WallKillsFromTheSideOnly(int firstBlock, int blockY, float playerY, bool dies)
    {
        // Range(firstBlock, 21 - firstBlock) places blocks at every whole distance from firstBlock
        // to 20; firstBlock 6 gives 15 blocks, at 6 through 20.
        PlayerScript player = Playtest(Enumerable.Range(firstBlock, 21 - firstBlock).Select(x => new[] { 0, x, blockY, 0, 0 }).ToArray());
        // The follower is held still for 40 frames so the blocks finish growing before the player
        // moves.
        Follower.waitForClick = true;
        player.transform.localPosition = new Vector3(0, playerY, 0);
        TestSupport.Run("frames 40");
        Follower.waitForClick = false;
        RideTo(15);
        Assert.Equal(dies, player.dead);
        // A surviving player must also keep its height, to one decimal, on top of the blocks or
        // beneath them.
        if (!dies) Assert.Equal(playerY, player.transform.localPosition.y, 1);
    }

    // Every value MakeCheckpoint saves comes back in the next run's Awake, in the editor's and the levels' player
    [Theory]
    [InlineData("Playtester")]
    [InlineData("Blip Stream")]
    public void CheckpointRestoresEverySavedValue(string scene)
    {
        PlayerScript player = Level(scene);
        TestSupport.Run("frames 1", "call PauseMenuManager.PracticeButton");
        RideTo(6);
        player.SetCubeShape(3);
        TestSupport.Run("frames 2");
        // Every value here differs from what a fresh start gives, so each assert after the reload
        // can only pass if the checkpoint restored that value.
        player.transform.localPosition = new Vector3(2, 1.5f, 0);
        player.transform.localScale = Vector3.one * 0.5f;
        Follower.speed = 12.9f;
        player.vsp = 3;
        player.zsp = -4;
        player.grav = -90;
        player.gravDirection = 1;
        Color color = new Color(0.2f, 0.4f, 0.6f);
        if (scene == "Playtester") Object.FindObjectOfType<LevelManagerEditor>().levelColor = color;
        else Object.FindObjectOfType<LevelManager>().levelColor = color;
        CameraRaiser raiser = Object.FindObjectOfType<CameraRaiser>();
        raiser.transform.localPosition = new Vector3(0, 2.5f, 0);
        raiser.myHeight = 2.25f;
        player.MakeCheckpoint();
        CheckpointScript cp = PlayerScript.GetRecentCheckpoint().GetComponent<CheckpointScript>();
        Assert.Equal(3, cp.savedMode);
        Assert.True(cp.savedCameraTime > 0);

        // Backspace held for one frame restarts the run, and the new scene's Awake reads the most
        // recent checkpoint.
        TestSupport.Run("hold Backspace", "frames 1", "release Backspace");
        UntilLoad();
        player = Player;
        Assert.Equal(cp.savedX, Distance);
        Assert.Equal(new Vector3(2, 1.5f, 0), player.transform.localPosition);
        Assert.True(player.shapes[3].activeSelf && !player.shapes[0].activeSelf);
        Assert.Equal(Vector3.one * 0.5f, player.transform.localScale);
        Assert.Equal(12.9f, Follower.speed);
        Assert.Equal(3, player.vsp);
        Assert.Equal(-4, player.zsp);
        Assert.Equal(-90, player.grav);
        Assert.Equal(1, player.gravDirection);
        Assert.Equal(color, scene == "Playtester" ? Object.FindObjectOfType<LevelManagerEditor>().levelColor : Object.FindObjectOfType<LevelManager>().levelColor);
        Assert.Equal(color, RenderSettings.skybox.GetColor("_Tint"));
        // The editor's camera reports its time through CameraPlayback, while the built-in levels
        // use the Animator's normalized time; both are compared to two decimals.
        float cameraTime = scene == "Playtester" ? Object.FindObjectOfType<CameraPlayback>().currentTime
            : Object.FindObjectOfType<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
        Assert.Equal(cp.savedCameraTime, cameraTime, 2);
        Assert.Equal(new Vector3(0, 2.5f, 0), Object.FindObjectOfType<CameraRaiser>().transform.localPosition);
        Assert.Equal(2.25f, Object.FindObjectOfType<CameraRaiser>().myHeight);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    // At the end of the fade: Playtester to Submission (HUB in practice), Online Levels Player to its hub, else Menu
    [Theory]
    [InlineData("Playtester", false, "Submission")]
    [InlineData("Playtester", true, "HUB")]
    [InlineData("Online Levels Player", false, "Online Levels Hub")]
    [InlineData("Amp It Up", false, "Menu")]
    public void QuitFadeRoutesByScene(string scene, bool practice, string next)
    {
        Level(scene);
        TestSupport.Run("frames 1");
        // Thirty frames and Z leave a checkpoint that quitting must delete.
        if (practice) TestSupport.Run("call PauseMenuManager.PracticeButton", "frames 30", "tap Z");
        TestSupport.Run("tap Escape", "call PauseMenuManager.QuitToMenu", "frames 30");
        // After 30 frames the fade is still running, so the scene has not changed yet.
        Assert.Equal(scene, Scene);
        UntilLoad();
        Assert.Equal(next, Scene);
        Assert.False(PauseMenuManager.inPracticeMode);
        // Quitting from the pause menu must restore timeScale 1 and leave practice mode, so the
        // next scene does not start frozen or in practice.
        Assert.Equal(1, Time.timeScale);
        Assert.Null(PlayerScript.GetRecentCheckpoint());
    }
}
