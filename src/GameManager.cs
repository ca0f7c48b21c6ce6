/*
 * Runs one level of the letter-placing game. StartGame clears the container, instantiates a copy
 * of the chosen level and fills the dictionaries of placed and objective characters. Each frame,
 * Update moves the cursor to the mouse, turns a letter or arrow key pressed over an area into a
 * held preview through AddCharacter, drops that preview on a left click, and calls checkCompleted.
 * Win stops input, marks the level done in PlayerPrefs and returns to the Menu scene after two
 * seconds unless clearGame cancels it first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;

[Serializable]
public class CharacterDictionnary : SerializableDictionary<string, Character>
{
}

public class GameManager : BFMonoBehaviour2D
{
    /// <summary>
    /// Set by Menu before this scene loads; -1 means the scene was opened directly, so testLevel is
    /// played.
    /// </summary>
    internal static int levelToLoad = -1;
    int curLevelId = 1;


    public static GameManager instance;
    public bool isInGame = false;

    public Cursor cursor;
    public Transform container;
    public Text message;

    /// <summary>
    /// Prefabs keyed by KeyCode name, such as "A" or "UpArrow", the same strings key.ToString()
    /// gives in AddCharacter.
    /// </summary>
    [SerializeField]
    public CharacterDictionnary allCharacters;//tous les personnages du jeu

    /// <summary>
    /// Placed and static pieces keyed by object name; a letter can be placed only while its name is
    /// absent from this dictionary.
    /// </summary>
    [SerializeField]
    public CharacterDictionnary usedCharacters;

    /// <summary>
    /// Objective pieces of the current level keyed by name. An objective is met when usedCharacters
    /// holds a done piece under the same name.
    /// </summary>
    [SerializeField]
    public CharacterDictionnary objectiveCharacters;

    [SerializeField]
    private Character letterSelected;

    [SerializeField]
    private KeyCode curKeyCode;

    [SerializeField]
    private Character curCharacter;

    public Feedback feedback;

    public Level[] levels;
    Level curLevel;

    public int testLevel;

    public int numToWin;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        if (levelToLoad == -1) StartGame(testLevel);
        else StartGame(levelToLoad);
    }
    /// <summary>
    /// Only these keys spawn pieces; the break below lets only the first key in this order that is
    /// pressed this frame count.
    /// </summary>
    private KeyCode[] desiredKeys = new KeyCode[]
        {
                KeyCode.A, KeyCode.B,KeyCode.C,KeyCode.D,KeyCode.E,
                KeyCode.F,KeyCode.G,KeyCode.H,KeyCode.I,KeyCode.J,
                KeyCode.K,KeyCode.L,KeyCode.M,KeyCode.N,KeyCode.O,
                KeyCode.P,KeyCode.Q,KeyCode.R,KeyCode.S,KeyCode.T,
                KeyCode.U,KeyCode.V,KeyCode.W,KeyCode.X,KeyCode.Y,KeyCode.Z,
                KeyCode.DownArrow,KeyCode.UpArrow,KeyCode.LeftArrow, KeyCode.RightArrow
        };
    // Update is called once per frame
    private void Update()
    {
        // Escape restarts the current level and skips the rest of the frame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            restart();
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            Debug.Log("BOUTON UP " + curCharacter + "  " + cursor.inArea);
        }

        cursor.transform.position = GetMousePosition2D();
        if (isInGame)
        {
            // A cursor exactly at the origin is treated as having no mouse position and is
            // deactivated, which also blocks the key and click handling below.
            if (cursor.transform.position.x == 0 && cursor.transform.position.y == 0 && cursor.transform.position.z == 0)
            {
                cursor.gameObject.SetActive(false);
            }
            else
            {
                cursor.gameObject.SetActive(true);
            }

            // The sprite cursor is shown only when nothing is held, since a held piece is drawn in
            // its place.
            cursor.HideCursor();
            if (cursor.gameObject.activeSelf)
            {
                foreach (var key in desiredKeys)
                {
                    if (Input.GetKeyDown(key) && cursor.inArea)
                    {
                        Debug.Log("curKeyCode: " + curKeyCode);
                        curKeyCode = key;
                        AddCharacter(curKeyCode);
                        break;
                    }
                }
                // The piece is registered under its name before Drop, so the same key is refused
                // from then on.
                if (curCharacter && Input.GetMouseButtonDown(0) && cursor.inArea)
                {
                    usedCharacters.Add(curCharacter.name, curCharacter);
                    curCharacter.Drop();
                    curCharacter = null;
                }
                if (curCharacter)
                {
                    cursor.HideCursor();
                }
                else
                {
                    cursor.ShowCursor();
                }
            }
            checkCompleted();
        }

    }

    public void StartGame(int levelId)
    {
        // Clearing first empties both dictionaries, so the Add calls below do not meet names left
        // over from the previous level.
        clearGame();

        ShowMessage("");

        curLevelId = levelId;

        isInGame = true;
        UnityEngine.Cursor.visible = false;
        // The source levels are deactivated, so the copy is created inactive. Its Level.OnEnable
        // then runs at the SetActive call below and registers the movable pieces before the loop
        // runs.
        foreach (Level level in levels) level.gameObject.SetActive(false);
        //level
        curLevel = Instantiate(levels[levelId].gameObject, container).GetComponent<Level>();
        curLevel.gameObject.SetActive(true);

        //Init
        foreach (Transform ch in curLevel.transform)
        {

            if (ch.GetComponent<Character>())
            {
                if (!ch.GetComponent<Character>().isObjective)
                {
                    // The ContainsKey check skips pieces that OnEnable already registered; static
                    // pieces are added only here.
                    if (!usedCharacters.ContainsKey(ch.name)) usedCharacters.Add(ch.name, ch.GetComponent<Character>());
                }
                else
                {
                    objectiveCharacters.Add(ch.name, ch.GetComponent<Character>());
                    // Objective scripts are disabled so they never count progress of their own.
                    ch.GetComponent<Character>().enabled = false;
                }
                ch.GetComponent<Character>().gameManager = this;
            }
        }

    }

    void checkCompleted()
    {
        // Counts the objectives still unmet: three objectives with two matching done pieces leave
        // numToWin at 1. With no objectives the count starts at 0, and the level is won on the
        // first in-game frame.
        var count = objectiveCharacters.Count;
        foreach (string key in objectiveCharacters.Keys)
        {
            if (usedCharacters.ContainsKey(key) && usedCharacters[key].isDone)
            {
                count--;
            }
        }

        numToWin = count;

        if (count == 0)
        {
            Win();
        }
    }

    public void CharacterCompleted(Character c) {
        Instantiate(feedback.gameObject, container).
            transform.position = c.transform.position;
    }
    public void CharacterNotCompleted(Character c)
    {
        Instantiate(feedback.gameObject, container).
            transform.position = c.transform.position;
    }

    void clearGame()
    {

        BFUtils.RemoveAllChildren(container.gameObject);
        // Drops Win's pending return to the menu.
        LeanTween.cancel(gameObject);

        //clear Characters
        usedCharacters.Clear();
        objectiveCharacters.Clear();
    }

    /// <summary>
    /// StopGame clears isInGame, so Update stops calling checkCompleted and Win runs once per level
    /// start.
    /// </summary>
    public void Win()
    {
        Debug.Log("Win");
        StopGame();
        ShowMessage("Completed!");
        message.text = "Completed!";



        // BtnLevel reads this key through the button's object name.
        PlayerPrefs.SetInt("Level" + curLevelId, 1);

        LeanTween.delayedCall(gameObject, 2, gotoMenu);

        cursor.HideCursor();
        UnityEngine.Cursor.visible = true;

        curLevel.LevelDone();
    }

    void gotoMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// StartGame clears the game again on its own; StopGame here only resets the flag and mouse
    /// visibility before the level restarts.
    /// </summary>
    void cheat(int levelId)
    {
        clearGame();

        StopGame();
        StartGame(levelId);
    }

    void restart()
    {
        cheat(curLevelId);
    }

    public void StopGame()
    {
        isInGame = false;
        UnityEngine.Cursor.visible = true;
    }

    /// <summary>
    /// Cancels any running fade on the label, fades it in over one second and sets the text. A
    /// positive delay schedules hideMessage to fade it out, such as the 3 seconds used for the
    /// duplicate-letter warning.
    /// </summary>
    public void ShowMessage(string text, float delay = 0)
    {
        LeanTween.cancel(message.GetComponent<RectTransform>());
        LeanTween.alphaText(message.GetComponent<RectTransform>(), 1, 1);

        message.text = text;

        if (delay > 0)
        {
            LeanTween.delayedCall(message.gameObject, delay, hideMessage);
        }

    }

    void hideMessage()
    {
        LeanTween.cancel(message.GetComponent<RectTransform>());
        LeanTween.alphaText(message.GetComponent<RectTransform>(), 0, 1);
    }

    public void ErrorCharacterAlreadyExists(string keyString)
    {
        ShowMessage("The <b>" + keyString + "</b> already exists!", 3);
    }


    /// <summary>
    /// Replaces any held preview with a new one for the key. If the key is already in
    /// usedCharacters, the method shows the warning and flashes the placed piece instead. If the
    /// key has no prefab in allCharacters, nothing is left held.
    /// </summary>
    public void AddCharacter(KeyCode key)
    {
        // DestroyImmediate removes the old preview at once, before a new one is created under the
        // cursor.
        if (curCharacter != null)
        {
            DestroyImmediate(curCharacter.gameObject);
            curCharacter = null;
        }

        var keyString = key.ToString();

        Debug.Log("Add: " + keyString + " " + allCharacters.ContainsKey(keyString).ToString());
        if (usedCharacters.ContainsKey(keyString))
        {
            ErrorCharacterAlreadyExists(keyString);

            usedCharacters[keyString].AlreadyExists();
            return;
        }

        //creation caractere
        if (allCharacters.ContainsKey(keyString))
        {

            curCharacter = CreateCharacter(keyString);

            curCharacter.transform.parent = cursor.transform;
            curCharacter.gameManager = this;
            // The name is set to the key so that lookups in usedCharacters and objectiveCharacters
            // match; Unity would otherwise give the clone a "(Clone)" suffix.
            curCharacter.name = keyString;

            curCharacter.Init();
            if (curCharacter.GetComponent<Arrow>()) curCharacter.GetComponent<Arrow>().Init();

            // Freeze leaves the piece unable to collide until Drop restores its collider.
            curCharacter.Freeze();

            curCharacter.transform.localPosition = Vector3.zero;

        }
    }

    public Character CreateCharacter(string keyString)
    {
        // Instantiated directly under the cursor at half scale; AddCharacter then sets its parent,
        // name and state.
        var ch = Instantiate(allCharacters[keyString].gameObject, cursor.transform).GetComponent<Character>();
        ch.InitScale();

        return ch;
    }

    public void DestroyCharacter(Character character)
    {
        // Removal is by name, so the object's name must still equal its key; it is read before the
        // object is destroyed.
        usedCharacters.Remove(character.name);
        DestroyImmediate(character.gameObject);
    }
}
