using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in is static: one test at a time, each opening its scene afresh.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    GameManager game;

    static JobTests() => Scenes.Register();

    void Open(string scene)
    {
        GameManager.levelToLoad = -1;
        Runtime.Open(scene);
        Runtime.Step();
        game = Find<GameManager>();
    }

    static T Find<T>() => Runtime.All().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    static GameObject Find(string name) => Runtime.All().FirstOrDefault(g => g.name == name);

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Runtime.Step();
    }

    static void Mouse(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Runtime.Step();
    }

    static void Key(KeyCode key)
    {
        Input.keys.Add(key);
        Runtime.Step();
    }

    static void Click()
    {
        Input.click = true;
        Runtime.Step();
    }

    Transform Held() => game.cursor.transform.Cast<Transform>().SingleOrDefault();

    Character Drop(KeyCode key, float x, float y)
    {
        Mouse(x, y);
        Key(key);
        Click();
        return game.usedCharacters[key.ToString()];
    }

    static string Output(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    static Color ColorOf(Component c) => c.GetComponent<SpriteRenderer>().color;

    [Fact]
    public void MenuOpensWindowedWithTheSystemCursor()
    {
        UnityEngine.Cursor.visible = false;
        Assert.Contains("Screen.SetResolution 960x540 windowed", Output(() => Open("Menu")));
        Assert.True(UnityEngine.Cursor.visible);
    }

    [Fact]
    public void CompletedLevelButtonsShowDone()
    {
        PlayerPrefs.SetInt("Level0", 0);
        PlayerPrefs.SetInt("Level1", 1);
        Open("Menu");
        var done = Find("Level1");
        Assert.Equal(done.GetComponent<BtnLevel>().colorDone, done.GetComponent<Image>().color);
        Assert.Equal(Color.white, done.transform.Find("Text").GetComponent<Text>().color);
        Assert.Equal(Color.white, Find("Level0").GetComponent<Image>().color);
    }

    [Fact]
    public void LevelButtonStartsThatLevelAndFadesItsCanvasIn()
    {
        Open("Menu");
        Scenes.taps["Level1"]();
        Frames(62);
        game = Find<GameManager>();
        var level = game.container.Find("Level1(Clone)");
        Assert.NotNull(level);
        Assert.Equal(1, level.GetComponent<Level>().canvas.alpha);
    }

    [Fact]
    public void TwitterButtonOpensTheAuthorsPage()
    {
        Open("Menu");
        Assert.Contains("Application.OpenURL https://twitter.com/example_gamedev", Output(() => Scenes.taps["Twitter"]()));
    }

    [Fact]
    public void GameSceneOpenedDirectlyStartsTheTestLevel()
    {
        Open("Game");
        var level = game.container.Find("Level0(Clone)");
        Assert.All(new[] { "Area", "tuto", "A", "S" }, n => Assert.True(level.Find(n).gameObject.activeInHierarchy));
        Assert.Equal(new[] { "A" }, game.objectiveCharacters.Keys);
        Assert.Contains("S", game.usedCharacters.Keys);
        Assert.False(UnityEngine.Cursor.visible);
    }

    [Fact]
    public void CursorFollowsTheMouseAndShowsWhetherItIsOverTheArea()
    {
        Open("Game");
        Mouse(120, 50);
        Frames(1);
        Assert.Equal(new Vector3(1.2f, .5f, 0), game.cursor.transform.position);
        Assert.Equal(game.cursor.addSprite, game.cursor.GetComponent<SpriteRenderer>().sprite);
        Mouse(500, 400);
        Frames(2);
        Assert.Equal(game.cursor.prohibedSprite, game.cursor.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void KeyOverTheAreaPicksUpThatPieceAndANewKeyReplacesIt()
    {
        Open("Game");
        Mouse(120, 50);
        Key(KeyCode.A);
        var held = Held();
        Assert.Equal("A", held.name);
        Assert.Equal(Color.black, ColorOf(held));
        Assert.Equal("outline", held.GetComponent<SpriteRenderer>().material.name);
        Assert.True(held.localScale.x < .5f);
        Frames(18);
        Assert.Equal(.5f, held.localScale.x, 3);
        Key(KeyCode.UpArrow);
        Assert.False((bool)held);
        Assert.Equal("UpArrow", Held().name);
    }

    [Fact]
    public void UsedKeyShowsAMessageAndFlashesThePlacedPiece()
    {
        Open("Game");
        var s = game.container.Find("Level0(Clone)").Find("S").GetComponent<Character>();
        Mouse(120, 50);
        Key(KeyCode.S);
        Assert.Equal("The <b>S</b> already exists!", game.message.text);
        Assert.Null(Held());
        Frames(17);
        Assert.Equal(s.config.colorNotValidated.g, ColorOf(s).g, 2);
        Frames(150);
        Assert.Equal(1, game.message.color.a);
        Frames(80);
        Assert.Equal(0, game.message.color.a);
    }

    [Fact]
    public void ClickOverTheAreaDropsTheHeldPiece()
    {
        Open("Game");
        var a = Drop(KeyCode.A, 260, 120);
        Assert.Null(Held());
        Assert.Equal(game.container, a.transform.parent);
        Assert.Equal(new Vector3(2.6f, 1.2f, 0), a.transform.position);
        Assert.Equal(.5f, a.transform.localScale.x);
        Assert.False(a.GetComponent<PolygonCollider2D>().isTrigger || a.GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(a.GetComponent<PolygonCollider2D>().enabled);
        Assert.Equal("normal", a.GetComponent<SpriteRenderer>().material.name);
        game.DestroyCharacter(a);
        Key(KeyCode.A);
        Assert.Equal("A", Held().name);
    }

    [Fact]
    public void DroppedPieceSnapsToWhatItTouchesAndAnArrowPinsToIt()
    {
        Open("Game");
        var s = game.container.Find("Level0(Clone)").Find("S");
        var a = Drop(KeyCode.A, 120, 40);
        Frames(1);
        Assert.Equal(s, a.transform.parent);
        Assert.Null(a.GetComponent<Rigidbody2D>());
        var arrow = Drop(KeyCode.UpArrow, 200, 60);
        Frames(1);
        Assert.Equal(s, arrow.transform.parent);
        Assert.Equal(s.GetComponent<Rigidbody2D>(), arrow.GetComponent<FixedJoint2D>().connectedBody);
        Assert.Equal(arrow.GetComponent<Arrow>().colorSnap, ColorOf(arrow));
    }

    [Fact]
    public void PieceOverItsObjectiveFillsThenShowsFeedback()
    {
        Open("Game");
        var a = Drop(KeyCode.A, 100, 50);
        Frames(60);
        Assert.Equal(.5f, ColorOf(a).r, 1);
        Assert.False(a.isDone);
        Assert.Null(game.container.Find("Feedback(Clone)"));
        var at = a.transform.position;
        a.transform.position = new Vector3(2.6f, 1.2f, 0);
        Frames(30);
        Assert.True(ColorOf(a).r > .7f);
        a.transform.position = at;
        Frames(40);
        Frames(60);
        Assert.True(a.isDone);
        Assert.Equal(a.config.colorValidated, ColorOf(a));
        Assert.Equal(a.transform.position, game.container.Find("Feedback(Clone)").position);
    }

    [Fact]
    public void LevelIsWonOnceEveryObjectiveIsFilledThenTheMenuComesBack()
    {
        PlayerPrefs.SetInt("Level1", 0);
        Open("Menu");
        Scenes.taps["Level1"]();
        Frames(1);
        game = Find<GameManager>();
        Drop(KeyCode.C, 100, 50);
        Frames(125);
        Assert.Equal(1, game.numToWin);
        Assert.True(game.isInGame);
        Drop(KeyCode.B, 0, 60);
        Frames(125);
        Assert.Equal("Completed!", game.message.text);
        Assert.Equal(1, PlayerPrefs.GetInt("Level1"));
        Assert.True(UnityEngine.Cursor.visible);
        var level = game.container.Find("Level1(Clone)");
        Assert.All(new[] { "Area", "tuto", "B", "C" }, n => Assert.False(level.Find(n).gameObject.activeSelf));
        Frames(60);
        Assert.Equal(0, level.GetComponent<Level>().canvas.alpha);
        Frames(60);
        Assert.Null(Find<GameManager>());
        Assert.Equal(new Color(0, .8f, 0), Find("Level1").GetComponent<Image>().color);
    }

    [Fact]
    public void EscapeRestartsTheCurrentLevel()
    {
        Open("Game");
        var first = game.container.Find("Level0(Clone)");
        Drop(KeyCode.A, 260, 120);
        Key(KeyCode.Escape);
        Assert.False((bool)first);
        Assert.Equal(new[] { "Level0(Clone)" }, game.container.Cast<Transform>().Select(t => t.name));
        Assert.DoesNotContain("A", game.usedCharacters.Keys);
    }

    [Fact]
    public void KeysAndClicksAreSkippedOutsideTheAreaAndAtTheOrigin()
    {
        Open("Game");
        Mouse(500, 400);
        Key(KeyCode.A);
        Assert.Null(Held());
        Mouse(120, 50);
        Key(KeyCode.A);
        Mouse(500, 400);
        Click();
        Assert.NotNull(Held());
        Mouse(0, 0);
        Assert.False(game.cursor.gameObject.activeSelf);
        Key(KeyCode.B);
        Click();
        Assert.Empty(game.usedCharacters.Keys.Except(new[] { "S" }));
        Assert.Equal("A", Held().name);
    }

    [Fact]
    public void AnArrowNeverFillsAnObjective()
    {
        Open("Game");
        Drop(KeyCode.RightArrow, 100, 50);
        Frames(130);
        Assert.False(game.usedCharacters["RightArrow"].isDone);
        Assert.Equal(1, game.numToWin);
    }

    [Fact]
    public void TwoDroppedPiecesThatTouchNeverParentEachOtherBothWays()
    {
        Open("Game");
        var a = Drop(KeyCode.A, 260, 120).transform;
        var b = Drop(KeyCode.B, 260, 80).transform;
        Frames(1);
        Assert.True(a.parent == b ^ b.parent == a);
    }
}
