/*
 * Sets the quality level to highSettings and loads sceneName asynchronously. Once loading
 * completes, it destroys the loading screen if one is assigned.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Norreno Studios/Utils/Loader")]
public class Loader : MonoBehaviour
{
	public GameObject loadingScreen;

	public string sceneName = "GameScene";

	public int lowSettings;

	public int highSettings = 1;

	private IEnumerator Start()
	{
		this.QualityOnPC();
		AsyncOperation async = Application.LoadLevelAsync(this.sceneName);
		yield return async;
		if (this.loadingScreen)
		{
			UnityEngine.Object.Destroy(this.loadingScreen);
		}
		Debug.Log("Loading complete");
		yield break;
	}

	public void QualityOnPC()
	{
		// Passing true applies expensive changes such as anti-aliasing at once.
		QualitySettings.SetQualityLevel(this.highSettings, true);
	}
}
