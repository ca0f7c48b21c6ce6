/*
 * Flags the cursor as over a placement area. While a collider tagged "Cursor" stays inside this
 * trigger, each physics step sets that Cursor's inArea to true. Cursor.FixedUpdate reads the flag
 * and clears it, so the flag lapses one step after the cursor leaves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Area : MonoBehaviour
{
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
    }

    void OnCollisionStay2D(Collision2D collision)
    {
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
    }

    void OnTriggerStay2D(Collider2D collision)
    {

        if (collision.gameObject.tag == "Cursor")
        {
            collision.gameObject.GetComponent<Cursor>().inArea = true;
        }

    }
}
