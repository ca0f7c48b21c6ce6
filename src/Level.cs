/*
 * Shows and hides one level's content and registers its pieces with the GameManager singleton.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level : MonoBehaviour
{
	// Start is called before the first frame update
		public	CanvasGroup canvas;
	void Start()
    {
		
    }

    // Update is called once per frame
    void Update()
    {
        
    }

	/// <summary>
	/// Runs when StartGame activates the level copy. It fades the canvas in over one second, turns
	/// on areas, tutorial objects and objectives matched by name or flag, and gives each character
	/// the GameManager. Pieces that are neither static nor objectives are written into
	/// usedCharacters by name through the indexer, which overwrites rather than throwing on a name
	/// already there.
	/// </summary>
	void OnEnable(){
		if (canvas != null) {
			LeanTween.cancel (canvas.gameObject);
			LeanTween.alphaCanvas (canvas, 1, 1);
		}

		foreach (Transform t in transform) {
			if (t.name.Contains ("Area"))
				t.gameObject.SetActive (true);
			if (t.name.Contains ("tuto"))
				t.gameObject.SetActive (true);
			if (t.GetComponent<Character> () && t.GetComponent<Character>().isObjective) 
				t.gameObject.SetActive (true);
			if (t.GetComponent<Character> ()) {
				t.GetComponent<Character> ().gameManager = GameManager.instance;
			}
			if (t.GetComponent<Character> () && !t.GetComponent<Character>().isStatic) 
				if (!t.GetComponent<Character>().isObjective)
				GameManager.instance.usedCharacters [t.name] = t.GetComponent<Character>();
		}
	}

	/// <summary>
	/// Called from Win: fades the canvas out and hides the areas, objectives and tutorial objects,
	/// so only the placed pieces remain.
	/// </summary>
	public void LevelDone(){
		
		if (canvas != null) {
			LeanTween.cancel (canvas.gameObject);
			LeanTween.alphaCanvas (canvas, 0, 1);
		}

		foreach (Transform t in transform) {
			if (t.name.Contains ("Area"))
				t.gameObject.SetActive (false);
			if (t.GetComponent<Character> () && t.GetComponent<Character>().isObjective) 
				t.gameObject.SetActive (false);
			if (t.name.Contains ("tuto"))
				t.gameObject.SetActive (false);
		}
	}
}
