// The four mini-games from their start. Each scene's objects are built under an inactive
// root that then wakes them, as a loaded scene does; the host taps and drags what it sees.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MiniGameTests
{
    static GameObject root;

    static GameObject Go(string name, GameObject parent = null) { return Stage.Child(name, parent ?? root); }
    static Transform Named(string name) { return root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name); }
    static Text Txt(string name) { return Named(name).GetComponent<Text>(); }
    static AudioSource Sound(string name) { return Named(name).GetComponent<AudioSource>(); }
    static Transform[] Children(string name) { return Named(name).Cast<Transform>().ToArray(); }
    static bool Shown(string name) { return Named(name).gameObject.activeSelf; }

    // The island's mini-game from its start, 100 points on the island: the objects that every
    // mini-game shares; the test adds its own, then Play wakes them.
    static MobileInput Open(string scene, int island)
    {
        Stage.Start(scene);
        GameSettings.selectedIsland = island;
        GameSettings.islandStage[island] = Array.IndexOf(GameSettings.sceneOrder[island], scene);
        GameSettings.islandScore[island] = 100;
        Stage.OnLoad(next => { });
        root = new GameObject(scene);
        root.SetActive(false);
        GameObject cam = Go("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        GameObject sounds = Go("Sounds");
        Go("Background Music", sounds).AddComponent<AudioSource>().Play();
        Go("Win Sound", sounds).AddComponent<AudioSource>();
        Stage.Text("TimeText", root);
        GameObject ui = Go("WinUI"), content = Go("ScoreContent", ui);
        Stage.Text("WinText", ui);
        Stage.Text("ContinueButtonText", Go("ContinueButton", ui)).transform.parent.gameObject.AddComponent<Button>();
        foreach (string text in new[] { "TimeSText", "MovesText", "NotesText", "ScoreText" }) Stage.Text(text, content);
        ui.SetActive(false);
        MobileInput input = Go("Mobile Input").AddComponent<MobileInput>();
        input.holdMinTime = 0.3f; input.swipeMaxTime = 0.3f; input.swipeMinDistance = 50;
        return input;
    }

    static void Play() { root.SetActive(true); Host.Step(); }

    // The win script: fields set to the objects named like them, Continue on the continue button.
    static T Add<T>(GameObject go) where T : MonoBehaviour
    {
        T script = go.AddComponent<T>();
        foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(Text) || f.FieldType == typeof(GameObject)))
        {
            Transform t = Named(char.ToUpper(f.Name[0]) + f.Name.Substring(1));
            if (t != null) f.SetValue(script, f.FieldType == typeof(Text) ? t.GetComponent<Text>() : t.gameObject);
        }
        Named("ContinueButton").GetComponent<Button>().onClick.AddListener(() => typeof(T).GetMethod("Continue").Invoke(script, null));
        return script;
    }

    static Vector2 At(Vector3 world)
    {
        Vector3 v = Camera.main.WorldToViewportPoint(world);
        return new Vector2(v.x * Screen.width, v.y * Screen.height);
    }

    static void TapAt(Vector3 world) { Stage.Tap(At(world)); }

    // The win UI after its count-up.
    static void Won(float score)
    {
        Host.Run(1.5f);
        Assert.True(Shown("WinUI"));
        Assert.Equal(new[] { "Victory!", "Continue", "Score: " + score }, new[] { "WinText", "ContinueButtonText", "ScoreText" }.Select(t => Txt(t).text));
    }

    // Continue adds the score to the island's 100 and loads PIQuestion.
    static void Continues(int island, float score)
    {
        Named("ContinueButton").GetComponent<Button>().onClick.Invoke();
        Host.Step();
        Assert.Equal(100 + score, GameSettings.islandScore[island]);
        Assert.Equal(100 + score, PlayerPrefs.GetFloat(GameSettings.GetIslandName(island) + "Score"));
        Assert.Equal("PIQuestion", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain(Host.Log, l => l.Contains("was not found"));
        Assert.Empty(Host.Exceptions);
    }

    // Design: the sliding puzzle on a 2048 x 2048 texture, slots 2.048 apart

    const float D = 2.048f;

    static void Design(int n, int seed, int size = 2048)
    {
        MobileInput input = Open("Design", 0);
        UnityEngine.Random.InitState(seed);
        Go("Empty Space");
        Stage.Text("MidScreenTextTutorial", Go("MenuPanel"));
        Stage.Text("SkipButtonText", Go("SkipButton")).transform.parent.gameObject.SetActive(false);
        DesignWinVerification win = Add<DesignWinVerification>(Go("Tiles"));
        win.timeShowScore = 1; win.verificationTime = 0.5f; win.completionScore = 1000; win.timeToSkip = 1; win.tutorialTime = 2;
        ImageSplit split = Go("Game Logic").AddComponent<ImageSplit>();
        split.backgroundImage = Go("Background"); split.source = new Texture2D(size, size); split.nSize = n;
        TileMovement move = split.gameObject.AddComponent<TileMovement>();
        move.emptySlot = Named("Empty Space"); move.tilesMask = 1 << 9; move.tileMovementSound = Go("Tile Sound").AddComponent<AudioSource>();
        input.tapFunctions.AddListener(move.TouchCollision);
        Play();
    }

    static void TapSlot(int slot) { TapAt(new Vector3(D * (slot % 3 - 1), D * (1 - slot / 3))); }

    // The tile number on each slot, n * n - 1 on the empty one.
    static int[] Board(int n)
    {
        int[] board = new int[n * n];
        int SlotOf(Vector3 p) => Mathf.RoundToInt(n - 2 - p.y / D) * n + Mathf.RoundToInt(p.x / D + n - 2);
        board[SlotOf(Named("Empty Space").position)] = n * n - 1;
        foreach (Transform tile in Children("Tiles")) board[SlotOf(tile.position)] = int.Parse(tile.name.Substring(4));
        return board;
    }

    // Seed 7's shuffle (the tile on each slot, 8 on the empty one) and the 26 taps that solve it.
    static readonly int[] Shuffle = { 7, 3, 4, 0, 2, 6, 1, 5, 8 };
    static void Solve() { foreach (char slot in "54103412547854103674301478") TapSlot(slot - '0'); }

    // After a wait and padding moves (a tile back and forth): time (of 45 s) and moves (of 31)
    // ratios under 1 give x3 each, under 1.5 x2, under 3 x1.5, from 3 x1.
    [Theory]
    [InlineData(0, 26, 9)]
    [InlineData(50, 36, 4)]
    [InlineData(70, 60, 2.25f)]
    [InlineData(140, 100, 1)]
    public void DesignPuzzleSolvedByTapsWinsByTheTimeAndMoveRatios(float wait, int moves, float multiplier)
    {
        Design(3, 7);
        Assert.Equal("Slide the tiles into the empty space to rebuild the picture.", Txt("MidScreenTextTutorial").text);
        Assert.Equal(Shuffle, Board(3));
        // Taps during the instructions, then on tiles two slots from the empty one, move nothing.
        TapSlot(7);
        Host.Run(3.5f);
        Assert.False(Shown("MenuPanel"));
        Assert.True(Shown("SkipButton"));
        Assert.Equal("Skip", Txt("SkipButtonText").text);
        TapSlot(6);
        TapSlot(2);
        Assert.Equal(Shuffle, Board(3));
        Host.Run(wait);
        for (int i = 26; i < moves; i += 2) { TapSlot(7); TapSlot(8); }
        Solve();
        Won(1000 * multiplier);
        Assert.Equal("Moves: " + moves, Txt("MovesText").text);
        Assert.Equal("Time: " + Txt("TimeText").text, Txt("TimeSText").text);
        Assert.True(Sound("Win Sound").isPlaying && Sound("Background Music").mute);
        Continues(0, 1000 * multiplier);
    }

    [Fact]
    public void EveryShuffleIsSolvableWithTheEmptySlotAtTheFreeCorner()
    {
        for (int n = 3; n <= 4; n++)
            for (int seed = 1; seed <= 12; seed++)
            {
                Design(n, seed);
                int[] board = Board(n);
                Assert.Equal(Enumerable.Range(0, n * n), board.OrderBy(t => t));
                Assert.Equal(n * n - 1, board[n * n - 1]);
                Assert.True(Enumerable.Range(0, n * n).Sum(i => board.Skip(i + 1).Count(t => board[i] > t)) % 2 == 0, "odd shuffle " + seed);
            }
        // Slots are a thousandth of the texture height apart.
        Design(3, 7, 1024);
        Assert.Equal(new Vector3(1.024f, -1.024f), Named("Empty Space").position);
        Assert.Empty(Host.Exceptions);
    }

    // Inventions: the patent puzzle

    // The prefabs: blueprint, invention, pieces (piece i right at i * 90 degrees), mounting space.
    static void Inventions(byte invention)
    {
        MobileInput input = Open("Inventions", 1);
        string prefab = "Prefabs/Invention" + invention;
        Host.RegisterPrefab(prefab + "Blueprint", Host.NewPrefab("Blueprint"));
        Host.RegisterPrefab(prefab, Host.NewPrefab("Invention"));
        for (int i = 0; i < invention + 3; i++)
        {
            GameObject piece = Host.NewPrefab("Piece");
            piece.layer = 8;
            piece.AddComponent<BoxCollider2D>();
            piece.AddComponent<Placement>().correctRot = i * 90 % 360;
            Host.RegisterPrefab(prefab + "Piece" + i, piece);
        }
        GameObject space = Host.NewPrefab("Space");
        space.tag = "Space";
        space.AddComponent<BoxCollider2D>();
        GameObject pieces = Go("Pieces");
        pieces.AddComponent<AudioSource>();
        PatentWinVerification win = Add<PatentWinVerification>(pieces);
        win.timeShowScore = 1; win.verificationTime = 0.5f; win.completionScore = 1000; win.winSound = new AudioClip();
        Go("Mounting Spaces");
        CreateInventionPieces create = Go("Game Logic").AddComponent<CreateInventionPieces>();
        create.MountingSpace = space.transform; create.inventionNumber = invention;
        DraggingPiece drag = create.gameObject.AddComponent<DraggingPiece>();
        drag.maxDistToSnap = 1; drag.pieceMask = 1 << 8;
        input.touchStartFunctions.AddListener(drag.DragStarted);
        input.dragFunctions.AddListener(drag.Drag);
        input.dragEndFunctions.AddListener(drag.DragEnd);
        input.tapFunctions.AddListener(drag.RotatePiece);
        Play();
    }

    // A third of a second from one point to another.
    static void Drag(Vector3 from, Vector3 to)
    {
        for (int i = 0; i <= 21; i++)
        {
            Host.Touch(new Touch { position = At(Vector3.Lerp(from, to, i / 20f)), phase = i == 0 ? TouchPhase.Began : i > 20 ? TouchPhase.Ended : TouchPhase.Moved });
            Host.Step();
        }
    }

    static int Turn(Transform piece) { TapAt(piece.position); return Mathf.RoundToInt(piece.eulerAngles.z); }

    // Won about 82 s after the tutorial: of 30 s (3 pieces) x1.5, of 60 s x2, of 120 s x3.
    // Spaces are 2 apart, pieces snap within 1 unit.
    [Theory]
    [InlineData(0, 1.5f)]
    [InlineData(1, 2)]
    [InlineData(2, 3)]
    public void InventionBuiltByDragsAndTapsWinsByItsTimeRatio(byte invention, float multiplier)
    {
        Inventions(invention);
        Transform[] pieces = Children("Pieces");
        var xml = System.Xml.Linq.XDocument.Load(Application.streamingAssetsPath + "/PatentMinigame/inventions.xml").Root.Elements().ElementAt(invention).Elements();
        Assert.Equal(xml.Select(s => new Vector3((float)s.Element("x"), (float)s.Element("y"))), Children("Mounting Spaces").Select(s => s.position));
        Assert.Equal(invention + 3, pieces.Length);
        Assert.All(pieces, p => Assert.Contains(Mathf.RoundToInt(p.eulerAngles.z), new[] { 0, 90, 180 }));
        Assert.NotNull(GameObject.Find("InventionBluePrint"));
        Text tutorial = GameSettings.tutorialScript.tutorialText;
        Assert.Equal("Drag each piece to its place and tap it to turn it.", tutorial.text);
        Drag(pieces[0].position, new Vector3(-1, 2));
        Assert.Equal(new Vector3(-2, -2), pieces[0].position);
        Host.Run(2);
        Assert.Equal("Follow the blueprint to build the invention.", tutorial.text);
        Host.Run(2 + 80);
        // Out of every space's reach, a piece stays where it is dropped.
        Drag(pieces[0].position, new Vector3(-2, -0.8f));
        Assert.Equal(-0.8f, pieces[0].position.y, 3);
        // A drag from the empty board to a space moves no piece.
        Drag(new Vector3(4, 0), Children("Mounting Spaces")[0].position);
        Assert.Equal(-0.8f, pieces[0].position.y, 3);
        foreach (Transform piece in pieces)
        {
            Placement placement = piece.GetComponent<Placement>();
            // A hair off its angle, as the engine reads angles back.
            piece.Rotate(0, 0, -0.00002f);
            Drag(piece.position, placement.place.transform.position + new Vector3(0.8f, -0.2f));
            Assert.Equal(placement.place.transform.position, piece.position);
            for (int t = 0; t < 4 && Mathf.RoundToInt(piece.eulerAngles.z) != (piece == pieces[0] ? 90 : placement.correctRot); t++) Turn(piece);
        }
        pieces[1].Rotate(0, 0, -0.00002f);
        // Piece 0, right at 0 degrees, is in its space at 90.
        Host.Run(1);
        Assert.False(Shown("WinUI"));
        Assert.Equal(new[] { 180, 270, 0 }, new[] { Turn(pieces[0]), Turn(pieces[0]), Turn(pieces[0]) });
        Won(1000 * multiplier);
        Assert.Matches("^Time: 01:2\\d$", Txt("TimeSText").text);
        Assert.Equal(new Vector3(0, 1.7f), GameObject.Find("Invention(Clone)").transform.position);
        Continues(1, 1000 * multiplier);
    }

    // The spaces' file, read on a device whose decimal separator is a comma.
    [Fact]
    public void InventionSpacesAreReadInAnyCulture()
    {
        string path = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(path, "<inventions><invention><space><x>1.5</x><y>-2.25</y></space></invention></inventions>");
        CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ","; comma.NumberFormat.NumberGroupSeparator = ".";
        var inventions = new List<List<float[]>>();
        try { CultureInfo.CurrentCulture = comma; new InventionParse(path, inventions); }
        finally { CultureInfo.CurrentCulture = culture; System.IO.File.Delete(path); }
        Assert.Equal(new[] { 1.5f, -2.25f }, inventions[0][0]);
    }

    // Copyright: the notes

    // Strings at x -3, -1, 1, 3 moving down 5 per second with their notes; the zone from y -4 to
    // -2, the view from -5 to 5.
    static GenerateNotes Copyright()
    {
        MobileInput input = Open("Copyright", 2);
        GameObject strings = Go("Strings");
        strings.AddComponent<MoveObject>().speed = new Vector3(0, -5);
        Go("Piano Notes").AddComponent<AudioSource>();
        GameObject logic = Go("Game Logic"), note = Host.NewPrefab("Note");
        DetectOutsideFrustum detect = logic.AddComponent<DetectOutsideFrustum>();
        detect.checkUnder = true; detect.positionTolerance = 1;
        note.layer = 10;
        note.AddComponent<BoxCollider2D>();
        ObjectPooler pooler = logic.AddComponent<ObjectPooler>();
        GenerateNotes notes = Add<GenerateNotes>(logic);
        for (int i = 0; i < 4; i++)
        {
            pooler.pooledObjectsKeys.Add("Note" + i);
            pooler.pooledObjectsPrefabs.Add(note);
            pooler.pooledObjectsParents.Add(Go("Notes" + i, strings).transform);
            pooler.pooledAmounts.Add(3);
            notes.sounds.Add(new AudioClip());
        }
        notes.noteScore = 50; notes.distanceBetweenStrings = 2; notes.numberStrings = 4; notes.noteDistanceY = 1;
        notes.notesMask = 1 << 10; notes.notesGenerationTime = 0.2f; notes.generationTime = 10; notes.timeShowScore = 1; notes.tutorialTime = 2;
        (notes.zoneStart = Go("Zone Start").transform).position = new Vector3(0, -4);
        (notes.zoneEnd = Go("Zone End").transform).position = new Vector3(0, -2);
        notes.music = Sound("Background Music");
        input.tapFunctions.AddListener(notes.TouchCollision);
        Play();
        return notes;
    }

    static Transform[] Notes() { return Enumerable.Range(0, 4).SelectMany(i => Children("Notes" + i)).ToArray(); }

    // Waits for an active note between the heights.
    static Vector3 NoteBetween(float low, float high)
    {
        for (; ; Host.Step())
            foreach (Transform n in Notes())
                if (n.gameObject.activeSelf && n.position.y > low && n.position.y < high) return n.position;
    }

    [Fact]
    public void NotesTappedInTheZoneCountUntilGenerationTimeEnds()
    {
        GenerateNotes game = Copyright();
        float start = Time.time;
        Assert.Equal("Tap the notes when they reach the zone to play the music.", GameSettings.tutorialScript.tutorialText.text);
        Host.Run(1.9f);
        Assert.DoesNotContain(Notes(), n => n.gameObject.activeSelf);
        // Taps on notes above and under the zone, and in the zone beside the notes, count nothing.
        TapAt(NoteBetween(-1.5f, -0.5f));
        TapAt(NoteBetween(-4.8f, -4.3f));
        TapAt(new Vector3(0, -3));
        List<AudioClip> played = new List<AudioClip>();
        for (int i = 0; i < 3; i++)
        {
            Vector3 at = NoteBetween(-3.5f, -2.5f);
            TapAt(at);
            // Hidden (the pool may bring it back at the top at once).
            Assert.DoesNotContain(Notes(), n => n.gameObject.activeSelf && Vector3.Distance(n.position, at) < 0.5f);
            played.Add(game.sounds[Mathf.RoundToInt(at.x / 2 + 1.5f)]);
        }
        Assert.Equal(played, Sound("Piano Notes").playedOnce);
        Host.Run(start + 11.9f - Time.time);
        Assert.False(Shown("WinUI"));
        Host.Run(0.2f);
        Assert.Equal("Notes: 3", Txt("NotesText").text);
        Won(150);
        // While playing, notes more than positionTolerance under the view are culled at each check
        // (every 0.5 s, 2.5 of fall); the checks stop at the end.
        Assert.All(Notes(), n => Assert.True(n.gameObject.activeSelf ? n.position.y > -8.5f : n.position.y < -6));
        Continues(2, 150);
    }

    // TradeMark: the colouring

    static Color Part(int part) { return Named("Part" + part).GetComponent<Renderer>().material.color; }
    static void Paint(int colour, float x, float y = 0)
    {
        Named("Colour" + colour).GetComponent<Button>().onClick.Invoke();
        TapAt(new Vector3(x, y));
    }

    // Parts of the logo at x -2, 0, 2, part i right in colour i of the palette buttons.
    [Fact]
    public void PartsPaintedInTheirColoursWinAfterAWrongOneIsMended()
    {
        Color[] palette = { Color.red, Color.blue, new Color(1, 0.92f, 0.016f) };
        MobileInput input = Open("TradeMark", 3);
        Stage.Text("MidScreenTextTutorial", Go("MenuPanel"));
        ColorChange paint = Go("Game Logic").AddComponent<ColorChange>();
        paint.partsMask = 1 << 8;
        GameObject logo = Go("Logo");
        for (int i = 0; i < 3; i++)
        {
            GameObject part = Go("Part" + i, logo);
            part.transform.position = new Vector3(2 * i - 2, 0);
            part.layer = 8;
            part.AddComponent<SpriteRenderer>();
            part.AddComponent<BoxCollider2D>();
            part.AddComponent<ColorRight>().rightColor = palette[i];
            Image button = Go("Colour" + i).AddComponent<Image>();
            button.color = palette[i];
            button.gameObject.AddComponent<Button>().onClick.AddListener(() => paint.ChooseColor(button));
        }
        TradeMarkWinVerification win = Add<TradeMarkWinVerification>(logo);
        win.timeShowScore = 1; win.verificationTime = 0.5f; win.minTime = 30; win.completionScore = 1000;
        input.tapFunctions.AddListener(paint.Paint);
        Play();
        Assert.Equal("Paint each part of the logo with its right colour.", Txt("MidScreenTextTutorial").text);
        Paint(0, -2);
        Assert.Equal(Color.white, Part(0));
        Host.Run(3);
        Assert.False(Shown("MenuPanel"));
        Paint(1, -2);
        Paint(2, -1);
        Assert.Equal(new[] { Color.blue, Color.white, Color.white }, new[] { Part(0), Part(1), Part(2) });
        Paint(2, 2, 0.4f);
        Paint(1, 0, -0.4f);
        Host.Run(1);
        Assert.False(Shown("WinUI"));
        Paint(0, -2);
        Won(3000);
        Assert.Matches("^Time: 00:0[1-3]$", Txt("TimeSText").text);
        Assert.True(Sound("Win Sound").isPlaying && Sound("Background Music").mute);
        Continues(3, 3000);
    }

    // The games above ask for them in English.
    [Fact]
    public void EveryKeyTheMiniGamesAskForIsInPortugueseToo()
    {
        Stage.Reset("Design");
        PlayerPrefs.SetInt("SelectedLanguage", 1);
        UILanguage strings = FirstScene.Build().GetComponent<UILanguage>();
        Assert.All("DesignInstructions victory continue time moves notes score skip piecesInstructions diagramInstructions copyrightInstructions tradeMarkInstructions".Split(' '),
            key => Assert.NotNull(strings.GetString(key)));
    }
}
