/*
 * Drives one letter piece from a held preview to a placed shape, and tracks whether it sits on its
 * objective. GameManager creates it under the cursor and calls Freeze, then calls Drop when it is
 * placed. After a drop, the first character it bumps into becomes its parent through Snap. Each
 * physics step spent overlapping an objective trigger adds one to curFramesBeforeWin, and each
 * in-game step away from every objective takes one off. Update turns that count into a color, and
 * calls CharacterCompleted or CharacterNotCompleted on GameManager when the done state flips.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Character : MonoBehaviour
{
    /// <summary>
    /// Physics steps of overlap needed to count as done, which is 2.4 seconds at Unity's default
    /// 0.02 s fixed step. It is a float so that updateColor's division yields a fraction.
    /// </summary>
    const float numFramesBeforeWin = 2 * 60;
    /// <summary>
    /// Progress toward done, kept between 0 and numFramesBeforeWin: collideWithObjective raises it
    /// and caps it, and FixedUpdate lowers it only while it is above 0.
    /// </summary>
    float curFramesBeforeWin;

    public bool isObjective = false;
    public bool isStatic = false;

    public Material outlineMaterial;
    public Material normalMaterial;

    public CharacterConfig config;

    public GameManager gameManager;
    public bool isSnapped;
    public bool isDropped = false;

    public bool isDone = false;

    /// <summary>
    /// The character this one is parented to; Snap checks it on the other piece so two characters
    /// never parent each other.
    /// </summary>
    Character snappedWith;
    /// <summary>
    /// Set by trigger callbacks during a step and cleared at the end of the next FixedUpdate, so it
    /// only tells whether the last step found an objective.
    /// </summary>
    bool onObjective;

    private void Awake()
    {
        initColor();
        initPhysics();

        // If both isObjective and isStatic are set, the objective setup is used.
        if (isObjective)
        {
            SetObjective();
        }
        else if (isStatic)
        {
            SetStatic();
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Runs before the step's trigger callbacks, as in Cursor: a step spent in game off every
    /// objective takes one back from the progress.
    /// </summary>
    private void FixedUpdate()
    {
        if (!onObjective && curFramesBeforeWin > 0 && gameManager.isInGame) dontCollideWithObjective();
        onObjective = false;
    }

    private void Update()
    {
        updateColor();
        // A piece is done only at the full count; at 119 of 120 it is not. The isDone checks make
        // each notification fire once per transition rather than every frame.
        if (numFramesBeforeWin <= curFramesBeforeWin)
        {
            if (!isDone)
            {
                gameManager.CharacterCompleted(this);
            }
            isDone = true;
        }
        else
        {
            if (isDone)
            {
                gameManager.CharacterNotCompleted(this);
            }
            isDone = false;
        }
    }

    public void Init()
    {
    }

    public void InitScale()
    {
        transform.localScale = Vector3.one * .5f;
    }

    void initColor()
    {
        GetComponent<SpriteRenderer>().color = config.colorDefault;
    }

    void initPhysics()
    {
        GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        GetComponent<Rigidbody2D>().sleepMode = RigidbodySleepMode2D.NeverSleep;
    }

    /// <summary>
    /// Static pieces show as validated and disable this component, so Update and FixedUpdate stop
    /// running and their progress never changes.
    /// </summary>
    public void SetStatic()
    {
        Debug.Log(name + " SetStatic");
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        changeMaterial(normalMaterial);

        GetComponent<SpriteRenderer>().color = config.colorValidated;
        enabled = false;
    }

    /// <summary>
    /// Objectives become faint kinematic triggers that other pieces overlap instead of striking.
    /// </summary>
    public void SetObjective()
    {
        Debug.Log(name + " SetObjective");

        GetComponent<PolygonCollider2D>().isTrigger = true;
        GetComponent<Rigidbody2D>().isKinematic = true;
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, .2f);

        changeMaterial(normalMaterial);
    }

    /// <summary>
    /// Turns the held preview into a real physics piece. Local angles are saved before reparenting
    /// to the container and restored after it, and the body's rotation is set from the same z angle
    /// so physics agrees with the transform. Cancelling tweens stops Freeze's scale bounce before
    /// InitScale fixes the size at 0.5.
    /// </summary>
    public void Drop()
    {
        isDropped = true;

        var localAngles = transform.localEulerAngles;
        Debug.Log("Drop char " + transform.localEulerAngles);
        transform.parent = gameManager.container;
        transform.localEulerAngles = localAngles;

        GetComponent<PolygonCollider2D>().enabled = true;
        GetComponent<PolygonCollider2D>().isTrigger = false;
        GetComponent<Rigidbody2D>().isKinematic = false;

        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1f);

        GetComponent<Rigidbody2D>().MoveRotation(localAngles.z);
        transform.localEulerAngles = localAngles;

        changeMaterial(normalMaterial);

        Debug.Log("Drop char " + transform.localEulerAngles);

        LeanTween.cancel(gameObject);

        InitScale();
    }

    /// <summary>
    /// Sets the preview state while the piece follows the cursor: it is kinematic with its collider
    /// off so it touches nothing, and drawn black with the outline material. From the 0.5 scale set
    /// by CreateCharacter it drops to 0.25 and bounces back to 0.5 over 0.3 seconds.
    /// </summary>
    public void Freeze()
    {
        Debug.Log("Freeze char");
        GetComponent<Rigidbody2D>().isKinematic = true;
        GetComponent<PolygonCollider2D>().enabled = false;
        GetComponent<SpriteRenderer>().color = new Color(0.12f, 0.12f, 0.12f, 1f);
        GetComponent<SpriteRenderer>().color = Color.black;

        changeMaterial(outlineMaterial);

        var selfScale = transform.localScale;
        transform.localScale = transform.localScale * .5f;

        LeanTween.scale(gameObject, selfScale, .3f).setEaseOutBounce();

    }

    public void AlreadyExists()
    {
        // Flashes toward colorNotValidated and back, used when the player asks for a letter that
        // is already placed.
        LeanTween.color(gameObject, config.colorNotValidated, .3f).setLoopPingPong(2);
    }

    /// <summary>
    /// Grows by 0.2 per second on each axis and snaps to 1 once x passes 1; starting from 0.5, that
    /// takes 2.5 seconds.
    /// </summary>
    public void IncreaseSize()
    {
        transform.localScale += new Vector3(.2f, .2f, .2f) * Time.deltaTime;
        if (transform.localScale.x > 1) transform.localScale = Vector3.one;
    }

    void changeMaterial(Material mat)
    {
        GetComponent<SpriteRenderer>().material = mat;
    }

    /// <summary>
    /// Parents this piece to the one it hit so it moves with it, skipping the case where that piece
    /// is already parented to this one. Non-arrow pieces lose their Rigidbody2D so they ride along
    /// with the parent. Arrows keep theirs for the FixedJoint2D set up in Arrow.Snap.
    /// </summary>
    public void Snap(Character charToSnap)
    {
        isSnapped = true;
        if (charToSnap.snappedWith != this)
        {
            transform.parent = charToSnap.transform;
            snappedWith = charToSnap;
            if (!GetComponent<Arrow>()) Destroy(GetComponent<Rigidbody2D>());
        }
    }

    //Mouse
    public void OnMouseEnter()
    {
    }

    public void OnMouseUpAsButton()
    {
    }

    public void OnMouseDown()
    {
    }

    //Collides
    public void OnCollisionEnter2D(Collision2D collision)
    {

        // Only a dropped piece that is not yet snapped attaches, and only to the first character
        // it touches.
        if (collision.gameObject.GetComponent<Character>() && !isSnapped && isDropped)
        {
            Snap(collision.gameObject.GetComponent<Character>());
            if (GetComponent<Arrow>())
            {
                GetComponent<Arrow>().Snap(collision.gameObject.GetComponent<Character>());
            }
        }
    }

    public void OnCollisionStay2D(Collision2D collision)
    {
    }
    public void OnCollisionExit2D(Collision2D collision)
    {

    }

    public void OnTriggerExit2D(Collider2D collision)
    {

    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        // Arrows never count toward an objective.
        if (!GetComponent<Arrow>())
        {
            testCollideWithObjective(collision);
        }
    }

    void testCollideWithObjective(Collider2D collision)
    {
        if (collision.GetComponent<Character>() && collision.GetComponent<Character>().isObjective)
        {
            collideWithObjective(collision.GetComponent<Character>());
        }
    }

    void collideWithObjective(Character c)
    {
        onObjective = true;
        curFramesBeforeWin++;
        // The cap means that leaving the objective later starts the countdown from exactly 120.
        if (curFramesBeforeWin > numFramesBeforeWin) curFramesBeforeWin = numFramesBeforeWin;
    }

    void dontCollideWithObjective()
    {
        curFramesBeforeWin--;
    }

    void updateColor()
    {
        // At 0 the current color is left as it is. At 60 of 120 the color is halfway between
        // colorDefault and colorValidated.
        if (curFramesBeforeWin > 0)
        {
            GetComponent<SpriteRenderer>().color = Color.Lerp(config.colorDefault, config.colorValidated, curFramesBeforeWin / numFramesBeforeWin);
        }
    }
}
