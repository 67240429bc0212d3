// The question and the turn-based combat: the host builds what the scripts look up as the scene
// loads; the test reads the language's shipped database to choose a right or a wrong answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class QuestionTests
{
    /// <summary>
    /// The exact colours the test expects a pressed or correct answer button's Image to take;
    /// comparisons at the end of the first test use Color equality, so these must match what the
    /// scripts set.
    /// </summary>
    static readonly Color Green = new Color(0.14f, 0.57f, 0.07f), Red = new Color(0.71f, 0.22f, 0.11f);
    DisplayQuestion display;
    Button[] buttons;
    Text[] texts;
    Text mid, playerHP, pirateHP;
    GameObject sounds, menu, replay, winUI, key;
    RectTransform playerBar, pirateBar;

    // The island's saved stage and language; a frame for CreateDB to open the language's database;
    // then the game loads the scene: answer buttons wired to ChooseAnswer, and what build adds.
    void Open(int island, int stage, int lang, string scene, Action<GameObject> build, Action saved = null)
    {
        Stage.Reset("Map");
        PlayerPrefs.SetInt("SelectedLanguage", lang);
        // The saved stage is stored under the island's name plus "Stage", so it must be written
        // before GameSettings is initialized below and reads it.
        PlayerPrefs.SetInt(GameSettings.GetIslandName(island) + "Stage", stage);
        // Extra saved values run here, after the language and stage but still before
        // FirstScene.Build and InitializeVariables, so the game sees them as already saved.
        saved?.Invoke();
        FirstScene.Build();
        GameSettings.InitializeVariables();
        GameSettings.selectedIsland = island;
        Host.Step();
        // The handler is registered before LoadScene and stays registered, so every later load of
        // the scene, including a retry's reload, rebuilds the objects and reassigns this test's
        // fields to the new ones.
        Stage.OnLoad(name =>
        {
            if (name != scene) return;
            GameObject logic = new GameObject("Game Logic");
            // The object stays inactive while its components get their fields, so their Awake and
            // OnEnable only run at SetActive(true) below, once everything they look up exists.
            logic.SetActive(false);
            display = logic.AddComponent<DisplayQuestion>();
            display.questionText = Stage.Text("QuestionText", Stage.Canvas);
            display.answerButtons = buttons = new Button[4];
            display.answerButtonTexts = texts = new Text[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject b = Stage.Child("Answer" + i, Stage.Canvas);
                b.AddComponent<Image>();
                ((RectTransform)b.transform).anchoredPosition = new Vector2(i % 2 * 800 - 400, -300 - i / 2 * 200);
                texts[i] = Stage.Text("Text", b);
                // A copy per pass, so each listener passes its own index; capturing i itself would
                // give every button the final value 4.
                int n = i;
                (buttons[i] = b.AddComponent<Button>()).onClick.AddListener(() => display.ChooseAnswer(n));
                // Buttons start hidden; the test expects ShowQuestion to reveal one per answer,
                // which may be three or four.
                b.SetActive(false);
            }
            build(logic);
            logic.SetActive(true);
        });
        SceneManager.LoadScene(scene);
        // Two frames after the load before the test inspects the scene.
        Host.Step(); Host.Step();
    }

    // From the language's shipped database: the question's subject, its right answer and its answers.
    (string subject, string right, List<string> answers) Shipped(string question)
    {
        // Language 0 reads the English database and any other value the Portuguese one.
        string file = Path.Combine(Application.streamingAssetsPath, "questionDB_" + (PlayerPrefs.GetInt("SelectedLanguage") == 0 ? "English" : "Portuguese") + ".db");
        // A read-only connection is opened and closed on each call; the two scalars take the first
        // matching row, and the list holds every answer whose qId is the question's id.
        using (SQLiteConnection db = new SQLiteConnection(file, SQLiteOpenFlags.ReadOnly))
            return (db.ExecuteScalar<string>("SELECT s.subject FROM Question q JOIN Subject s ON s.id = q.subject WHERE q.question = ?", question),
                db.ExecuteScalar<string>("SELECT a.answer FROM Question q JOIN Answer a ON a.id = q.trueAnswerId WHERE q.question = ?", question),
                db.QueryScalars<string>("SELECT a.answer FROM Question q JOIN Answer a ON a.qId = q.id WHERE q.question = ?", question));
    }

    /// <summary>
    /// Texts of the visible buttons in button order; hidden buttons are left out because they can
    /// still hold an earlier question's text.
    /// </summary>
    string[] Shown() { return Enumerable.Range(0, 4).Where(i => buttons[i].gameObject.activeSelf).Select(i => texts[i].text).ToArray(); }

    // Presses a button showing the right answer, or one showing a wrong one; returns its number.
    int Press(bool right)
    {
        string answer = Shipped(display.questionText.text).right;
        // Only visible texts count, so a hidden button keeping a stale answer is never picked;
        // with right false, the first visible text differing from the right answer is taken.
        int pick = Array.FindIndex(texts, t => t.gameObject.activeInHierarchy && (t.text == answer) == right);
        buttons[pick].onClick.Invoke();
        return pick;
    }

    /// <summary>
    /// Steps at most 1200 frames, stopping as soon as done holds; the final assert makes a
    /// condition that never came true fail the test.
    /// </summary>
    static void Until(Func<bool> done) { for (int i = 0; i < 1200 && !done(); i++) Host.Step(); Assert.True(done()); }
    static string Scene { get { return SceneManager.GetActiveScene().name; } }

    [Theory]
    [InlineData(0, true, "Correct answer!\nYou won 500 points!")]
    [InlineData(1, false, "Resposta errada!")]
    public void TheIslandsQuestionScoresOnlyARightAnswerAndTheIslandGoesOn(int lang, bool right, string said)
    {
        PIQuestion q = null;
        // Island 1 at stage 2; the scores and next scene below show the test expects it to be
        // InventionsIsland.
        Open(1, 2, lang, "PIQuestion", logic =>
        {
            q = logic.AddComponent<PIQuestion>();
            q.questionBonusScore = 500; q.timeShowingCorrect = 2;
            q.answerText = Stage.Text("AnswerText", Stage.Canvas);
            (q.winUI = Stage.Child("ResultPanel", Stage.Canvas)).SetActive(false);
            q.winSound = new AudioClip(); q.defeatSound = new AudioClip();
        });
        Assert.Contains(Shipped(display.questionText.text).subject, new[] { "InventionsIsland", "Generic" });

        int pick = Press(right);
        Host.Run(0.15f);
        Assert.Equal(said, q.answerText.text);
        Assert.True(q.winUI.activeSelf);
        Assert.Same(right ? q.winSound : q.defeatSound, q.GetComponent<AudioSource>().playedOnce.Single());
        // Both the in-memory island score and the saved one; a wrong answer leaves both at 0
        // because Reset gave a fresh persistent folder.
        Assert.Equal((right ? 500 : 0, right ? 500 : 0), (GameSettings.islandScore[1], PlayerPrefs.GetFloat("InventionsIslandScore")));
        // The pressed button turns green when right and red when wrong, while the correct button
        // is green in both cases.
        Assert.Equal((right ? Green : Red, Green), (buttons[pick].GetComponent<Image>().color, buttons[display.GetCorrectAnswer()].GetComponent<Image>().color));

        // With timeShowingCorrect at 2, at 0.15 + 1.8 = 1.95 s the scene is still shown; after 0.3
        // s more (2.25 s) the island's story for stage 2 has loaded.
        Host.Run(1.8f);
        Assert.Equal("PIQuestion", Scene);
        Host.Run(0.3f);
        Assert.Equal("InventionsStory-2", Scene);
        Assert.Null(GameObject.Find("ManualButton"));
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(2, 6, "CopyrightIsland Generic")]
    [InlineData(4, 15, "CopyrightIsland DesignIsland Generic InventionsIsland TradeMarkIsland")]
    public void EachUnusedQuestionShowsOnceWithItsRightAnswerWhereItSaysThenAllAreUnusedAgain(int island, int count, string subjects)
    {
        // Stage 0 of the island; the question script is not needed, only DisplayQuestion.
        Open(island, 0, 0, "PIQuestion", logic => { });
        List<string> seen = new List<string>();
        HashSet<string> subs = new HashSet<string>();
        HashSet<int> sizes = new HashSet<int>();
        // count + 1 draws: the first count must all differ, and the extra one comes after every
        // unused question of these subjects has been used.
        for (int i = 0; i <= count; i++)
        {
            // Hiding first so each ShowQuestion draws a new question rather than keeping the
            // current one.
            display.HideQuestion();
            display.ShowQuestion();
            var (subject, answer, answers) = Shipped(display.questionText.text);
            string[] shown = Shown();
            // Compared sorted, since the order of answers on the buttons is not fixed.
            Assert.Equal(answers.OrderBy(a => a), shown.OrderBy(a => a));
            Assert.Equal(answer, texts[display.GetCorrectAnswer()].text);
            // Only the extra draw's answers are checked; it may repeat an earlier question, so it
            // is not added to seen.
            if (i == count) break;
            Assert.DoesNotContain(display.questionText.text, seen);
            seen.Add(display.questionText.text);
            subs.Add(subject);
            sizes.Add(shown.Length);
        }
        Assert.Equal(subjects.Split(' '), subs.OrderBy(s => s, StringComparer.Ordinal));
        Assert.Equal(new[] { 3, 4 }, sizes.OrderBy(n => n));
        // The draw after the last unused one made every question unused again, then used its own.
        Assert.Equal(14, GameSettings.ds.GetAllUnusedQuestions().Count());
    }

    /// <summary>
    /// Builds the named objects TurnBasedCombat looks up and fills its fields, keeping the ones the
    /// combat tests assert on.
    /// </summary>
    void Combat(GameObject logic, float hp)
    {
        GameObject canvas = Stage.Canvas, next, content;
        sounds = new GameObject("Sounds");
        menu = Stage.Child("MenuPanel", canvas);
        Stage.Text("ReplayText", replay = Stage.Child("ReplayButton", menu));
        Stage.Text("WinText", winUI = Stage.Child("WinUI", canvas));
        Stage.Text("ContinueText", next = Stage.Child("ContinueButton", winUI));
        content = Stage.Child("ScoreContent", winUI);
        // Said finds these texts by name.
        foreach (string name in new[] { "HPText", "FinalScoreText", "ScoreText" }) Stage.Text(name, content);
        key = Stage.Child("Key", canvas);
        TurnBasedCombat c = logic.AddComponent<TurnBasedCombat>();
        // The player starts with hp and the pirate with 80; on a win the score is completionScore
        // plus hpBonus per remaining health point.
        c.completionScore = 1000; c.hpBonus = 10; c.mainCharacterHP = hp; c.vilainCharacterHP = 80;
        c.timeShowingCorrect = 1; c.timeShowScore = 1;
        c.mainCharacterHPText = playerHP = Stage.Text("PlayerHP", canvas);
        c.vilainCharacterHPText = pirateHP = Stage.Text("PirateHP", canvas);
        c.mainCharacterHPBar = playerBar = Stage.Child("PlayerBar", canvas).AddComponent<Image>().rectTransform;
        c.vilainCharacterHPBar = pirateBar = Stage.Child("PirateBar", canvas).AddComponent<Image>().rectTransform;
        playerBar.anchorMax = pirateBar.anchorMax = Vector2.one;
        c.midScreenText = mid = Stage.Text("MidText", canvas);
        c.replayOrContinueButton = replay; c.replayOrContinueButtonText = replay.GetComponentInChildren<Text>();
        c.winUI = winUI; c.key = key;
        c.winSound = new AudioClip(); c.defeatSound = new AudioClip();
        // Continue and Retry both call ReplayOrContinue; which one it does depends on how the
        // combat ended.
        next.AddComponent<Button>().onClick.AddListener(c.ReplayOrContinue);
        replay.AddComponent<Button>().onClick.AddListener(c.ReplayOrContinue);
        replay.SetActive(false);
        key.SetActive(false);
        winUI.SetActive(false);
    }

    /// <summary>
    /// Single also asserts that exactly one clip was played.
    /// </summary>
    AudioClip Played() { return display.GetComponent<AudioSource>().playedOnce.Single(); }

    /// <summary>
    /// Includes inactive texts, since some children of the win panel may be inactive when read.
    /// </summary>
    static string Said(GameObject ui, string name) { return ui.GetComponentsInChildren<Text>(true).First(t => t.name == name).text; }

    // Waits for the turn's question; returns what the turn announced.
    string Ask()
    {
        string said = mid.text;
        // Keeps the last non-empty announcement seen while waiting, since the middle text may be
        // cleared before the question appears.
        Until(() => { if (mid.text != "") said = mid.text; return display.IsQuestionDisplayed(); });
        return said;
    }

    // Answers right or wrong; returns what the turn says once the question is gone.
    string Answer(bool right)
    {
        Press(right);
        Until(() => !display.IsQuestionDisplayed());
        return mid.text;
    }

    [Fact]
    public void TurnsAlternateFromThePlayerTheFirstQuestionTeachesAndAWinAddsTheScoreAndTheIslandGoesOn()
    {
        // Island 0 at stage 5 with 40 health and a saved island score of 3000, so a win with 20
        // health left gives 1000 + 10 × 20 = 1200 and an island score of 4200.
        Open(0, 5, 0, "DesignCombat", logic => Combat(logic, 40), () => PlayerPrefs.SetFloat("DesignIslandScore", 3000));
        Tutorial tutorial = GameSettings.tutorialScript;

        Assert.Equal("Your turn to attack!", Ask());
        Assert.Equal("Read the question carefully.", tutorial.tutorialText.text);
        Host.Run(2.05f);
        Assert.Equal("Tap the answer you think is right, like this one.", tutorial.tutorialText.text);
        // The focus image sits 110 above the button it points at, so the button at that position
        // is the one the tutorial points to.
        Vector2 focus = tutorial.focusImage.anchoredPosition + new Vector2(0, 110);
        bool pointedRight = texts[Array.FindIndex(buttons, b => ((RectTransform)b.transform).anchoredPosition == focus)].text == Shipped(display.questionText.text).right;
        // A right answer on the player's turn takes the pirate from 80 to 40.
        Assert.Equal("Correct answer!\nYour attack is extra strong!", Answer(true));
        Assert.Equal(pointedRight ? "Well done, the answer we pointed at was right!" : "Well done, you found the right answer on your own!", tutorial.tutorialText.text);
        Assert.Equal(("40", "40"), (playerHP.text, pirateHP.text));

        Assert.Equal("The pirate attacks!", Ask());
        Assert.False(tutorial.focusImage.gameObject.activeSelf);
        // A wrong answer on the pirate's turn takes the player from 40 to 20.
        Assert.Equal("Wrong answer!", Answer(false));
        Assert.Equal(("20", "40"), (playerHP.text, pirateHP.text));
        Host.Run(1.05f);
        Assert.Equal((-0.5f, -0.5f), (playerBar.anchorMax.x, pirateBar.anchorMax.x));
        // A wrong answer on the player's turn does no damage, and a right one on the pirate's turn
        // blocks, so the health stays at 20 and 40.
        Assert.Equal(("Your turn to attack!", "Wrong answer!"), (Ask(), Answer(false)));
        Assert.Equal(("The pirate attacks!", "Correct answer!\nYou blocked the pirate's attack!"), (Ask(), Answer(true)));
        Assert.Equal(("20", "40"), (playerHP.text, pirateHP.text));

        // The last right answer takes the pirate from 40 to 0; the middle text is then empty.
        Assert.Equal(("Your turn to attack!", ""), (Ask(), Answer(true)));
        Assert.Equal("0", pirateHP.text);
        Assert.True(winUI.activeSelf && key.activeSelf);
        Assert.Same(display.GetComponent<TurnBasedCombat>().winSound, Played());
        Assert.False(sounds.activeSelf || menu.activeSelf);
        Assert.Equal(("You beat the pirate!", "Your health: 20", "Continue"), (Said(winUI, "WinText"), Said(winUI, "HPText"), Said(winUI, "ContinueText")));
        // After timeShowScore of 1 s the scores appear on the win panel.
        Host.Run(1.1f);
        Assert.Equal(("Score: 1200", "Island score: 4200"), (Said(winUI, "ScoreText"), Said(winUI, "FinalScoreText")));

        winUI.transform.Find("ContinueButton").GetComponent<Button>().onClick.Invoke();
        Host.Step();
        Assert.Equal("Map", Scene);
        Assert.Equal(4200, PlayerPrefs.GetFloat("DesignIslandScore"));
        Assert.True(PlayerPrefsX.GetBool("DesignIslandComplete"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AtNoHPThePlayerLosesAndRetryPlaysTheCombatAgain()
    {
        // Portuguese, with 20 health and the combat tutorial already marked as seen, so no focus
        // image appears.
        Open(0, 5, 1, "DesignCombat", logic => Combat(logic, 20), () => PlayerPrefsX.SetBool("combatTutorial", true));
        Assert.Equal("É a tua vez de atacar!", Ask());
        Assert.False(GameSettings.tutorialScript.focusImage.gameObject.activeSelf);
        Assert.Equal("Resposta certa!\nO teu ataque é mais forte!", Answer(true));
        // One wrong answer on the pirate's turn takes the player from 20 to 0 and ends the combat.
        Assert.Equal(("O pirata ataca!", "Desta vez o pirata ganhou. Fim do jogo!"), (Ask(), Answer(false)));
        Assert.Equal(("0", "40"), (playerHP.text, pirateHP.text));
        Assert.True(menu.activeSelf && replay.activeSelf);
        Assert.Same(display.GetComponent<TurnBasedCombat>().defeatSound, Played());
        Assert.Equal("Tentar de novo", Said(replay, "ReplayText"));
        Assert.False(sounds.activeSelf || winUI.activeSelf || key.activeSelf);
        // Five seconds later no further question has appeared after the defeat.
        Host.Run(5);
        Assert.False(display.IsQuestionDisplayed());

        // Retry reloads the combat scene; the OnLoad handler rebuilds it, so the fields checked
        // below belong to the new objects.
        replay.GetComponent<Button>().onClick.Invoke();
        Host.Step(); Host.Step();
        Assert.Equal(2, Host.LoadedScenes.Count(s => s == "DesignCombat"));
        // The reloaded combat starts again at 20 and 80 health with the player's turn.
        Assert.Equal(("20", "80", "É a tua vez de atacar!"), (playerHP.text, pirateHP.text, mid.text));
        Assert.False(menu.activeSelf);
        Assert.Empty(Host.Exceptions);
    }
}
