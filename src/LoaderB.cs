/*
 * Logs, then loads the level named levelName as soon as it starts.
 */
using UnityEngine;

public class LoaderB : MonoBehaviour
{
	public string levelName;

	private void Start()
	{
		Debug.Log("LoaderB: about to load " + this.levelName + "...");
		Application.LoadLevel(this.levelName);
	}
}
