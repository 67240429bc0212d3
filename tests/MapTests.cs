// The map, island progress, the vault, the tutorial and social: the host builds the first scene,
// then, as the game loads them, the objects that MapLogic, ZeppelinController, Cutscene and Vault use.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Filled by Build when the Map or Vault scene loads, and read by the tests afterwards.
    /// </summary>
    MapLogic map;
    RectTransform ship;
    GameObject panel, key;
    Text[] texts;
    Vault vault;

    static string Scene { get { return SceneManager.GetActiveScene().name; } }
    static GameObject Focus { get { return GameSettings.tutorialScript.focusImage.gameObject; } }
    /// <summary>
    /// An offset from the centre of the host's default 1920 by 1080 screen; for example,
    /// Screen(500, 0) is (1460, 540), the spot a ship under the centred canvas reaches as
    /// anchoredPosition (500, 0).
    /// </summary>
    static Vector2 Screen(float x, float y) { return new Vector2(960 + x, 540 + y); }
    string[] Panel { get { return texts.Select(t => t.text).ToArray(); } }
    /// <summary>
    /// A requested scene is swapped in only when the frame ends, so the first step switches scenes
    /// and the second runs a frame in the new one.
    /// </summary>
    static void Go(string scene) { SceneManager.LoadScene(scene); Host.Step(); Host.Step(); }
    /// <summary>
    /// A fed key lasts for one frame only, and the second step lets a scene load that Escape
    /// requests take effect.
    /// </summary>
    static void Back() { Host.PressKey(KeyCode.Escape); Host.Step(); Host.Step(); }

    // The game launched with these saved islands (island, stage, score, complete), then the map loads.
    void Launch(bool tutorialSeen, params (int island, int stage, float score, bool complete)[] islands)
    {
        // Preferences are written after the reset and before InitializeVariables, which reads them
        // into the island state.
        Stage.Reset("MainMenu");
        PlayerPrefs.SetInt("SelectedLanguage", 0);
        PlayerPrefsX.SetBool("mapTutorial", tutorialSeen);
        foreach ((int island, int stage, float saved, bool complete) in islands)
        {
            // Keys are the island name plus a suffix; for example, island 0 gives
            // "DesignIslandStage", as later asserts read it.
            PlayerPrefs.SetInt(GameSettings.GetIslandName(island) + "Stage", stage);
            PlayerPrefs.SetFloat(GameSettings.GetIslandName(island) + "Score", saved);
            PlayerPrefsX.SetBool(GameSettings.GetIslandName(island) + "Complete", complete);
        }
        FirstScene.Build();
        GameSettings.InitializeVariables();
        Stage.OnLoad(Build);
        Go("Map");
    }

    void Build(string scene)
    {
        GameObject canvas = Stage.Canvas;
        if (scene == "Map")
        {
            canvas.transform.position = new Vector3(960, 540, 0); // a screen canvas sits at the screen's centre
            // The Animator sits on the image's parent, where the first test reads "isMoving".
            ship = Stage.Child("ZeppelinImage", Stage.Child("Zeppelin", canvas)).AddComponent<Image>().rectTransform;
            ship.parent.gameObject.AddComponent<Animator>();
            panel = Stage.Child("IslandPanel", canvas);
            texts = new[] { "Title", "Start", "Status", "Score" }.Select(n => Stage.Text(n, panel)).ToArray();
            key = Stage.Child("Key", panel);
            // Key and panel start hidden, so the asserts can see ShowIslandMenu turn them on.
            key.SetActive(false);
            panel.SetActive(false);
            GameObject logic = new GameObject("Map Logic");
            // The object stays inactive while its references are set, so the scripts find them
            // filled when activation starts them.
            logic.SetActive(false);
            ZeppelinController zeppelin = logic.AddComponent<ZeppelinController>();
            zeppelin.target = ship; zeppelin.timeToTarget = 0.2f; zeppelin.positionThreshold = 1;
            map = logic.AddComponent<MapLogic>();
            map.menuPanel = panel; map.key = key;
            map.titleText = texts[0]; map.startIslandButtonText = texts[1]; map.statusText = texts[2]; map.scoreText = texts[3];
            logic.SetActive(true);
            MobileInput input = new GameObject("Mobile Input").AddComponent<MobileInput>();
            input.holdMinTime = 0.3f; input.swipeMinDistance = 50;
            input.tapFunctions.AddListener(zeppelin.MoveToTouch);
        }
        else if (scene == "Vault")
        {
            // From the second pass on, Find returns the Keys object made on the first, so all four
            // keys share one parent and Key(i) can read child i.
            for (int i = 0; i < 4; i++) Stage.Child("Key" + i, GameObject.Find("Keys") ?? new GameObject("Keys")).SetActive(false);
            vault = new GameObject("Vault").AddComponent<Vault>();
            vault.unlock = vault.gameObject.AddComponent<AudioSource>();
            vault.vault_opening = canvas.AddComponent<AudioSource>();
            vault.closedVault = new GameObject("ClosedVault");
            vault.openVault = new GameObject("OpenVault");
            vault.continueButton = Stage.Child("ContinueButton", canvas);
            vault.continueButtonText = Stage.Text("Label", vault.continueButton);
            // With these starting states, Doors reads true, false, false, false, false before any
            // unlock.
            vault.openVault.SetActive(false);
            vault.continueButton.SetActive(false);
        }
        else if (scene.Contains("Story-"))
            new GameObject("Cutscene").AddComponent<Cutscene>().loadIslandScene = true;
    }

    [Fact]
    public void TheFirstMapShowsTheTutorialThenTheZeppelinFliesToATapAndAnIslandStarts()
    {
        // Tutorial not yet seen, island 0 complete with 52000, and island 1 saved at stage 3 with
        // 30000.
        Launch(false, (0, 0, 52000, true), (1, 3, 30000, false));
        Assert.Equal("Tap an island to fly your zeppelin there.", GameSettings.tutorialScript.tutorialText.text);
        Assert.True(Focus.activeSelf && GameSettings.GetBackgroundMusic().isPlaying);
        // While the tutorial focus is up, this tap leaves the zeppelin in place, and the focus is
        // gone 2 seconds later.
        Stage.Tap(Screen(500, 0));
        Host.Run(1.2f);
        Assert.Equal(Vector2.zero, ship.anchoredPosition);
        Host.Run(0.8f);
        Assert.False(Focus.activeSelf);

        Stage.Tap(Screen(500, 0));
        Animator animator = ship.parent.GetComponent<Animator>();
        // Flying right mirrors the image to x scale -1, and a later tap to the left at x -100
        // turns it back to 1.
        Assert.True(animator.GetBool("isMoving") && ship.localScale.x == -1);
        Host.Run(0.5f);
        Assert.InRange(ship.anchoredPosition.x, 200, 300);
        Host.Run(0.6f);
        Assert.Equal(new Vector2(500, 0), ship.anchoredPosition);
        Assert.False(animator.GetBool("isMoving"));
        Stage.Tap(Screen(-100, 300));
        Assert.Equal(1, ship.localScale.x);

        map.ShowIslandMenu(0);
        // A complete island offers Start and shows its key, and its score is shown against that
        // island's maximum.
        Assert.Equal(new[] { "Design Island", "Start", "Complete", "Score: 52000/60000" }, Panel);
        Assert.True(key.activeSelf);
        map.HideMenuPanel();
        Assert.False(panel.activeSelf || key.activeSelf);
        map.ShowIslandMenu(1);
        Assert.Equal(new[] { "Inventions Island", "Continue", "Not complete", "Score: 30000/65000" }, Panel);
        Assert.False(key.activeSelf);
        // Saved stage 3 of island 1 is InventionsStory-2, counting from 0 in the order in the
        // fourth test: InventionsIsland, InventionsStory-1, Inventions, InventionsStory-2.
        map.StartIsland();
        Host.Step();
        Assert.Equal("InventionsStory-2", Scene);
        Assert.False(GameSettings.GetBackgroundMusic().isPlaying);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ThePanelIgnoresASecondIslandAndTheManualAndBackClosesThemInTurn()
    {
        Launch(true, (2, 4, 12000, false), (4, 0, 58000, true));
        ManualLogic manual = GameSettings.manualScript;
        Assert.False(Focus.activeSelf);
        map.ShowIslandMenu(2);
        // With the panel already open for island 2, the second call, the tutorial reset and the
        // tap all leave the panel, focus and ship as they were.
        map.ShowIslandMenu(0);
        map.ResetTutorial();
        Stage.Tap(Screen(300, 0));
        Host.Run(1);
        Assert.Equal(new[] { "Copyright Island", "Continue" }, Panel.Take(2));
        Assert.True(GameSettings.selectedIsland == 2 && !Focus.activeSelf && ship.anchoredPosition == Vector2.zero);
        // Escape closes the panel, so the menu for island 4 can open again.
        Back();
        map.ShowIslandMenu(4);
        Assert.Equal(new[] { "Skull Island", "Start", "Complete", "Score: 58000/58500" }, Panel);
        Assert.False(key.activeSelf);
        map.TouchedOutsideUI();
        Assert.False(panel.activeSelf);

        // With the manual open, the island menu and the tap are ignored in the same way, and the
        // Escapes that follow close the manual, then the tutorial focus, then leave for MainMenu.
        manual.ChangeManualVisibility();
        Host.Step();
        map.ShowIslandMenu(0);
        Stage.Tap(Screen(300, 0));
        Host.Run(1);
        Assert.True(!panel.activeSelf && ship.anchoredPosition == Vector2.zero);
        Back();
        Assert.False(manual.Visible);
        map.ResetTutorial();
        Assert.True(Focus.activeSelf);
        Back();
        Assert.Equal("MainMenu", Scene);
        Assert.False(Focus.activeSelf || manual.transform.Find("ManualButton").gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ACutsceneLeadsOnAndTheStepPastTheLastSceneCompletesTheIslandOnTheMap()
    {
        // Stage 4 of island 0 is DesignStory-2, so the cutscene plays and DesignCombat loads
        // somewhere between 1.9 and 2.1 seconds.
        Launch(true, (0, 4, 41000, false));
        map.ShowIslandMenu(0);
        map.StartIsland();
        Host.Run(1.9f);
        Assert.Equal("DesignStory-2", Scene);
        Host.Run(0.2f);
        Assert.Equal("DesignCombat", Scene);
        // The combat won: its continue adds its score and loads the island's next scene.
        Assert.Equal(50000, GameSettings.UpdateIslandScore(9000, 0));
        // DesignCombat is the last stage, so the next scene is Map and the saved stage goes back
        // to 0.
        Go(GameSettings.GetNextScene(0));
        Assert.Equal(0, PlayerPrefs.GetInt("DesignIslandStage"));
        // Both reports fail because no social platform signs in here, and the island still becomes
        // complete.
        Assert.Contains("Achievement DESIGN_ISLAND_ACHIEVEMENT_ID failed to reveal/unlock.", Host.Log);
        Assert.Contains("Score DESIGN_ISLAND_LEADERBOARD_ID failed to report.", Host.Log);
        map.ShowIslandMenu(0);
        Assert.Equal(new[] { "Design Island", "Start", "Complete", "Score: 50000/60000" }, Panel);
        Assert.True(key.activeSelf && PlayerPrefsX.GetBool("DesignIslandComplete"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EachIslandRunsItsScenesInOrderAndASavedScoreReturnsOnlyPastItsFirstScoredScene()
    {
        // Each order lists the scenes from stage 0 upward; a star marks the first scene that
        // counts toward the score.
        string[] orders = { // the first scored scene starred
            "DesignIsland *DesignPlatformer DesignStory-1 Design DesignStory-2 DesignCombat",
            "InventionsIsland InventionsStory-1 *Inventions InventionsStory-2 InventionsRunner InventionsCombat",
            "CopyrightIsland CopyrightStory-1 *Copyright CopyrightStory-2 CopyrightRunner CopyrightTurnCombat",
            "TradeMarkIsland TradeMarkStory-1 *TradeMark TradeMarkStory-2 TradeMarkIsland TradeMarkPlatformer TradeMarkCombat",
            "SkullIsland Vault FinalStory-1 *SkullIslandPlatformer FinalStory-2 SkullIslandTurnCombat" };
        for (int island = 0; island < 5; island++)
        {
            string[] order = orders[island].Split(' ');
            // For example, Design gives index 1 (DesignPlatformer), so a saved stage of 1 gives
            // score 0 and a saved stage of 2 keeps 1500.
            int scored = System.Array.FindIndex(order, s => s[0] == '*');
            foreach (int stage in new[] { scored, scored + 1 })
            {
                Stage.Reset("Map");
                PlayerPrefs.SetInt(GameSettings.GetIslandName(island) + "Stage", stage);
                PlayerPrefs.SetFloat(GameSettings.GetIslandName(island) + "Score", 1500);
                GameSettings.InitializeVariables();
                Assert.Equal(stage > scored ? 1500 : 0, GameSettings.islandScore[island]);
            }
            // Stage 0 is set in memory only, so the walk starts at the island's first scene.
            GameSettings.islandStage[island] = 0;
            List<string> scenes = new List<string> { GameSettings.GetCurrentScene(island) };
            while (scenes.Count < 10 && scenes.Last() != "Map") scenes.Add(GameSettings.GetNextScene(island));
            Assert.Equal(order.Select(s => s.TrimStart('*')).Append("Map"), scenes);
        }
    }

    [Fact]
    public void ACutsceneSavesTheStageThatThePreviousSceneReachedAndANamedOneLoadsItsScene()
    {
        Stage.Start("PIQuestion");
        Stage.OnLoad(Build);
        GameSettings.selectedIsland = 3;
        GameSettings.islandStage[3] = 2;
        // Island 3 at stage 2 moves to stage 3, TradeMarkStory-2, a cutscene, and the saved stage
        // becomes 3.
        Go(GameSettings.GetNextScene(3));
        Assert.Equal(3, PlayerPrefs.GetInt("TradeMarkIslandStage"));
        Host.Run(2.1f);
        Assert.Equal("TradeMarkIsland", Scene);
        // After the cutscene the current stage is 4, the second TradeMarkIsland, while the saved
        // stage stays 3.
        Assert.Equal(4, GameSettings.GetCurrentStage(3));

        // With no island selected, a cutscene given a scene name loads that scene and leaves every
        // saved stage alone.
        GameSettings.selectedIsland = -1;
        new GameObject("Cutscene").AddComponent<Cutscene>().nextSceneName = "Credits";
        Host.Run(2.1f);
        Assert.Equal("Credits", Scene);
        Assert.Equal(3, PlayerPrefs.GetInt("TradeMarkIslandStage"));
        Assert.Empty(Host.Exceptions);
    }

    // The vault, reached from the map with islands 0 to 2 complete, and 3 as given.
    void OpenVault(bool tradeMarkComplete)
    {
        // Island 4 saved at stage 1 starts at Vault, the second scene in its order.
        Launch(true, (0, 0, 0, true), (1, 0, 0, true), (2, 0, 0, true), (3, 0, 0, tradeMarkComplete), (4, 1, 0, false));
        map.ShowIslandMenu(4);
        map.StartIsland();
        Host.Step();
        Host.Step();
        Assert.Equal(1, PlayerPrefs.GetInt("SkullIslandStage"));
    }

    static bool Key(int i) { return GameObject.Find("Keys").transform.GetChild(i).gameObject.activeSelf; }
    /// <summary>
    /// Order: closed vault, open vault, continue button, opening sound, unlock sound.
    /// </summary>
    bool[] Doors { get { return new bool[] { vault.closedVault.activeSelf, vault.openVault.activeSelf, vault.continueButton.activeSelf, vault.vault_opening.isPlaying, vault.unlock.isPlaying }; } }

    [Fact]
    public void TheVaultOpensOnlyWithTheFourIslandsCompleteAndThenTheFinalIslandGoesOn()
    {
        OpenVault(false);
        // Island 3 is not complete, so its key stays dark and nothing plays.
        vault.Unlock(3);
        Assert.Equal(new[] { true, false, false, false, false }, Doors);
        for (int i = 0; i < 3; i++) vault.Unlock(i);
        vault.unlock.Stop();
        // A key already shown does not play the unlock sound again.
        vault.Unlock(0);
        Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(0, 4).Select(Key));
        Assert.Equal(new[] { true, false, false, false, false }, Doors);
        Back();
        Assert.Equal("Map", Scene);

        OpenVault(true);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(new[] { true, false, false, false, false }, Doors);
            vault.Unlock(i);
            Assert.True(Key(i) && vault.unlock.isPlaying);
            vault.unlock.Stop();
        }
        // After the fourth key, the vault opens, the continue button shows and the opening sound
        // plays.
        Assert.Equal(new[] { false, true, true, true, false }, Doors);
        Assert.Equal("Continue", vault.continueButtonText.text);
        vault.Continue();
        Host.Step();
        // Continue loads FinalStory-1, stage 2 of island 4.
        Assert.Equal("FinalStory-1", Scene);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheTutorialFocusesShowsItsTextForItsTimeAndEndsOnce()
    {
        GameObject lang = Stage.Start("Map");
        Tutorial t = lang.GetComponent<Tutorial>();
        List<Vector2> started = new List<Vector2>();
        int ended = 0;
        t.tutorialStartFunctions.AddListener(started.Add);
        t.tutorialEndFunctions.AddListener(() => ended++);
        t.SetText("Platformer", "leftSide");
        // Arguments: anchor, focus position, text position, focus size, and a time of 1.
        t.FocusPosition(new Vector2(0, 1), new Vector2(100, -200), new Vector2(0, 300), new Vector2(275, 550), 1);
        Assert.Equal("Tap this side to change direction.", t.tutorialText.text);
        Assert.Equal(new[] { new Vector2(0, 1), new Vector2(100, -200), new Vector2(0.5f, 1), new Vector2(0, 300) },
            new Vector2[] { t.focusImage.anchorMax, t.focusImage.anchoredPosition, t.focusImage.localScale, t.tutorialText.rectTransform.localPosition });
        // The start listeners receive the focus position.
        Assert.Equal(new[] { new Vector2(100, -200) }, started);
        // Text is still up after 0.9 seconds, and by 2.9 seconds focus and text are gone and the
        // end event has fired once.
        Host.Run(0.9f);
        Assert.True(t.tutorialText.gameObject.activeSelf && ended == 0);
        Host.Run(2);
        Assert.True(!t.focusImage.gameObject.activeSelf && !t.tutorialText.gameObject.activeSelf && ended == 1);

        t.FocusPosition(Vector2.zero, Vector2.zero, Vector2.zero, new Vector3(550, 550, 0));
        // Stopping ends a tutorial started without a time and fires the end event a second time.
        t.StopTutorial();
        Host.Step();
        Assert.True(!t.focusImage.gameObject.activeSelf && ended == 2);

        // A second Tutorial is gone after the scene load (Unity's == null is true for destroyed
        // objects), while the first survives it.
        Tutorial second = new GameObject("Tutorial").AddComponent<Tutorial>();
        Go("MainMenu");
        Assert.True(second == null && t != null);
        // With nothing running, stopping fires no further end event, so both counts stay at 2.
        t.StopTutorial();
        Host.Step();
        Assert.Equal(new[] { 2, 2 }, new[] { ended, started.Count });
    }

    [Fact]
    public void SignInFailsAndSaysSoAndTheSocialOptionsAnswer()
    {
        Stage.Reset("SplashScreen");
        FirstScene.Build();
        // The splash scene's first frame installs the Play Games platform, and its sign-in fails
        // and logs.
        Host.Step();
        Assert.IsType<GooglePlayGames.PlayGamesPlatform>(Social.Active);
        Assert.Equal(new[] { "[Play Games Plugin] sign-in is not available here.", "Sign in failed." }, Host.Log.Skip(Host.Log.Count - 2));
        Dropdown menu = Stage.Child("SocialDropdown", Stage.Canvas).AddComponent<Dropdown>();
        SocialPlatformLogic social = new GameObject("Social").AddComponent<SocialPlatformLogic>();
        menu.onValueChanged.AddListener(social.SocialPlatformAction);
        Host.Log.Clear();
        // Dropdown invokes its listener only when the value changes, so 1 and then 2 each try one
        // sign-in, and both fail.
        menu.value = 1;
        menu.value = 2;
        // Lines starting with "[" come from the plugin and are filtered out.
        Assert.Equal(new[] { "Sign in failed.", "Something went wrong, authentication failed",
            "Sign in failed.", "Something went wrong, authentication failed." }, Host.Log.Where(l => !l.StartsWith("[")));
        social.OpenFacebookLink();
        social.OpenTwitterLink();
        Assert.Equal(new[] { "https://pt-pt.facebook.com/ExampleIslandGame/", "https://twitter.com/exampleislandgame" }, Host.OpenedUrls);
    }

    // A platform whose sign-in answers later, as a real one does.
    class LaterSignIn : UnityEngine.SocialPlatforms.ISocialPlatform, UnityEngine.SocialPlatforms.ILocalUser
    {
        public System.Action<bool> answer;
        public int boards, achievements;
        public UnityEngine.SocialPlatforms.ILocalUser localUser { get { return this; } }
        /// <summary>
        /// Callbacks are combined into one delegate, so a single answer reaches every sign-in still
        /// waiting.
        /// </summary>
        public void Authenticate(System.Action<bool> callback) { answer += callback; }
        public bool authenticated { get; set; }
        public string userName { get { return "Ana"; } }
        public void ReportProgress(string id, double progress, System.Action<bool> callback) { }
        public void ReportScore(long score, string board, System.Action<bool> callback) { }
        public void ShowAchievementsUI() { achievements++; }
        public void ShowLeaderboardUI() { boards++; }
    }

    [Fact]
    public void TheSocialScreensOpenOnceTheSignInTheyStartedSucceeds()
    {
        Stage.Start("MainMenu");
        Host.Step();
        LaterSignIn platform = new LaterSignIn();
        Social.Active = platform;
        SocialPlatformLogic social = new GameObject("Social").AddComponent<SocialPlatformLogic>();
        // Both screens are asked for before sign-in answers.
        social.SocialPlatformAction(1);
        social.SocialPlatformAction(2);
        platform.authenticated = true;
        platform.answer(true);
        // Once the sign-in succeeds, each requested screen opens exactly once.
        Assert.Equal(new[] { 1, 1 }, new[] { platform.boards, platform.achievements });
    }
}
