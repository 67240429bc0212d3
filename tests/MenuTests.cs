// Language, the main story, the main menu, settings and sound: the host builds
// the first scene and, as the game loads them, the objects that the menu scripts look up.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test resets the stage and builds its scenes as they load. The fields hold the objects built
/// for the latest load of each scene, so a later load of the same scene replaces them.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// music is taken from the first scene's language object and kept across scene loads. waves is
    /// a fresh source built in every scene except the splash.
    /// </summary>
    AudioSource music, waves;
    Dropdown dropdown;
    Toggle toggle;
    GameObject panel, quitPanel;
    SettingsLogic settings;
    MainMenuLogic menu;

    /// <summary>The first scene with its splash, run past the splash time; later scenes are built as they load.</summary>
    void Boot(bool storySeen, int soundOn = -1)
    {
        // The prefs are written after the reset so that they are in place when the splash's first
        // scene is built.
        Stage.Reset("SplashScreen");
        if (storySeen) PlayerPrefsX.SetBool("mainStory", true);
        // The default of -1 leaves the sound pref unset. 0 saves it as off and 1 as on.
        if (soundOn >= 0) PlayerPrefsX.SetBool("isSoundOn", soundOn == 1);
        // The handler is added before the splash runs, so every scene loaded afterwards gets its
        // objects built, including the scenes the menu scripts load themselves.
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
        // The splash scene is already the active one, so it gets no load event and is built by
        // hand.
        Build("SplashScreen");
        // 0.6 s is past the 0.5 s splash time set in Build, so the splash has moved on by the time
        // Boot returns. The tests expect MainStory when the story pref is unset and MainMenu when
        // it is set.
        Host.Run(0.6f);
    }

    void Build(string scene)
    {
        if (scene == "SplashScreen")
        {
            GameObject lang = FirstScene.Build();
            // The ?? keeps the first source found, so rebuilding the splash after the data is
            // deleted does not replace the reference the earlier asserts used.
            music = music ?? lang.GetComponentInChildren<AudioSource>();
            new GameObject("SplashScreen").AddComponent<SplashScreen>().splashTime = 0.5f;
            return;
        }
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        // Waves is a second audio source in each scene, used to check that sound-off mutes more
        // than the music.
        waves = new GameObject("Waves").AddComponent<AudioSource>();
        if (scene == "MainMenu")
        {
            Stage.Text("VersionText", canvas);
            Stage.Text("playButton", canvas);
            quitPanel = Stage.Child("QuitPanel", canvas);
            Stage.Text("quitQuestion", quitPanel);
            // The quit panel starts hidden because the back key is expected to show it.
            quitPanel.SetActive(false);
            menu = new GameObject("MainMenu").AddComponent<MainMenuLogic>();
        }
        else if (scene == "Settings")
        {
            dropdown = Stage.Child("LanguageDropdown", canvas).AddComponent<Dropdown>();
            // This placeholder option is expected to be replaced by the language names.
            dropdown.options.Add(new Dropdown.OptionData("Option A"));
            toggle = Stage.Child("AudioToggle", canvas).AddComponent<Toggle>();
            Stage.Text("soundLabel", toggle.gameObject);
            panel = Stage.Child("ConfirmationPanel", canvas);
            Stage.Text("deleteConfirmation", panel);
            panel.SetActive(false);
            // The toggle's onValueChanged is wired in the scene before SettingsLogic wakes.
            GameObject logic = new GameObject("Settings");
            // With the object inactive, SettingsLogic does not wake when it is added. It wakes
            // only when the object is activated below, after the listener is in place.
            logic.SetActive(false);
            settings = logic.AddComponent<SettingsLogic>();
            toggle.onValueChanged.AddListener(settings.ChangeAudioSetting);
            logic.SetActive(true);
        }
        else if (scene == "Credits")
            new GameObject("Credits").AddComponent<MainMenuScenes>();
    }

    /// <summary>
    /// Two host steps after the load give the new scene's objects time to be built and started
    /// before the test asserts.
    /// </summary>
    static void Go(string scene) { SceneManager.LoadScene(scene); Host.Step(); Host.Step(); }
    static string Scene { get { return SceneManager.GetActiveScene().name; } }
    /// <summary>
    /// Looks up a Text by its path under the active scene's Canvas. It throws if either one is
    /// missing.
    /// </summary>
    static string Text(string path) { return GameObject.Find("Canvas").transform.Find(path).GetComponent<Text>().text; }
    /// <summary>
    /// Escape acts as the back key, followed by the same two steps that a scene change needs.
    /// </summary>
    static void Back() { Host.PressKey(KeyCode.Escape); Host.Step(); Host.Step(); }

    /// <summary>
    /// A blank texture of the given size wrapped as a sprite pivoted at its centre. Only its size
    /// matters to the story image.
    /// </summary>
    static Sprite Picture(int w, int h) { return Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f)); }

    [Fact]
    public void ChoosingPortugueseRetextsTheSceneAndTakesTheQuestionsFromItsDatabase()
    {
        Boot(false);
        Go("Settings");
        Assert.Equal(new[] { "English", "Português" }, dropdown.options.Select(o => o.text));
        Assert.Equal(0, dropdown.value);
        Assert.Equal("Do you really want to delete all your progress?", panel.GetComponentInChildren<Text>(true).text);

        // Setting the value fires the dropdown's change event. That is expected to switch the
        // language, retext the open scene (including the inactive panel, found with
        // includeInactive) and save index 1.
        dropdown.value = 1;
        Assert.Equal("Queres mesmo apagar todo o teu progresso?", panel.GetComponentInChildren<Text>(true).text);
        Assert.Equal("Som", toggle.GetComponentInChildren<Text>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedLanguage"));
        // A new question read after the switch comes from the chosen language's database.
        QuestionFromDB question = new QuestionFromDB();
        question.GetQuestionFromId(1);
        Assert.Equal("O que é a propriedade intelectual?", question.questionString);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AGameStartedInTheSettingsListsTheLanguagesInItsDropdown()
    {
        // Here the game starts in Settings, so the dropdown exists before the first scene is built
        // and must be filled by that build, with the saved index 1 selected.
        Stage.Reset("Settings");
        PlayerPrefs.SetInt("SelectedLanguage", 1);
        dropdown = Stage.Child("LanguageDropdown", new GameObject("Canvas")).AddComponent<Dropdown>();
        dropdown.options.Add(new Dropdown.OptionData("Option A"));
        FirstScene.Build();
        Assert.Equal(new[] { "English", "Português" }, dropdown.options.Select(o => o.text));
        Assert.Equal(1, dropdown.value);
    }

    [Fact]
    public void ACanvasOfMoreThan255TextsGetsAllItsStrings()
    {
        Stage.Reset("MainMenu");
        GameObject canvas = new GameObject("Canvas");
        // 256 texts, one more than a byte can count.
        for (int i = 0; i < 256; i++) Stage.Text("version", canvas);
        Stage.Ends(() => FirstScene.Build());
        // The last child, index 255, must still get its string.
        Assert.Equal("Version ", canvas.transform.GetChild(255).GetComponent<Text>().text);
    }

    [Fact]
    public void TheStoryShowsEachPartAfterItsFadeThenSavesItselfAndLoadsTheMainMenu()
    {
        Boot(false);
        Assert.Equal("MainStory", Scene);
        GameObject canvas = GameObject.Find("Canvas");
        // Three pictures: a wide 2:1, a square and a tall 1:2.
        List<Sprite> pictures = new List<Sprite> { Picture(2048, 1024), Picture(1024, 1024), Picture(512, 1024) };
        MainStoryLogic story = new GameObject("Story").AddComponent<MainStoryLogic>();
        story.storyText = Stage.Text("StoryText", canvas);
        story.storyImage = Stage.Child("StoryImage", canvas).AddComponent<Image>();
        story.listImages = pictures;
        story.nParts = 3;
        story.textPart = "mainStory";
        Host.Step();
        Assert.StartsWith("Long ago", story.storyText.text);
        Assert.Same(pictures[0], story.storyImage.sprite);
        // The 2048 x 1024 picture shows at 1024 x 512. Later the 512 x 1024 one keeps its own
        // size, so in these cases the ratio is kept and neither side exceeds 1024.
        Assert.Equal(new Vector2(1024, 512), story.storyImage.rectTransform.sizeDelta);

        story.fade();
        Host.Run(1);
        // A second fade while the first is still running must not skip a part. After 2.1 s in all,
        // the text is the second part, not the third.
        story.fade();
        Assert.Equal(0, story.storyText.crossFadeTarget);
        Assert.StartsWith("Long ago", story.storyText.text);
        Host.Run(1.1f);
        Assert.StartsWith("One day", story.storyText.text);
        Assert.Same(pictures[1], story.storyImage.sprite);
        // The new picture fades back in.
        Assert.Equal(1, story.storyImage.crossFadeTarget);

        story.fade();
        Host.Run(2.1f);
        Assert.StartsWith("Each island", story.storyText.text);
        Assert.Equal(new Vector2(512, 1024), story.storyImage.rectTransform.sizeDelta);
        // The story is saved as seen only once its last part has been faded away.
        Assert.False(PlayerPrefsX.GetBool("mainStory"));
        story.fade();
        Host.Step();
        Assert.Equal("MainMenu", Scene);
        Assert.True(PlayerPrefsX.GetBool("mainStory"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheFinalStoryGoesOnToTheIslandsNextScene()
    {
        Stage.Start("FinalStory-1");
        // Island 4 at stage 2: the test expects the final story to lead to SkullIslandPlatformer.
        GameSettings.selectedIsland = 4;
        GameSettings.islandStage[4] = 2;
        MainStoryLogic story = new GameObject("Story").AddComponent<MainStoryLogic>();
        story.storyText = Stage.Text("StoryText", Stage.Canvas);
        story.storyImage = Stage.Child("StoryImage", Stage.Canvas).AddComponent<Image>();
        story.listImages = new List<Sprite> { Picture(100, 100) };
        story.nParts = 1;
        story.textPart = "finalStory";
        Host.Step();
        Assert.StartsWith("With the four keys", story.storyText.text);
        story.fade();
        Host.Step();
        Assert.Equal("SkullIslandPlatformer", Scene);
        // The final story does not touch the main story pref.
        Assert.False(PlayerPrefs.HasKey("mainStory"));
    }

    [Fact]
    public void TheMainMenuShowsItsVersionPlaysMusicAndAsksBeforeQuitting()
    {
        Boot(true);
        Assert.Equal("MainMenu", Scene);
        Assert.Equal("Version 1.0", Text("VersionText"));
        Assert.Equal("Play", Text("playButton"));
        // The first scene's music keeps playing in the menu and still plays after Credits.
        Assert.True(music.isPlaying);

        // The first Escape in the menu opens the quit panel instead of quitting.
        Back();
        Assert.True(quitPanel.activeSelf);
        Assert.Equal("Do you want to quit the game?", quitPanel.GetComponentInChildren<Text>().text);
        menu.CancelQuit();
        Assert.False(quitPanel.activeSelf);
        Assert.False(Host.HasQuit);

        menu.LoadScene("Credits");
        Host.Step();
        Host.Step();
        Assert.Equal("Credits", Scene);
        Assert.True(music.isPlaying);
        Back();
        Assert.Equal("MainMenu", Scene);
        // Escape in the menu shows the panel again, and Quit from it ends the game.
        Back();
        menu.Quit();
        Assert.True(Host.HasQuit);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SoundOffIsSavedAndDeletingTheDataStartsTheGameAnew()
    {
        Boot(true);
        menu.LoadScene("Settings");
        Host.Step();
        Host.Step();
        // With no sound pref saved, the toggle starts on.
        Assert.True(toggle.isOn);
        // Setting isOn fires the listener wired in Build. GetBool defaults to true here, so a
        // missing key would fail the next assert.
        toggle.isOn = false;
        Assert.False(music.isPlaying);
        Assert.False(PlayerPrefsX.GetBool("isSoundOn", true));

        settings.ConfirmationPanel();
        Assert.True(panel.activeSelf);
        // Deleting the data clears both prefs and returns to SplashScreen after one step. With the
        // story pref gone, the splash leads to MainStory again.
        settings.DeleteData();
        Assert.False(PlayerPrefs.HasKey("isSoundOn"));
        Assert.False(PlayerPrefs.HasKey("mainStory"));
        Assert.False(music.isPlaying);
        Host.Step();
        Assert.Equal("SplashScreen", Scene);
        Host.Run(0.6f);
        Assert.Equal("MainStory", Scene);
        // With the sound pref deleted, sound counts as on and the kept music source is unmuted.
        Assert.True(GameSettings.isSoundOn);
        Assert.False(music.mute);
        // Building the splash a second time must leave a single UILanguage.
        Assert.Single(GameObject.FindObjectsOfType<UILanguage>());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SoundOffMutesEveryAudioSourceOfTheNextSceneAndSoundOnUnmutesThem()
    {
        // Booting with sound saved off mutes the first scene's music as well as the menu scene's
        // Waves.
        Boot(true, soundOn: 0);
        Assert.False(music.isPlaying);
        Assert.True(music.mute && waves.mute);

        Go("Settings");
        Assert.False(toggle.isOn || music.isPlaying);
        toggle.isOn = true;
        Assert.True(music.isPlaying && !music.mute);
        Assert.True(PlayerPrefsX.GetBool("isSoundOn"));
        // The menu's new Waves source comes up unmuted because the pref is now on.
        Back();
        Assert.Equal("MainMenu", Scene);
        Assert.False(music.mute || waves.mute);
    }

    [Fact]
    public void BackClosesTheConfirmationPanelBeforeLeavingTheSettings()
    {
        // The first Escape only closes the open confirmation panel and stays in Settings. The
        // second one leaves.
        Boot(true);
        Go("Settings");
        settings.ConfirmationPanel();
        Back();
        Assert.False(panel.activeSelf);
        Assert.Equal("Settings", Scene);
        Back();
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void ALookupFallsBackToTheDefaultSceneAndAMissingKeyGivesNullAndALogLine()
    {
        Boot(false);
        Go("InventionsIsland");
        UILanguage lang = GameSettings.GetLanguageScript();
        // With one argument the key is looked up in the active scene, and with two in the named
        // scene. A key the active scene lacks, such as win, comes from the default scene.
        Assert.Equal("Do you want to open the secret gate?", lang.GetString("gateQuestion"));
        Assert.Equal("Do you want to go through the gate?", lang.GetString("DesignIsland", "gateQuestion"));
        // A scene's name is itself a key.
        Assert.Equal("Inventions Island", lang.GetString("InventionsIsland"));
        Assert.Equal("You made it to the top!", lang.GetString("Platformer", "win"));
        Assert.Equal("You won", lang.GetString("win"));
        // An unknown key gives null and a log line naming the key and scene.
        Assert.Null(lang.GetString("Platformer", "noSuchKey"));
        Assert.Contains("Entry 'noSuchKey' in scene 'Platformer' was not found!", Host.Log);

        // ChangeLanguage switches lookups to Portuguese at once.
        lang.ChangeLanguage(1);
        Assert.Equal("Queres abrir o portão secreto?", lang.GetString("gateQuestion"));
    }

    [Fact]
    public void EveryEnglishStringHasAPortugueseOne()
    {
        // Each English string is looked up in Portuguese by its parent's id and its own name. The
        // name serves as the failure message.
        Language portuguese = new Language("Portuguese", "Português", Application.streamingAssetsPath + "/Languages/portuguese.xml");
        XmlDocument english = new XmlDocument();
        english.Load(Application.streamingAssetsPath + "/Languages/english.xml");
        foreach (XmlElement e in english.SelectNodes("//string"))
            Assert.True(portuguese.GetString(((XmlElement)e.ParentNode).GetAttribute("id"), e.GetAttribute("name")) != null, e.GetAttribute("name"));
    }

    [Theory]
    [InlineData(-1, "pt-PT", "Jogar")]
    [InlineData(1, "en-GB", "Jogar")]
    [InlineData(7, "pt-PT", "Play")]
    [InlineData(-1, "fr-FR", "Play")]
    public void TheSavedLanguageComesBeforeTheDeviceLanguageAndEnglishAfterBoth(int saved, string device, string play)
    {
        // The UI culture is restored in finally, so later tests see the original culture even if
        // the build throws.
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo(device);
            Stage.Reset("SplashScreen");
            // -1 saves nothing. The cases show a saved 1 beating an English device, a saved 7
            // falling back to English on a Portuguese device, and French falling back to English.
            if (saved >= 0) PlayerPrefs.SetInt("SelectedLanguage", saved);
            FirstScene.Build();
        }
        finally { CultureInfo.CurrentUICulture = culture; }
        // The Menu parent is deactivated on load, and GetComponentInChildren(true) still reads its
        // text. The string must therefore be set under an inactive parent too.
        Stage.OnLoad(scene => Stage.Text("playButton", Stage.Child("Menu", Stage.Canvas)).transform.parent.gameObject.SetActive(false));
        SceneManager.LoadScene("MainMenu");
        Host.Step();
        Assert.Equal(play, Stage.Canvas.GetComponentInChildren<Text>(true).text);
    }
}
