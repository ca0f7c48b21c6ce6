using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
		Screen.SetResolution (960, 540, false);
		UnityEngine.Cursor.visible = true;
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void TapTwitter(){
		Application.OpenURL ("https://twitter.com/example_gamedev");
	}
	public void TapLevel(int levelId){
		
		// Static, so the value survives loading the Game scene, where GameManager.Start reads it.
		GameManager.levelToLoad = levelId;
		SceneManager.LoadScene("Game");
	}
}
