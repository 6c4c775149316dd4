/*
 * Logs each pause and resume of the application, and runs Init on Awake and again on every resume.
 */
using UnityEngine;

public class FocusManager : MonoBehaviour {

	// Use this for initialization
	public void Awake () {
        Init();
	}

    public void OnApplicationPause(bool pause)
    {
        if (pause) {
            Debug.Log("lost focus");
        }
        else {
            Debug.Log("gain focus");
            Init();
        }
    }

    private void Init()
    {
    }
}
