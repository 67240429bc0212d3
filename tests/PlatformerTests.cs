// The platformer and the runner. The host builds what the scripts look up ("Player" with GroundCheck,
// "Game Logic", PickupUI on "Canvas", "Sounds", "Clouds", the camera, the pooler first as the scene
// orders its scripts) and wires MobileInput and the player's events. No physics: the host flies the
// player on the game's jump force, the way the game's velocity points, and sends the messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets._2D;
using Xunit;

public class PlatformerTests
{
    /// <summary>
    /// The layer that platforms and the ground use. The player's m_WhatIsGround mask, 1 &lt;&lt; 8,
    /// selects only this layer.
    /// </summary>
    const int Ground = 8;
    /// <summary>
    /// Screen points on the left and right halves: a left tap turns the player and a right tap
    /// jumps.
    /// </summary>
    static readonly Vector2 Left = new Vector2(400, 500), Right = new Vector2(1500, 500);
    /// <summary>
    /// Shared between the builders and the helpers. Each test's build overwrites them; xUnit runs
    /// the tests of one class one after another, so they do not clash.
    /// </summary>
    static GameObject player, spikes, replay, winUI;
    static Rigidbody2D body;
    static ObjectPooler pooler;
    static PlatformerLogic logic;
    static Text mid, left, right, retry, score, win, cont;
    static Text[] counts;
    static Renderer clouds;

