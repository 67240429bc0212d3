// The five walk scenes. The host builds what their scripts look up: "Character (0)" under
// "Character" (the camera on it), the menu of "Canvas" in WalkUI's fields, "NonObstacle" and
// "Pirate_Final" for TradeMark, the interactable objects, and MobileInput's tap wired to WalkTo.
using System;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WalkTests
{
    /// <summary>
    /// Build picks from this array with Scripts[island], so the order must match the island numbers
    /// the tests open.
    /// </summary>
    static readonly Type[] Scripts = { typeof(InteractionsDesign), typeof(InteractionsInventions), typeof(InteractionsCopyright), typeof(InteractionsTradeMark), typeof(InteractionsFinal) };

    class Walk
    {
        public GameObject panel, yn, yes, no, ok, ground;
        public Text mid, question;
        public Transform character;
    }

    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        GameObject go = Stage.Child(name, parent);
        go.SetActive(active);
        return go;
    }

    // The island's current scene, loaded as the map's StartIsland does, from a saved stage.
    static Walk Open(int island, int stage, params (int number, float x)[] objects)
    {
        Stage.Reset("Map");
        PlayerPrefs.SetInt("SelectedLanguage", 0);
        // The stage is stored before GetCurrentScene is asked below, so the scene loaded follows
        // it; the stage-four TradeMark test depends on this.
        PlayerPrefs.SetInt(GameSettings.GetIslandName(island) + "Stage", stage);
        FirstScene.Build();
        GameSettings.InitializeVariables();
        GameSettings.selectedIsland = island;
        Walk w = null;
        // Build runs only when the loaded scene is the first in the island's scene order; for any
        // other scene w stays null.
        Stage.OnLoad(scene => { if (scene == GameSettings.sceneOrder[island][0]) w = Build(island, objects); });
        SceneManager.LoadScene(GameSettings.GetCurrentScene(island));
        Host.Step();
        Host.Step();
        return w;
    }

    static Walk Build(int island, (int number, float x)[] objects)
    {
        Walk w = new Walk();
        // The camera is a child of the character, so it moves with the walk, and Screen must
        // subtract the camera's x.
        GameObject character = Child("Character (0)", new GameObject("Character"));
        WalkToTouch walk = character.AddComponent<WalkToTouch>();
        w.character = character.transform;
        GameObject cam = Child("Main Camera", character);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.localPosition = new Vector3(0, 0, -10);
        if (island == 3)
        {
            GameObject nonObstacle = new GameObject("NonObstacle");
            Child("Painting", nonObstacle);
            // PaintingDone is NonObstacle's second child, and the stage-four test reads it with
            // GetChild(1), so this order matters.
            Child("PaintingDone", nonObstacle, false);
            new GameObject("Pirate_Final");
        }

        w.panel = Child("MenuPanel", Stage.Canvas, false);
        w.mid = Stage.Text("MidText", w.panel);
        w.question = Stage.Text("QuestionText", w.panel);
        w.yn = Child("ButtonsYN", w.panel);
        w.yes = Child("YesButton", w.yn);
        w.no = Child("NoButton", w.yn);
        w.ok = Child("OkButton", w.panel);
        WalkUI ui = Stage.Canvas.AddComponent<WalkUI>();
        ui.menuPanel = w.panel; ui.midText = w.mid; ui.questionText = w.question; ui.buttonsYN = w.yn; ui.okButton = w.ok;

        Component interactions = new GameObject("Game Logic").AddComponent(Scripts[island]);
        // OK is bound to NoButton as well, which is how OK closes a statement. CreateDelegate
        // throws if a script has no method of that name.
        foreach ((GameObject button, string method) in new[] { (w.yes, "YesButton"), (w.no, "NoButton"), (w.ok, "NoButton") })
            button.AddComponent<Button>().onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), interactions, method));

        // Each object stands at its given x on the walking line, with a box collider and the
        // number from the test data.
        foreach ((int number, float x) in objects)
        {
            GameObject o = new GameObject("Object " + number);
            o.transform.position = new Vector3(x, 0, 0);
            o.AddComponent<BoxCollider2D>();
            o.AddComponent<InteractWithObject>().objectNumber = number;
        }

        MobileInput input = new GameObject("Mobile Input").AddComponent<MobileInput>();
        input.holdMinTime = 0.3f; input.swipeMaxTime = 0.3f; input.swipeMinDistance = 50;
        input.tapFunctions.AddListener(walk.WalkTo);
        // Only island 0 gets the ground, and a DesignWalk that is fed the start and continuation
        // of every touch.
        if (island == 0)
        {
            w.ground = new GameObject("Ground");
            w.ground.transform.position = new Vector3(0, -2, 0);
            DesignWalk design = new GameObject("Design Walk").AddComponent<DesignWalk>();
            design.ground = w.ground;
            design.maxTriggerPosX = 4;
            input.touchStartFunctions.AddListener(design.TouchStart);
            input.touchContinuesFunctions.AddListener(design.TouchContinues);
        }
        return w;
    }

    // The screen point over world x (and, with the camera at y 0, world y).
    static Vector2 Screen(float x, float y = 2)
    {
        Camera cam = Camera.main;
        float halfWidth = cam.orthographicSize * cam.aspect;
        // The 960 and 540 are the centre of a 1920 by 1080 screen. For example, with
        // orthographicSize 5 and aspect 16/9 the half width is about 8.89. World x 3 with the
        // camera at 0 then maps to about 1284, and the default y 2 maps to 2 / 5 * 540 + 540 =
        // 756.
        return new Vector2((x - cam.transform.position.x) / halfWidth * 960 + 960, y / cam.orthographicSize * 540 + 540);
    }

    static void TapAt(float x)
    {
        Stage.Tap(Screen(x));
        // One second lets the character walk, and lets any object it reaches open the menu.
        Host.Run(1);
    }

    static void Click(GameObject button)
    {
        // Invoking onClick fires even on a hidden button, so this assert is what ties a press to
        // the menu showing that button.
        Assert.True(button.activeInHierarchy, button.name + " is not shown");
        button.GetComponent<Button>().onClick.Invoke();
    }

    static string Xml(string language, string scene, string key)
    {
        XElement[] scenes = XDocument.Load(Application.streamingAssetsPath + "/Languages/" + language + ".xml").Root.Elements().ToArray();
        // The key is looked up first in the element whose id is the scene, then in one with an
        // empty id. The first non-null value wins, and null means neither has the key.
        return new[] { scene, "" }.Select(id => scenes.FirstOrDefault(s => (string)s.Attribute("id") == id)?.Elements()
            .FirstOrDefault(e => (string)e.Attribute("name") == key)?.Value).FirstOrDefault(v => v != null);
    }

    [Fact]
    public void TapsWalkToTheRocksAndYesClimbsToTheNextScene()
    {
        Walk w = Open(0, 0, (4, 3f));
        Assert.False(w.panel.activeSelf);
        TapAt(3);
        // The character stops about half a unit short of the rock at x 3, not at the tapped point.
        Assert.InRange(w.character.position.x, 2.5f, 2.55f);
        Assert.True(w.panel.activeSelf);
        Assert.Equal("Do you want to climb the rocks?", w.question.text);
        Click(w.yes);
        Host.Step();
        Assert.Equal("DesignPlatformer", SceneManager.GetActiveScene().name);
        // Climbing advances island 0's saved stage from 0 to 1.
        Assert.Equal(1, GameSettings.GetCurrentStage(0));
        Assert.Empty(Host.Exceptions);
    }

    // Objects in walking order, 1.6 apart from the first x: "number key" is a statement with OK,
    // "number key message" a question whose Yes shows the message, "number key >" a question whose
    // Yes loads the island's next scene.
    public static TheoryData<int, int, float, string, string> Scenes = new TheoryData<int, int, float, string, string>
    {
        { 0, 0, 1.6f, "DesignPlatformer", "1 treeAffirmation|2 houseAffirmation|3 gateQuestion gateGuards|5 piratesAffirmation|4 rockQuestions >" },
        { 1, 0, 1.6f, "InventionsStory-1", "2 gateQuestion lockedGate|3 buttonQuestion nothingButton|1 doorQuestion >" },
        { 2, 0, 1.6f, "CopyrightStory-1", "2 statueQuestion|3 copyrightPlaqueQuestion|4 theaterPlaqueQuestion|1 doorQuestion >" },
        { 3, 0, 1.6f, "TradeMarkStory-1", "1 doorQuestion guardDoor|2 elevatorQuestion elevatorKey|4 interestingPlatform|3 billboardQuestion >" },
        { 3, 4, 23.6f, "TradeMarkPlatformer", "3 billboardArt|4 platformerQuestion >" },
        { 4, 0, 1.6f, "Vault", "2 skullStatement|1 doorQuestion >" },
    };

    [Theory, MemberData(nameof(Scenes))]
    public void EachObjectShowsItsTextAndYesDoesItsAction(int island, int stage, float firstX, string next, string objects)
    {
        string[][] list = objects.Split('|').Select(o => o.Split(' ')).ToArray();
        // Object i goes to firstX + i * 1.6, so on island 3 stage 4 the billboard stands at 23.6
        // and the platformer question at 25.2.
        Walk w = Open(island, stage, list.Select((o, i) => (int.Parse(o[0]), firstX + i * 1.6f)).ToArray());
        string scene = SceneManager.GetActiveScene().name;
        for (int i = 0; i < list.Length; i++)
        {
            string[] o = list[i];
            // Every text key must exist for the scene in both language files; the > marker is not
            // a key.
            foreach (string key in o.Skip(1).Where(k => k != ">"))
            {
                Assert.NotNull(Xml("english", scene, key));
                Assert.NotNull(Xml("portuguese", scene, key));
            }
            TapAt(firstX + i * 1.6f);
            Assert.True(w.panel.activeSelf);
            Assert.True(w.question.gameObject.activeSelf);
            Assert.Equal(Xml("english", scene, o[1]), w.question.text);
            Assert.Equal("", w.mid.text);
            // Three parts mean a Yes/No question, and two mean a statement with only OK.
            Assert.Equal(o.Length == 3, w.yn.activeSelf);
            Assert.Equal(o.Length == 2, w.ok.activeSelf);
            if (o.Length == 2)
            {
                Click(w.ok);
                Assert.False(w.panel.activeSelf);
                continue;
            }
            Click(w.yes);
            Assert.False(w.yn.activeSelf);
            Assert.False(w.question.gameObject.activeSelf);
            Host.Step();
            // A > object's Yes loads the next scene, so the loop ends and the final assert checks
            // that scene's name.
            if (o[2] == ">") break;
            Assert.Equal(Xml("english", scene, o[2]), w.mid.text);
            Assert.True(w.panel.activeSelf);
            // Three seconds let the message's timer hide the panel and clear the text.
            Host.Run(3);
            Assert.False(w.panel.activeSelf);
            Assert.Equal("", w.mid.text);
        }
        Assert.Equal(next, SceneManager.GetActiveScene().name);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AQuestionStopsWalkingASecondObjectIsIgnoredAndNoOrYesLetsTheCharacterWalk()
    {
        // The secret gate (2) and the button (3) stand at the same x (the gate, made first, updates
        // first); the door (1) beyond them.
        Walk w = Open(1, 0, (2, 1.6f), (3, 1.6f), (1, 3.2f));
        TapAt(1.6f);
        Assert.Equal("Do you want to open the secret gate?", w.question.text);
        float x = w.character.position.x;
        // While a question shows, a tap back at x -3 must not move the character.
        TapAt(-3);
        Assert.Equal(x, w.character.position.x);
        Click(w.yes);
        Host.Step();
        Assert.Equal("The secret gate is locked.", w.mid.text);
        // Walking goes on while the message shows; the next object replaces it, and the message's
        // timer no longer hides the panel.
        TapAt(3.2f);
        // With TapAt's one second, 3.5 seconds pass after the message appeared, more than the
        // three that hide a message in the theory test.
        Host.Run(2.5f);
        Assert.True(w.panel.activeSelf);
        Assert.Equal("", w.mid.text);
        Assert.Equal("Do you want to go through the door?", w.question.text);
        Click(w.no);
        Assert.False(w.panel.activeSelf);
        // After No, walking is free again, and passing the door at 3.2 does not reopen the menu; x
        // is compared to 3 decimal places.
        TapAt(3.5f);
        Assert.Equal(3.5f, w.character.position.x, 3);
        Assert.False(w.panel.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TradeMarkAtStageFourStartsAtTheBillboardWithThePaintingDone()
    {
        Walk w = Open(3, 4, (3, 23.6f));
        Assert.Equal(new Vector3(23.6f, -1.3865f, 0), w.character.position);
        // Child 1 is PaintingDone, made hidden in Build, so the script has shown it.
        Assert.True(GameObject.Find("NonObstacle").transform.GetChild(1).gameObject.activeSelf);
        // GameObject.Find only finds active objects, so this holds whether the pirate was
        // destroyed or hidden.
        Assert.Null(GameObject.Find("Pirate_Final"));
        Assert.Equal("The billboard shows the real logo again.", w.question.text);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DesignGroundFollowsTheTouchedSideUpToMaxTriggerPosX()
    {
        Walk w = Open(0, 0);
        // The ground turned 30 degrees: its line rises through (0, -2) with slope 0.577.
        w.ground.transform.eulerAngles = new Vector3(0, 0, 30);
        // At x 2 the line is at -2 + 2 * 0.577, about -0.85, so y -1.2 lies below it and the
        // ground hides.
        Stage.Tap(Screen(2, -1.2f));
        Assert.False(w.ground.activeSelf);
        // At x -2 the line is at about -3.15, so y -2.8 lies above it and the ground shows.
        Stage.Tap(Screen(-2, -2.8f));
        Assert.True(w.ground.activeSelf);
        Stage.Tap(Screen(0, -3));
        Assert.False(w.ground.activeSelf);
        // A touch that starts below the line at x 0 and moves to y 1 above it shows the ground,
        // with a host step after each phase.
        Host.Touch(new Touch { fingerId = 0, position = Screen(0, -3), phase = TouchPhase.Began });
        Host.Step();
        Host.Touch(new Touch { fingerId = 0, position = Screen(0, 1), phase = TouchPhase.Moved });
        Host.Step();
        Assert.True(w.ground.activeSelf);
        Host.Touch(new Touch { fingerId = 0, position = Screen(0, 1), phase = TouchPhase.Ended });
        Host.Step();
        TapAt(5);
        Host.Run(1);
        // The character was sent toward x 5 and the touch is at x 5, both past maxTriggerPosX 4.
        // There y -3 is below the line's 0.89, yet the ground stays shown.
        Stage.Tap(Screen(5, -3));
        Assert.True(w.ground.activeSelf);
        Assert.Empty(Host.Exceptions);
    }
}
