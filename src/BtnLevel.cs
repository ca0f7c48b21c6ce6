/*
 * Paints a menu button as completed when PlayerPrefs holds 1 under the button's object name.
 * GameManager.Win stores that flag under "Level" plus the level id.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class BtnLevel : MonoBehaviour
{
    public Color colorDone;

    private void Start()
    {
        if (PlayerPrefs.GetInt(name) == 1)
        {
            GetComponent<Image>().color = colorDone;
            transform.Find("Text").GetComponent<Text>().color = Color.white;
        }

    }

    // Update is called once per frame
    private void Update()
    {
    }
}