    static GameObject Off(string name, GameObject parent = null)
    {
        GameObject go = Stage.Child(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Returns a prefab with the given tag and layer and a 0.5-high box collider of the given
    /// width. A pickup id of 0 or more adds a Pickup with that id; the default -1 adds none.
    /// </summary>
    static GameObject Prefab(string tag, int layer, float width, short pickup = -1)
    {
        GameObject go = Host.NewPrefab(tag);
        go.tag = tag; go.layer = layer;
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, 0.5f);
        if (pickup >= 0) go.AddComponent<Pickup>().pickupId = pickup;
        return go;
    }

    /// <summary>
    /// The pooler's four lists are parallel, so entry i of each describes pool i. The amounts are
    /// stored as bytes, so each can hold 0–255. The pooler stays inactive until all the lists are
    /// filled.
    /// </summary>
    static void Pool(bool grow, params (string key, GameObject prefab, int amount)[] pools)
    {
        GameObject go = Off("Object Pooler");
        pooler = go.AddComponent<ObjectPooler>();
        pooler.allowGrowth = grow;
        foreach ((string key, GameObject prefab, int amount) in pools)
        {
            pooler.pooledObjectsKeys.Add(key); pooler.pooledObjectsPrefabs.Add(prefab); pooler.pooledAmounts.Add((byte)amount);
            pooler.pooledObjectsParents.Add(new GameObject(key + "s").transform);
        }
        go.SetActive(true);
    }

    static IEnumerable<Transform> Active(params string[] keys) =>
        keys.SelectMany(k => (List<GameObject>)pooler.pooledObjects[k]).Where(o => o.activeSelf).Select(o => o.transform);

    // The player, the camera following it, and the canvas (inactive) with PickupUI.
    static PlatformerCharacter2D Player(float x, float speed, bool runner, short[] numbers)
    {
        player = Off("Player");
        player.tag = "Player";
        player.transform.position = new Vector3(x, 1, 0);
        player.AddComponent<Animator>();
        body = player.AddComponent<Rigidbody2D>();
        // The ground check sits one unit below the player's origin, which is why Climb and Fly use
        // position minus and plus up as the feet.
        Stage.Child("GroundCheck", player).transform.localPosition = -Vector3.up;
        Platformer2DUserControl control = player.AddComponent<Platformer2DUserControl>();
        control.playerSpeed = speed; control.canInvertDirection = true;
        PlatformerCharacter2D character = player.GetComponent<PlatformerCharacter2D>();
        character.m_WhatIsGround = 1 << Ground;
        character.jumpSound = player.AddComponent<AudioSource>();
        player.SetActive(true);
        CameraFollow follow = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.AddComponent<CameraFollow>();
        follow.transform.position = new Vector3(runner ? 6 : 2, 4, -10);
        follow.cameraTarget = player; follow.followTarget = true; follow.cameraToTargetMovementRatio = 1;
        // In the runner the camera follows sideways only; in the platformer it follows only
        // upward.
        follow.followTargetHorizontally = runner; follow.followTargetVertically = follow.followTargetVerticallyOnlyUp = !runner;
        GameObject canvas = Stage.Canvas;
        // The canvas stays inactive so PickupUI's fields are set before it wakes. Platformer and
        // Runner each activate it once they are ready.
        canvas.SetActive(false);
        canvas.AddComponent<AudioSource>();
        PickupUI ui = canvas.AddComponent<PickupUI>();
        counts = ui.pickupText = numbers.Select((n, i) => Stage.Text("Pickup " + i, canvas)).ToArray();
        // Bonus per pickup type: with the 2 and 1 pickups collected below, the win score is 5000 +
        // 2 × 100 + 1 × 250 = 5450.
        ui.pickupScore = new float[] { 100, 250 };
        return character;
    }

    static void Platformer(float distance, short[] numbers, bool cull, bool pickups = true)
    {
        PlatformerCharacter2D character = Player(-2, 0.3f, false, numbers);
        GameObject canvas = counts[0].transform.parent.gameObject;
        Func<string, Text> text = name => Stage.Text(name, canvas);
        (mid, left, right, retry, score, win, cont) = (text("Mid"), text("Left"), text("Right"), text("Retry"), text("Score"), text("Win"), text("Continue"));
        (replay, winUI) = (Off("Replay", canvas), Off("WinUI", canvas));
        canvas.SetActive(true);
        new GameObject("Sounds");
        clouds = new GameObject("Clouds", typeof(Renderer), typeof(BackgroundScroller)).GetComponent<Renderer>();
        clouds.GetComponent<BackgroundScroller>().speed = 0.01f;
        // The starting ground, 12 wide on the ground layer, and the spikes at (2, -4), which Hit
        // reports as the obstacle.
        new GameObject("Ground") { layer = Ground }.AddComponent<BoxCollider2D>().size = new Vector2(12, 0.5f);
        spikes = new GameObject("Spikes", typeof(BoxCollider2D)) { tag = "Obstacle" };
        spikes.transform.position = new Vector3(2, -4, 0);
        Pool(true, ("Platform1", Prefab("Untagged", Ground, 1.6f), 10), ("Wall", Prefab("Untagged", 0, 5), 4),
            ("Pickup0", Prefab("Pickup", 0, 0.5f, 0), 1), ("Pickup1", Prefab("Pickup", 0, 0.5f, 1), 1));
        GameObject go = Off("Game Logic");
        DetectOutsideFrustum under = go.AddComponent<DetectOutsideFrustum>();
        under.checkUnder = cull; under.positionTolerance = 3;
        logic = go.AddComponent<PlatformerLogic>();
        logic.objectiveDistance = distance; logic.completionScore = 5000; logic.timeShowScore = 1;
        logic.midText = mid; logic.leftText = left; logic.rightText = right; logic.tutorialBoundary = Off("Boundary", canvas).AddComponent<RectTransform>();
        logic.replayOrContinueButton = replay; logic.replayOrContinueButtonText = retry;
        logic.winUI = winUI; logic.scoreText = score; logic.winText = win; logic.continueButtonText = cont;
        logic.winSound = new AudioClip(); logic.defeatSound = new AudioClip();
        GeneratePlatformer gen = go.AddComponent<GeneratePlatformer>();
        gen.numberPlatformTypes = 1; gen.maxNumberPlatforms = 5; gen.maxPlatformsJumpDistance = 2; gen.platformSizeX = 2;
        // Rows are 2.5 apart at platformSizeX 2, so neighbouring places are 2 apart in x. Above
        // and the rows test rely on these values.
        gen.fixedHeightPlatform = 2.5f; gen.maxPlatformRotation = 10; gen.platformGenerationHeight = 10; gen.numberPickups = numbers;
        gen.createWalls = true; gen.createPickups = pickups; gen.wallSizeY = 5; gen.wallLeftPosition = -4; gen.wallRightPosition = 8;
        gen.wallGenerationHeight = 10; gen.initialLastWallPositionY = -5;
        go.SetActive(true);
        // The player's pickup and obstacle events are wired after the game logic is activated, as
        // the scene does.
        character.pickupCollectionFunctions.AddListener(gen.PickupCollected);
        character.obstacleCollisionFunctions.AddListener(c => logic.GameOver());
        new GameObject("Mobile Input").AddComponent<MobileInput>().touchStartFunctions.AddListener(logic.TreatTouch);
    }

    // The island's scene loaded as its previous scene loads it; build makes its objects.
    static void Load(int island, string scene, Action build)
    {
        Stage.Start("Map");
        GameSettings.selectedIsland = island;
        // Marks the scene as the island's current stage, so the load goes on from there as it
        // would from the previous scene.
        GameSettings.islandStage[island] = Array.IndexOf(GameSettings.sceneOrder[island], scene);
        Stage.OnLoad(name => build());
        SceneManager.LoadScene(scene);
        // Two frames let the load finish and the new objects run their start-up.
        Host.Run(2 * Host.frameTime);
    }

    static void Collect()
    {
        // ToArray takes a snapshot, because collecting switches pickups off while the lazy Active
        // query would still be walking them.
        foreach (Transform p in Active("Pickup0", "Pickup1").ToArray())
            if (Vector2.Distance(p.position, player.transform.position) < 1) player.SendMessage("OnTriggerEnter2D", p.GetComponent<Collider2D>());
    }

    static void Hit() => player.SendMessage("OnCollisionEnter2D", new Collision2D { collider = spikes.GetComponent<Collider2D>() });

    // The host's jump: the player flies to a point in half a second, past the pickups on its way.
    static void Fly(Vector3 to)
    {
        Vector3 from = player.transform.position;
        // t rises by two frames' worth each frame, so the flight lasts 30 frames (0.5 s). The arc
        // 6 × t × (1 − t) peaks 1.5 above the straight line at t = 0.5, and each frame collects
        // any pickup within one unit.
        for (float t = 0; t < 1; Host.Step())
        {
            t = Mathf.Min(1, t + Host.frameTime * 2);
            player.transform.position = Vector3.Lerp(from, to, t) + Vector3.up * 6 * t * (1 - t);
            Collect();
        }
    }

    // A tap on the right half; true when the game gave the player its jump force.
    static bool Jump()
    {
        int forces = body.addedForces.Count;
        Stage.Tap(Right);
        Host.Step();
        // Exactly one new added force means one jump; none means the tap was ignored, as it is
        // during the tutorial.
        return body.addedForces.Count == forces + 1;
    }

    // The platforms of the row above within two places, and how many rows one climbs from one.
    static IEnumerable<Transform> Above(Vector3 from, Transform[] all) =>
        all.Where(p => Mathf.Abs(p.position.y - from.y - 2.5f) < 0.01f && Mathf.Abs(Mathf.Abs(p.position.x - from.x) - 3) < 1.1f);

    /// <summary>
    /// The length of the longest chain of Above steps from a point; 0 when nothing is above.
    /// </summary>
    static int Depth(Vector3 from, Transform[] all) => Above(from, all).Select(p => 1 + Depth(p.position, all)).DefaultIfEmpty(0).Max();

    // Row by row: to the platform above from which the climb goes furthest, the way the player runs
    // if one is there, else after a tap on the left half turns the player.
    static int Climb(int rows)
    {
        for (int i = 0; i < rows; i++)
        {
            // The player stands one unit above its platform, so this point is the platform it is
            // on.
            Vector3 at = player.transform.position - Vector3.up;
            Transform[] all = Active("Platform1").ToArray();
            Func<Transform, float> way = p => Mathf.Sign(p.position.x - at.x);
            // Platforms with the deepest further climb come first. Among equals, one ahead in the
            // current running direction comes first, since false sorts before true.
            Transform next = Above(at, all).OrderByDescending(p => Depth(p.position, all)).ThenBy(p => way(p) * body.velocity.x < 0).FirstOrDefault();
            // No reachable platform: returns the rows climbed so far.
            if (next == null) return i;
            // A left tap turns the player, and the next line checks that the turn happened before
            // the jump.
            if (way(next) != Mathf.Sign(body.velocity.x)) { Stage.Tap(Left); Host.Step(); }
            Assert.Equal(way(next), Mathf.Sign(body.velocity.x));
            Assert.True(Jump());
            Fly(next.position + Vector3.up);
        }
        return rows;
    }

    [Fact]
    public void PlatformerShowsItsTutorialClimbsByTapsToTheTopAndWinsWithThePickupBonus()
    {
        Load(0, "DesignPlatformer", () => Platformer(30, new short[] { 2, 1 }, true));
        // The tutorial starts on the left text with its boundary shown, and a jump tap does
        // nothing during it. After 2 s the text moves to the right side, and after 4 s the
        // boundary is gone.
        Assert.Equal(("Tap this side to change direction.", true), (left.text, logic.tutorialBoundary.gameObject.activeSelf));
        Assert.False(Jump());
        Host.Run(2); Assert.Equal(("", "Tap this side to jump."), (left.text, right.text));
        Host.Run(2);
        Assert.Equal(("", false), (right.text, logic.tutorialBoundary.gameObject.activeSelf));
        // Eleven rows reach 27.5 from the ground; by then nothing may lie more than 9 below the
        // camera.
        Assert.Equal(11, Climb(11));
        Host.Run(1);
        Assert.DoesNotContain(Active("Platform1", "Wall", "Pickup0", "Pickup1"), o => o.position.y < Camera.main.transform.position.y - 9);
        player.transform.position = new Vector3(0, 31, 0);
        // The test expects the finish between heights 31 and 31.01: at 31 time still runs at 1,
        // and just above it slows to 0.5.
        Host.Run(0.5f); Assert.Equal(1, Time.timeScale);
        player.transform.position = new Vector3(0, 31.01f, 0);
        Host.Step(); Assert.Equal(0.5f, Time.timeScale);
        // An obstacle hit after the finish must not end the game. The win screen appears between
        // 3.9 and 4.1 s later, with time back at 1 and the Sounds object gone.
        Hit();
        Host.Run(3.9f); Assert.False(winUI.activeSelf);
        Host.Run(0.2f);
        Assert.Equal(("You made it to the top!", "Continue", 1f), (win.text, cont.text, Time.timeScale));
        Assert.False(replay.activeSelf || GameObject.Find("Sounds"));
        Assert.Equal(logic.winSound, Assert.Single(logic.GetComponent<AudioSource>().playedOnce));
        Host.Run(1.1f);
        // After timeShowScore, 1 s, the counts read 2/2 and 1/1 and the score includes the bonus,
        // 5450.
        Assert.Equal(new[] { "2/2", "1/1", "Score: 5450" }, counts.Append(score).Select(c => c.text));
        logic.ReplayOrContinue();
        Host.Step();
        Assert.Equal("PIQuestion", SceneManager.GetActiveScene().name);
        // Continuing opens PIQuestion and saves the score and the island stage, 1.
        Assert.Equal((5450f, 1), (PlayerPrefs.GetFloat("DesignIslandScore"), PlayerPrefs.GetInt("DesignIslandStage")));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PlatformerEndsOnceOnAnObstacleAndRetryReloadsItWithoutTheTutorial()
    {
        // Pickups are off, so none may appear even after two rows.
        Load(3, "TradeMarkPlatformer", () => Platformer(30, new short[] { 2, 1 }, true, false));
        Host.Run(4.1f);
        Assert.Equal(2, Climb(2));
        Assert.Empty(Active("Pickup0", "Pickup1"));
        Fly(spikes.transform.position);
        Hit();
        Assert.Equal(("Game over!", "Retry", true), (mid.text, retry.text, replay.activeSelf));
        Vector2 offset = clouds.material.mainTextureOffset;
        float top = Active("Platform1").Max(p => p.position.y);
        // A second hit must not end the game again: the defeat sound plays only once, and the
        // clouds and the platform generation stay frozen even with the player at 40.
        Hit();
        player.transform.position = new Vector3(0, 40, 0);
        Host.Run(3);
        Assert.Equal(logic.defeatSound, Assert.Single(logic.GetComponent<AudioSource>().playedOnce));
        Assert.Equal((1f, false, offset, top), (Time.timeScale, winUI.activeSelf, clouds.material.mainTextureOffset, Active("Platform1").Max(p => p.position.y)));
        logic.ReplayOrContinue();
        Host.Run(2 * Host.frameTime);
        // Retry loads the same scene a second time, with the tutorial texts empty, the counts
        // reset to 0/2 and jumping allowed at once.
        Assert.Equal(2, Host.LoadedScenes.Count(s => s == "TradeMarkPlatformer"));
        Assert.Equal(("", "", "0/2"), (left.text, mid.text, counts[0].text));
        Assert.True(Jump());
        Assert.Empty(Host.Exceptions);
    }

    // Each row has a platform within two places of one reached in the row below (place 0 at the
    // start); the walls go on past the top; each pickup type stops at its number.
    [Fact]
    public void PlatformRowsStayReachableWallsReachTheTopAndPickupsStopAtTheirNumbers()
    {
        Load(4, "SkullIslandPlatformer", () => Platformer(100, new short[] { 3, 2 }, false));
        // The player is set near the top, 95 with the objective at 100, and 25 s are run so every
        // row and wall is generated before the layout is checked.
        player.transform.position = new Vector3(-2, 95, 0);
        Host.Run(25);
        var rows = Active("Platform1").GroupBy(p => Mathf.RoundToInt(p.position.y / 2.5f)).OrderBy(r => r.Key).ToArray();
        // Rows 1 to 40 are all there: 40 × 2.5 = 100, the objective distance.
        Assert.Equal(Enumerable.Range(1, 40), rows.Select(r => r.Key));
        HashSet<int> reached = new HashSet<int> { 0 };
        foreach (var row in rows)
        {
            // Place = round(x / 2) + 1, so the start x -2 is place 0. Each row keeps only the
            // places 1 or 2 away from a place reached in the row below, and an empty set would
            // mean the row cannot be reached.
            reached = row.Select(p => Mathf.RoundToInt(p.position.x / 2) + 1).Where(i => reached.Any(j => Math.Abs(i - j) is 1 or 2)).ToHashSet();
            Assert.NotEmpty(reached);
        }
        foreach (float x in new[] { -4f, 8f })
            Assert.Equal(Enumerable.Range(0, 22).Select(k => k * 5f), Active("Wall").Where(w => w.position.x == x).Select(w => w.position.y).OrderBy(y => y));
        Assert.Equal((3, 2), (Active("Pickup0").Count(), Active("Pickup1").Count()));
        Assert.Empty(Host.Exceptions);
    }

    static void Runner(bool pickups)
    {
        PlatformerCharacter2D character = Player(0, 0.5f, true, new short[] { 3, 2 });
        counts[0].transform.parent.gameObject.SetActive(true);
        // The platform prefab is 5 wide; the loop below places five of it from x -5 to 15 under
        // the pool's Platform parent, as the scene starts with them.
        GameObject platform = Prefab("Untagged", Ground, 5);
        // Growth is off, so the generator must reuse these fixed pools.
        Pool(false, ("Platform", platform, 8), ("Obstacle0", Prefab("Obstacle", 0, 1), 8), ("Obstacle1", Prefab("Obstacle", 0, 1), 8),
            ("Pickup0", Prefab("Pickup", 0, 0.5f, 0), 3), ("Pickup1", Prefab("Pickup", 0, 0.5f, 1), 3));
        for (int x = -5; x <= 15; x += 5)
            ((GameObject)UnityEngine.Object.Instantiate(platform, new Vector3(x, 0, 0), Quaternion.identity)).transform.parent = pooler.pooledObjectsParents[0];
        GameObject go = Off("Game Logic");
        DetectOutsideFrustum behind = go.AddComponent<DetectOutsideFrustum>();
        DetectInsideFrustum inside = go.AddComponent<DetectInsideFrustum>();
        behind.checkLeft = inside.checkLeft = true; behind.positionTolerance = inside.positionTolerance = 2;
        GenerateRunner gen = go.AddComponent<GenerateRunner>();
        gen.generationDistance = 20; gen.lastInitialPlatformPositionX = 15; gen.platformSizeX = 4; gen.platformCreateDistance = 4;
        gen.createObstacles = true; gen.nObstacles = 2; gen.obstacleY = 1; gen.beforeInitialObstaclePositionX = 10;
        gen.minDistToLastObstacle = 3; gen.maxDistToLastObstacle = 12; gen.obstacleSizeX = 1;
        gen.createPickups = pickups; gen.pickupY = 3; gen.beforeInitialPickupPositionX = 5; gen.numberPickups = new short[] { 3, 2 }; gen.minDistToLastPickup = 4;
        go.SetActive(true);
        character.pickupCollectionFunctions.AddListener(gen.PickupCollected);
        Platformer2DUserControl control = player.GetComponent<Platformer2DUserControl>();
        // In the runner every touch start jumps; there is no turning.
        new GameObject("Mobile Input").AddComponent<MobileInput>().touchStartFunctions.AddListener(p => control.Jump());
    }

    // 30 s of running: the host moves the player by the game's velocity (not while the game holds
    // it without gravity) and touches to jump 2 before a pickup, on an arc of 0.8 s.
    [Fact]
    public void RunnerGeneratesAheadOfTheRunningPlayerOpensEachTutorialOnceAndCountsPickups()
    {
        Load(1, "InventionsRunner", () => Runner(true));
        string[] keys = { "Platform", "Obstacle0", "Obstacle1", "Pickup0", "Pickup1" };
        HashSet<(string key, float x)> seen = new HashSet<(string, float)>();
        List<string> shown = new List<string>();
        Tutorial tutorial = GameSettings.tutorialScript;
        float air = 1;
        // 1800 frames is 30 s at 60 fps. A jump is touched only when grounded (air is 1) and a
        // pickup lies 2 units ahead.
        for (int f = 0, forces = 0; f < 60 * 30; f++)
        {
            Vector3 p = player.transform.position;
            if (air == 1 && Active("Pickup0", "Pickup1").Any(t => Mathf.Abs(t.position.x - p.x - 2) < 0.1f))
                Host.Touch(new Touch { position = Right, phase = TouchPhase.Began });
            Host.Step();
            // A new added force marks a jump, so the arc restarts at 0.
            if (body.addedForces.Count > forces) (forces, air) = (body.addedForces.Count, 0);
            if (body.gravityScale > 0)
            {
                air = Mathf.Min(1, air + Host.frameTime / 0.8f);
                // While gravity is on, x advances by the game's velocity. y follows 1 + 10 × air ×
                // (1 − air), which peaks at 3.5 at half the 0.8 s arc, above the pickups at y 3.
                player.transform.position = new Vector3(p.x + body.velocity.x * Host.frameTime, 1 + 10 * air * (1 - air), 0);
            }
            Collect();
            foreach (string key in keys) seen.UnionWith(Active(key).Select(t => (key, t.position.x)));
            if (!tutorial.focusImage.gameObject.activeSelf) continue;
            // While a tutorial's focus image shows, the player must stand still. Each new tutorial
            // text is recorded once.
            Assert.Equal(0, body.velocity.x);
            if (shown.LastOrDefault() != tutorial.tutorialText.text) shown.Add(tutorial.tutorialText.text);
        }
        float x = player.transform.position.x;
        Assert.InRange(x, 119, 121);
        // Each tutorial opens once, in this order, and is marked as seen in PlayerPrefs.
        Assert.Equal(new[] { "Collect these items to earn extra points.", "Watch out for the obstacles on your way!" }, shown);
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("pickupTutorial"), PlayerPrefs.GetInt("obstacleTutorial")));
        Assert.Equal(new[] { "3/3", "2/2" }, counts.Select(c => c.text));
        Assert.Equal((3, 2), (seen.Count(o => o.key == "Pickup0"), seen.Count(o => o.key == "Pickup1")));
        // Groups of one to three of one type: neighbours one apart share a type, no four lie within three.
        var obstacles = seen.Where(o => o.key.StartsWith("Obstacle")).OrderBy(o => o.x).ToArray();
        // Pairs each obstacle with the one before it: neighbours within 1.01 must share a type.
        // The next line pairs each with the one three back, so no four lie within 3.01 and groups
        // hold at most three.
        Assert.DoesNotContain(obstacles.Skip(1).Zip(obstacles), o => o.First.x - o.Second.x < 1.01f && o.First.key != o.Second.key);
        Assert.DoesNotContain(obstacles.Skip(3).Zip(obstacles), o => o.First.x - o.Second.x < 3.01f);
        Assert.All(seen.Where(o => o.key.StartsWith("Pickup")), p => Assert.True(obstacles.Min(o => Mathf.Abs(o.x - p.x)) >= 3));
        // More than 20 platform places were seen, yet the pool still holds 8, so platforms are
        // recycled without growing.
        Assert.True(seen.Count(o => o.key == "Platform") > 20 && ((List<GameObject>)pooler.pooledObjects["Platform"]).Count == 8);
        // Nothing active lies more than 5 past the camera's left edge, 8.9 from its centre.
        // Platforms reach 10 and obstacles 19 ahead of the player.
        Assert.DoesNotContain(Active(keys), o => o.position.x < Camera.main.transform.position.x - 8.9f - 5);
        Assert.Contains(Active("Platform"), o => o.position.x > x + 10);
        Assert.Contains(Active("Obstacle0", "Obstacle1"), o => o.position.x > x + 19);
        // Escape leaves the runner for the map.
        Host.PressKey(KeyCode.Escape);
        Host.Run(2 * Host.frameTime);
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void RunnerWithoutPickupsPlacesObstaclesOnly()
    {
        Load(1, "InventionsRunner", () => Runner(false));
        Assert.NotEmpty(Active("Obstacle0", "Obstacle1"));
        Assert.Empty(Active("Pickup0", "Pickup1"));
    }

    // A pool of 256 placed objects in a column down from the camera, all active: it loads, grows, and
    // one pass of each frustum check ends, culling those past 5 under the view, reporting those past 5 under its top.
    [Fact]
    public void APoolPast255ObjectsGrowsAndOnePassOfEachFrustumCheckEnds()
    {
        Stage.Reset("Map");
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        GameObject prefab = Prefab("Obstacle", 0, 1);
        // Amount 0 with growth on: the pool starts empty, and the loop below parents 256 active
        // instances under it, one more than a byte amount can hold.
        Pool(true, ("Obstacle0", prefab, 0));
        for (int y = 0; y < 256; y++)
            ((GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(0, -y, 0), Quaternion.identity)).transform.parent = pooler.pooledObjectsParents[0];
        Stage.Ends(Host.Step);
        // With every instance active, GetPooledObject must return an inactive object, which means
        // it grows the pool.
        Stage.Ends(() => Assert.False(pooler.GetPooledObject("Obstacle0").activeSelf));
        GameObject go = new GameObject("Game Logic");
        DetectOutsideFrustum under = go.AddComponent<DetectOutsideFrustum>();
        DetectInsideFrustum inside = go.AddComponent<DetectInsideFrustum>();
        under.checkUnder = inside.checkUnder = true;
        List<Transform> seen = new List<Transform>();
        // A single MoveNext runs one pass of each frustum check and must return. The outside check
        // culls objects more than 5 below the view, and the inside check reports each object it
        // finds to seen.
        Stage.Ends(() => under.DetectObjectsOutsideFrustum().MoveNext());
        Stage.Ends(() => inside.DetectObjectsInsideFrustum(seen.Add).MoveNext());
        // Ten remain active after the cull. Skip(1) leaves out the first active object, and seen
        // must match the rest in the same order.
        Assert.Equal(10, Active("Obstacle0").Count());
        Assert.Equal(Active("Obstacle0").Skip(1), seen);
    }
}
