// The Menu and Game scenes, built in code as their scene files would hold them, with blank placeholder art.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>What each Menu button's onClick calls, by the button's name.</summary>
    public static readonly Dictionary<string, Action> taps = new();

    public static void Register()
    {
        SceneManager.scenes["Menu"] = BuildMenu;
        SceneManager.scenes["Game"] = BuildGame;
    }

    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float width = 1, float height = 1, params Type[] types)
    {
        var g = new GameObject(name, types);
        if (parent) g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        g.transform.localScale = new Vector3(width, height, 1);
        return g;
    }

    static Text MakeText(string name, Transform parent, string text, float y = 0)
    {
        var t = Make(name, parent, 0, y, types: typeof(RectTransform)).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static void BuildMenu()
    {
        taps.Clear();
        var menu = Make("Menu", null).AddComponent<Menu>();
        for (int i = 0; i < 2; i++)
        {
            var level = i;
            var button = MakeButton("Level" + i, i);
            button.AddComponent<BtnLevel>().colorDone = new Color(0, .8f, 0);
            taps[button.name] = () => menu.TapLevel(level);
        }
        taps[MakeButton("Twitter", 2).name] = menu.TapTwitter;
    }

    static GameObject MakeButton(string name, float x)
    {
        var button = Make(name, null, x, 0, types: typeof(RectTransform));
        button.AddComponent<Image>();
        MakeText("Text", button.transform, name);
        return button;
    }

    static void BuildGame()
    {
        taps.Clear();
        Make("Main Camera", null).AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        var manager = Make("GameManager", null).AddComponent<GameManager>();
        manager.allCharacters = new CharacterDictionnary();
        manager.usedCharacters = new CharacterDictionnary();
        manager.objectiveCharacters = new CharacterDictionnary();

        var cursor = Make("Cursor", null);
        cursor.tag = "Cursor";
        cursor.AddComponent<SpriteRenderer>();
        cursor.AddComponent<PolygonCollider2D>().isTrigger = true;
        cursor.AddComponent<Rigidbody2D>().isKinematic = true;
        manager.cursor = cursor.AddComponent<Cursor>();
        manager.cursor.gameManager = manager;
        manager.cursor.addSprite = new Sprite { name = "add" };
        manager.cursor.prohibedSprite = new Sprite { name = "prohibed" };

        manager.container = Make("Container", null).transform;
        manager.message = MakeText("Message", null, "", 2);
        manager.message.color.a = 0;

        var prefabs = Make("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);
        var feedback = Make("Feedback", prefabs);
        feedback.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "feedback" };
        manager.feedback = feedback.AddComponent<Feedback>();

        var config = new CharacterConfig { name = "CharacterConfig", colorDefault = Color.white, colorValidated = new Color(0, .8f, 0), colorNotValidated = new Color(1, 0, 0) };
        var normal = new Material { name = "normal" };
        var outline = new Material { name = "outline" };
        Character MakePiece(string key, Transform parent, float x = 0, float y = 0)
        {
            var g = Make(key, parent, x, y, .5f, .5f);
            g.AddComponent<SpriteRenderer>().sprite = new Sprite { name = key };
            g.AddComponent<PolygonCollider2D>();
            g.AddComponent<Rigidbody2D>();
            var c = g.AddComponent<Character>();
            c.config = config;
            c.normalMaterial = normal;
            c.outlineMaterial = outline;
            return c;
        }
        for (var key = KeyCode.A; key <= KeyCode.LeftArrow; key++)
        {
            var piece = MakePiece(key.ToString(), prefabs);
            if (key > KeyCode.Z)
            {
                piece.gameObject.AddComponent<FixedJoint2D>();
                piece.gameObject.AddComponent<Arrow>().colorSnap = new Color(0, 0, 1);
            }
            manager.allCharacters[piece.name] = piece;
        }

        // Each template: an "Area" frame, objectives and a "tuto" text, hidden until Level.OnEnable shows them.
        Level MakeLevel(int id, string tuto, params string[] objectives)
        {
            var level = Make("Level" + id, null).AddComponent<Level>();
            var area = Make("Area", level.transform, 1, .5f, 4, 2);
            area.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "frame" };
            area.AddComponent<PolygonCollider2D>().isTrigger = true;
            area.AddComponent<Area>();
            area.SetActive(false);
            for (int i = 0; i < objectives.Length; i++)
            {
                var objective = MakePiece(objectives[i], level.transform, 1 - i, .5f);
                objective.isObjective = true;
                objective.gameObject.SetActive(false);
            }
            MakeText("tuto", level.transform, tuto, -1).gameObject.SetActive(false);
            level.gameObject.SetActive(false);
            return level;
        }
        var level0 = MakeLevel(0, "Type A over the frame, then click", "A");
        MakePiece("S", level0.transform, 1.6f, .5f).isStatic = true;
        var level1 = MakeLevel(1, "Fill B and C", "C", "B");
        level1.canvas = level1.transform.Find("tuto").gameObject.AddComponent<CanvasGroup>();
        level1.canvas.alpha = 0;
        manager.levels = new[] { level0, level1 };
    }
}
