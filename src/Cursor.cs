/*
 * Sprite that follows the mouse and shows an add or a prohibited icon, depending on whether an
 * area trigger touched it in the last physics step. GameManager moves it and toggles its renderer,
 * and Area sets inArea.
 */
using UnityEngine;

public class Cursor : MonoBehaviour
{
    public GameManager gameManager;
    public Sprite addSprite;
    public Sprite prohibedSprite;

    public bool inArea = false;
    // Start is called before the first frame update
    private void Start()
    {

    }

    /// <summary>
    /// Runs before the step's trigger callbacks, so the sprite reflects the previous step and
    /// inArea is rebuilt from scratch on every step.
    /// </summary>
    private void FixedUpdate()
    {
        if (inArea)
        {
            setAddSpite();
        }
        if (!inArea)
        {
            setProhibedSprite();
        }
        inArea = false;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
    }

    public void HideCursor()
    {
        GetComponent<Renderer>().enabled = false;
    }
    public void ShowCursor()
    {
        GetComponent<Renderer>().enabled = true;
    }

    void setAddSpite()
    {
        if (GetComponent<SpriteRenderer>().sprite != addSprite)
            GetComponent<SpriteRenderer>().sprite = addSprite;
    }
    void setProhibedSprite()
    {
        if (GetComponent<SpriteRenderer>().sprite != prohibedSprite)
            GetComponent<SpriteRenderer>().sprite = prohibedSprite;
    }
}
