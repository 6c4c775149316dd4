/*
 * Draws a 200-by-90 button, centred near the bottom of the screen, that loads the level named by
 * sceneName.
 */
using UnityEngine;

public class SceneChanger : MonoBehaviour {
	public string sceneName;

	void OnGUI () {
		if(GUI.Button(new Rect(Screen.width/2 - 100, Screen.height - 100, 200, 90),"CHANGE SCENE")) {
			Application.LoadLevel(sceneName);
		}
	}
}
