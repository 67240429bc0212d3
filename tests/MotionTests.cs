/*
 * Exercises the in-game manual, the mobile input component, objects that move and follow, the
 * ambient sounds and the FPS and score readouts by driving a simulated host one frame at a time
 * and checking what each shows or where it ends up. Helpers build inactive objects so their fields
 * are set before activation, feed touches frame by frame through Host, and read private fields by
 * name. Each test starts from Stage.Start or Stage.Reset. The timings assume Host.frameTime is
 * 1/60 s, as the FPS readout asserts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The manual, mobile input, motion, ambience and readouts.
public class MotionTests
{
    /// <summary>
    /// Island section titles and body openings in island order, so index i matches
    /// GameSettings.selectedIsland i in the per-island manual test.
    /// </summary>
    static readonly string[] Titles = { "Design Island", "Inventions Island", "Copyright Island", "Trademark Island" };
    static readonly string[] Bodies = { "A design is", "An invention is", "Copyright protects", "A trademark is" };

    /// <summary>
    /// Sends the same touch once per frame until the given seconds are used up, and always at least
    /// one frame. For example, with seconds 0.05 and a 1/60 s frame, the remainders are 0.033,
    /// 0.017 and then about 0, so three frames are sent. The 0.001 margin stops float rounding from
    /// adding a fourth frame.
    /// </summary>
    static void Feed(TouchPhase phase, float x, float y, float dy = 0, float seconds = 0)
    {
        do
        {
            Host.Touch(new Touch { position = new Vector2(x, y), phase = phase, deltaPosition = new Vector2(0, dy), deltaTime = Host.frameTime });
            Host.Step();
        } while ((seconds -= Host.frameTime) > 0.001f);
    }

    // A scene object left inactive, so that its fields are set before its Awake.
    static GameObject Off(string name, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(0, y, z);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Steps one frame before toggling the manual, so the scene's components have run their
    /// frame-start work first. It steps again after the toggle so the labels are drawn before the
    /// caller checks Host.Labels.
    /// </summary>
    static ManualLogic OpenManual(GameObject lang)
    {
        ManualLogic manual = lang.GetComponent<ManualLogic>();
        Host.Step();
        manual.ChangeManualVisibility();
        Host.Step();
        return manual;
    }

    /// <summary>
    /// Reads the private scrollPosition field by its name, so renaming that field breaks every
    /// scroll assertion here.
    /// </summary>
    static float Scroll(ManualLogic manual) { return Stage.Field<Vector2>(manual, "scrollPosition").y; }

    [Fact]
    public void ManualOnTheMapShowsAllOfItAndDragsInsideItScrollWithInertia()
    {
        GameObject lang = Stage.Start("Map");
        ManualLogic manual = lang.GetComponent<ManualLogic>();
        GameObject button = lang.transform.Find("ManualButton").gameObject;
        // With inertiaVelocity and both moving velocities at 1, a drag of n pixels scrolls n
        // units, which keeps the numbers below exact.
        manual.inertiaTime = 0.5f; manual.inertiaVelocity = manual.touchMovingVelocity = manual.movingVelocity = 1;
        manual.ManualVisibility(true);
        OpenManual(lang);
        Assert.True(manual.Visible && manual.blocker.activeSelf && button.activeSelf);
        // Ten labels: the header and the opening, plus a title and a body for each of the four
        // islands.
        Assert.Equal(10, Host.Labels.Count);
        Assert.All(Titles.Concat(Bodies), t => Assert.Contains(Host.Labels, l => l.Contains(t)));

        // This drag begins high on the screen, at y 1060, and the test expects it to leave the
        // scroll at 0; only drags that start inside the manual scroll it.
        Feed(TouchPhase.Began, 960, 1060);
        Feed(TouchPhase.Moved, 960, 1000, -60);
        Assert.Equal(0, Scroll(manual));
        Feed(TouchPhase.Began, 960, 540);
        // Three frames of +30 each give the 90 asserted next.
        Feed(TouchPhase.Moved, 960, 600, 30, 0.05f);
        Assert.Equal(90, Scroll(manual), 3);
        Feed(TouchPhase.Ended, 960, 630);
        // After the touch ends, inertia carries the scroll from 90 to somewhere in 520–530 within
        // a second. The second Run checks that it has stopped by then, within the 0.5 s
        // inertiaTime.
        Host.Run(1);
        float after = Scroll(manual);
        Assert.InRange(after, 520, 530);
        Host.Run(1);
        Assert.Equal(after, Scroll(manual));
        // The mouse also drags the manual: moving from y 500 to y 540 adds exactly 40.
        Host.MouseDown(new Vector2(960, 500)); Host.Step();
        Host.MouseMove(new Vector2(960, 540)); Host.Step();
        Assert.Equal(after + 40, Scroll(manual), 3);

        // ManualVisibility(false) must close the manual and hide its blocker and its button
        // together, leaving no labels.
        manual.ManualVisibility(false);
        Host.Step();
        Assert.False(manual.Visible || manual.blocker.activeSelf || button.activeSelf);
        Assert.Empty(Host.Labels);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ManualShowsTheOpeningAndTheSectionOfEachIslandAndAllOnIsland4()
    {
        OpenManual(Stage.Start("Map"));
        for (int island = 0; island < 5; island++)
        {
            GameSettings.selectedIsland = island;
            Host.Step();
            List<string> shown = Host.Labels;
            // Island 4 shows the whole manual, that is 2 + 4 × 2 = 10 labels. Any other island
            // shows the header, the opening and its own section.
            if (island == 4) { Assert.Equal(10, shown.Count); continue; }
            Assert.Equal(4, shown.Count);
            Assert.Contains("Island Manual", shown[0]);
            Assert.Contains("This manual helps", shown[1]);
            Assert.Contains(Titles[island], shown[2]);
            Assert.Contains(Bodies[island], shown[3]);
        }
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ManualWithoutAFileForTheLanguageSaysSoAndReadsItOnceItIsThere()
    {
        GameObject lang = Stage.Start("Map");
        OpenManual(lang);
        string file = Application.streamingAssetsPath + "/Manual/manual_Portuguese.xml";
        // The Portuguese manual is moved aside so that switching to language 1 finds no file. The
        // finally block puts it back even when an assertion fails, so later tests still find it.
        File.Move(file, file + ".away");
        try
        {
            lang.GetComponent<UILanguage>().ChangeLanguage(1);
            Host.Step();
            // With no file, the manual shows a single localized "not found" label in place of its
            // sections.
            Assert.Equal("<size=26><b>Não foi possível encontrar o manual.</b></size>", Assert.Single(Host.Labels));
        }
        finally { File.Move(file + ".away", file); }
        // Switching to the same language again rereads the restored file, so the missing-file
        // result is not kept.
        lang.GetComponent<UILanguage>().ChangeLanguage(1);
        Host.Step();
        Assert.Equal(10, Host.Labels.Count);
        Assert.Contains(Host.Labels, l => l.Contains("Ilha"));
    }

    // MobileInput with a button on the UI layer, which its mask ignores; the events go to the log.
    static List<string> InputScene()
    {
        Stage.Reset("Platformer");
        Image button = Stage.Child("Button", new GameObject("Canvas", typeof(Canvas), typeof(GraphicRaycaster))).AddComponent<Image>();
        // Layer 5 is the UI layer, and ignoreMask 1 << 5 selects exactly that layer, so touches
        // that land on this button are ignored.
        button.gameObject.layer = 5;
        button.rectTransform.anchoredPosition = new Vector2(100, 100);
        GameObject go = Off("Input");
        MobileInput input = go.AddComponent<MobileInput>();
        // These limits decide each gesture: a touch held for 0.5 s or more is a hold, and a move
        // of at least 100 pixels within 0.3 s is a swipe. The theory below probes both sides of
        // each limit.
        input.holdMinTime = 0.5f; input.swipeMaxTime = 0.3f; input.swipeMinDistance = 100; input.ignoreMask = 1 << 5;
        List<string> log = new List<string>();
        input.touchStartFunctions.AddListener(p => log.Add("start"));
        input.touchContinuesFunctions.AddListener((a, b) => log.Add("on"));
        input.touchEndFunctions.AddListener((a, b) => log.Add("end"));
        input.tapFunctions.AddListener(p => log.Add("tap " + p.x));
        input.holdFunctions.AddListener(p => log.Add("hold"));
        input.holdEndFunctions.AddListener(p => log.Add("holdEnd"));
        input.dragFunctions.AddListener((a, b) => log.Add("drag " + b.y));
        input.dragEndFunctions.AddListener((a, b) => log.Add("dragEnd"));
        input.swipeFunctions.AddListener((p, d) => log.Add("swipe " + d));
        // The listeners are attached while the object is inactive and take effect once it is
        // activated here.
        go.SetActive(true);
        Host.Step();
        return log;
    }

    [Fact]
    public void TouchesAndTheMouseBecomeTheGameEventsExceptOverIgnoredUI()
    {
        List<string> log = InputScene();
        Stage.Tap(new Vector2(900, 500));
        Assert.Equal(new[] { "start", "end", "tap 900" }, log);
        log.Clear();
        Feed(TouchPhase.Began, 900, 500);
        Feed(TouchPhase.Stationary, 900, 500, 0, 0.6f);
        Feed(TouchPhase.Ended, 900, 500);
        // The hold fires after holdMinTime, 0.5 s, which is 30 frames at 60 fps. The one-frame
        // window absorbs rounding.
        Assert.InRange(log.IndexOf("hold"), 30, 31);
        Assert.Equal("holdEnd", log.Last());
        log.Clear();
        // A tap over the ignored button, followed by an end elsewhere, must produce no events at
        // all.
        Stage.Tap(new Vector2(100, 100));
        Feed(TouchPhase.Ended, 900, 500);
        Assert.Empty(log);
        // A quick mouse move of 200 pixels to the left becomes a swipe in direction 3, the same as
        // the (-200, 0) theory case, so the mouse and touches share one path.
        Host.MouseDown(new Vector2(900, 500)); Host.Step();
        Host.MouseUp(new Vector2(700, 500)); Host.Step();
        Assert.Equal(new[] { "start", "on", "drag 500", "end", "swipe 3" }, log);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(0, 200, 0.1, "swipe 0")]
    [InlineData(200, 0, 0.1, "swipe 1")]
    [InlineData(0, -200, 0.1, "swipe 2")]
    [InlineData(-200, 0, 0.1, "swipe 3")]
    [InlineData(150, 150, 0.1, "end")]
    [InlineData(0, 200, 0.35, "dragEnd")]
    [InlineData(60, 0, 0.45, "tap 900")]
    [InlineData(60, 0, 0.55, "holdEnd")]
    public void SwipeDragTapAndHoldFollowTimeAndDistance(float dx, float dy, float seconds, string last)
    {
        List<string> log = InputScene();
        Feed(TouchPhase.Began, 900, 500);
        // Began takes one frame and Ended another, so running seconds minus one frame in between
        // makes the touch last about the given seconds.
        Host.Run(seconds - Host.frameTime);
        Feed(TouchPhase.Ended, 900 + dx, 500 + dy);
        Assert.Equal(last, log.Last());
    }

    [Fact]
    public void CamerasFollowUpOnlyOrByRatioOrTurnTowardTheTarget()
    {
        Stage.Reset("Platformer");
        GameObject target = new GameObject("Player");
        // This camera starts at y -2. When the target rises 3, the camera follows up to y 1; when
        // the target later drops to -6, it stays at y 1 because it follows only upward.
        CameraFollow up = Off("Camera", -2, -10).AddComponent<CameraFollow>();
        up.followTarget = up.followTargetVertically = up.followTargetVerticallyOnlyUp = true;
        CameraFollow half = Off("Camera", 0, -10).AddComponent<CameraFollow>();
        half.followTarget = half.followTargetHorizontally = true;
        CameraFollow turn = Off("Camera", 0, -10).AddComponent<CameraFollow>();
        turn.rotateTarget = true;
        foreach (CameraFollow c in new[] { up, half, turn })
        {
            // Ratio 0.5 makes the half camera move half the target's move: x 4 becomes 2.
            c.cameraTarget = target; c.cameraToTargetMovementRatio = c == half ? 0.5f : 1;
            c.gameObject.SetActive(true);
        }
        Host.Step();
        target.transform.position = new Vector3(4, 3, 5);
        Host.Step();
        Assert.Equal(new Vector3(0, 1, -10), up.transform.position);
        Assert.Equal(new Vector3(2, 0, -10), half.transform.position);
        Assert.Equal(new Vector3(0, 0, -5), turn.transform.position);
        // The turning camera ends at (0, 0, -5) and looks at the target at (4, 3, 5), which is
        // direction (4, 3, 10).
        Assert.True(Vector3.Distance(turn.transform.rotation * Vector3.forward, new Vector3(4, 3, 10).normalized) < 1e-3f);
        target.transform.position = new Vector3(4, -6, 5);
        Host.Step();
        Assert.Equal(new Vector3(0, 1, -10), up.transform.position);
    }

    [Fact]
    public void TexturesScrollObjectsTurnAndTheElevatorStopsAtItsGoalWithItsSounds()
    {
        Stage.Reset("Platformer");
        GameObject player = new GameObject("Player");
        player.transform.position = new Vector3(3, 0, 0);
        GameObject front = Off("Foreground"), back = Off("Background"), wheel = Off("Wheel"), lift = Off("Elevator");
        Renderer frontRenderer = front.AddComponent<Renderer>(), backRenderer = back.AddComponent<Renderer>();
        ForegroundParallax parallax = front.AddComponent<ForegroundParallax>();
        parallax.target = player; parallax.followSpeed = 40;
        BackgroundScroller scroller = back.AddComponent<BackgroundScroller>();
        scroller.speed = 0.3f;
        RotateObject rotate = wheel.AddComponent<RotateObject>();
        rotate.rotateAtStart = true; rotate.speed = new Vector3(0, 0, 90);
        MoveObject move = lift.AddComponent<MoveObject>();
        move.moveAtStart = move.setLimit = true; move.speed = new Vector3(0, 1, 0); move.limit = 0.05f; move.goal = new Vector3(0, 2, 0);
        AudioSource audio = move.audioSource = lift.AddComponent<AudioSource>();
        // This elevator moves at speed 1 and must settle within 0.05 below y 2, playing the moving
        // clip on a loop and then the stop clip once.
        move.elevatorMoving = new AudioClip(); move.elevatorStop = new AudioClip();
        // A fast elevator steps 7/60 a frame, past its goal's small band.
        GameObject fastLift = Off("Fast Elevator");
        MoveObject fast = fastLift.AddComponent<MoveObject>();
        fast.moveAtStart = fast.setLimit = true; fast.speed = new Vector3(0, 7, 0); fast.limit = 0.01f; fast.goal = move.goal;
        AudioSource fastAudio = fast.audioSource = fastLift.AddComponent<AudioSource>();
        fast.elevatorStop = move.elevatorStop;
        foreach (GameObject go in new[] { front, back, wheel, lift, fastLift }) go.SetActive(true);
        Host.Step();
        Assert.True(audio.isPlaying && audio.loop && audio.clip == move.elevatorMoving);
        player.transform.position = new Vector3(23, 0, 0);
        for (int i = 0; i < 3; i++) Host.Step();
        Assert.Equal(0.5f, frontRenderer.material.mainTextureOffset.x, 4);
        Assert.Equal(0.2f, backRenderer.material.mainTextureOffset.x, 4);
        scroller.StopMoving();
        // Rotation frames counted from activation: 1 + 3 + 57 = 61 at 90°/s, giving 90 × 61/60 =
        // 91.5°.
        Host.Run(57f / 60);
        Assert.Equal(91.5f, wheel.transform.eulerAngles.z, 2);
        rotate.StopRotation();
        Host.Run(2);
        // After StopRotation, two more seconds leave the angle unchanged.
        Assert.Equal(91.5f, wheel.transform.eulerAngles.z, 2);
        Assert.InRange(lift.transform.localPosition.y, 1.95f, 2);
        Assert.False(audio.isPlaying || audio.loop);
        Assert.Equal(move.elevatorStop, Assert.Single(audio.playedOnce));
        // The fast elevator moves about 0.117 per frame, wider than its 0.02 band, yet it must end
        // exactly on its goal and play its stop clip once.
        Assert.Equal(move.goal, fastLift.transform.localPosition);
        Assert.Equal(move.elevatorStop, Assert.Single(fastAudio.playedOnce));
        // While stopped, the background offset stays at 0.2; ContinueMoving alone, with no frame
        // stepped, moves it to 0.5.
        Assert.Equal(0.2f, backRenderer.material.mainTextureOffset.x, 4);
        scroller.ContinueMoving();
        Assert.Equal(0.5f, backRenderer.material.mainTextureOffset.x, 4);
    }

    [Fact]
    public void PirateWalksOffAndHidesWavesStartOneByOneAndAChildShowsAfterItsTime()
    {
        Stage.Reset("TradeMarkIsland");
        GameObject pirate = Off("Pirate"), sea = Off("Sea"), sign = Off("Sign"), waves = new GameObject("Waves");
        pirate.AddComponent<Animator>();
        pirate.AddComponent<Rigidbody2D>();
        pirate.AddComponent<MovePirate>().speed = -1.5f;
        for (int i = 0; i < 3; i++) Stage.Child("Wave", waves).SetActive(false);
        sea.AddComponent<WaveController>();
        GameObject board = Stage.Child("Board", sign);
        board.SetActive(false);
        sign.AddComponent<ChildActivator>().timeToActivate = 1;
        pirate.SetActive(true); sea.SetActive(true); sign.SetActive(true);
        Host.Step();
        // A speed of -1.5 gives a body velocity of -15, flips the sprite to scale x -1, and feeds
        // the animator the speed's size, 1.5.
        Assert.Equal(-15, pirate.GetComponent<Rigidbody2D>().velocity.x);
        Assert.Equal(-1, pirate.transform.localScale.x);
        Assert.Equal(1.5f, pirate.GetComponent<Animator>().GetFloat("Speed"));
        // Skip(1) drops the Waves parent. Only the first wave is active at the start, and all of
        // them are active by 0.9 s.
        Assert.Equal(new[] { true, false, false }, waves.GetComponentsInChildren<Transform>(true).Skip(1).Select(t => t.gameObject.activeSelf));
        Host.Run(0.9f);
        Assert.True(pirate.activeSelf && !board.activeSelf);
        Assert.All(waves.GetComponentsInChildren<Transform>(true), t => Assert.True(t.gameObject.activeSelf));
        Host.Run(1.2f);
        // Between 0.9 s and 2.1 s the pirate hides, and the board appears once its 1 s
        // timeToActivate has passed.
        Assert.True(!pirate.activeSelf && board.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AmbientSoundsPlayARandomClipEvery10Or25SecondsAndStepsARandomStep()
    {
        Stage.Reset("InteractionsDesign");
        List<AudioClip> clips = new List<AudioClip> { new AudioClip(), new AudioClip(), new AudioClip() };
        GameObject room = Off("Ambience");
        DesignSounds design = room.AddComponent<DesignSounds>();
        FactorySounds factory = room.AddComponent<FactorySounds>();
        TheaterSounds theater = room.AddComponent<TheaterSounds>();
        WalkSound walk = room.AddComponent<WalkSound>();
        design.sounds = factory.sounds = theater.sounds = walk.sounds = clips;
        AudioSource[] sources = { room.AddComponent<AudioSource>(), room.AddComponent<AudioSource>(), room.AddComponent<AudioSource>() };
        design.audioSource = sources[0]; factory.audioSource = sources[1]; theater.audioSource = sources[2];
        room.SetActive(true);
        Host.Step();
        Assert.All(sources, a => Assert.True(a.isPlaying && clips.Contains(a.clip)));
        Host.Run(5);
        // All three sources are stopped at 5 s. By 10.1 s the design and factory sounds have
        // played again, but the theater has not; it plays again by 25.1 s, which makes it the
        // 25-second one.
        foreach (AudioSource a in sources) a.Stop();
        Host.Run(5.1f);
        Assert.Equal(new[] { true, true, false }, sources.Select(a => a.isPlaying));
        Host.Run(15);
        Assert.True(sources[2].isPlaying);
        walk.PlayWalkSound();
        // WalkSound plays through its own private source field, once, using a clip from the shared
        // list.
        Assert.Contains(Assert.Single(Stage.Field<AudioSource>(walk, "source").playedOnce), clips);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void FpsReadoutAndScoreCountUp()
    {
        GameObject lang = Stage.Start("DesignMinigame");
        new GameObject("FPS").AddComponent<FPSDisplay>();
        Text score = Stage.Text("ScoreText", Stage.Canvas);
        // The score counts up to 6000.5 over 2 s. Each frame adds about 6000.5 / 120 ≈ 50, padded
        // to five digits: 00050 at once and 00100 after one frame. The final value is shown
        // exactly, as 6000.5.
        lang.GetComponent<GeneralFunctions>().StartCoroutine(GameSettings.GetGeneralFunctionsScript().IncreaseScore(score, 6000.5f, 2, "score"));
        Assert.Equal("Score: 00050", score.text);
        Host.Step();
        Assert.Equal("Score: 00100", score.text);
        Host.Run(2);
        Assert.Equal("Score: 6000.5", score.text);
        // One label only: a 1/60 s frame reads as 16.7 ms and 60 fps.
        Assert.Equal("16.7 ms (60 fps)", Assert.Single(Host.Labels));
        Assert.Empty(Host.Exceptions);
    }
}
