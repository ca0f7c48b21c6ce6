/*
 * Fixes a dropped arrow to whatever it hits. Snap welds it to the other character's Rigidbody2D
 * through its FixedJoint2D, makes its collider a trigger so it stops pushing, and tints it
 * colorSnap.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Arrow : MonoBehaviour
{
    public Color colorSnap;

    public float coefForce = 1.5f;

    private void Start()
    {
    }

    public void Init()
    {
        Debug.Log("Init: " + name);
    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void Snap(Character character)
    {
        GetComponent<FixedJoint2D>().connectedBody = character.GetComponent<Rigidbody2D>();
        GetComponent<PolygonCollider2D>().isTrigger = true;

        GetComponent<SpriteRenderer>().color = colorSnap;
    }
}
