/*
 * Test panel that loads the same Environment assets in two ways: through Environment_AssetBundle
 * from the left-hand buttons and through Environment_Resources from the right-hand ones. Each load
 * button calls that loader's DisposeAll first, so the previous set is released before the next one
 * is requested.
 */
using UnityEngine;

public class EnvironmentAssetBundleTest : MonoBehaviour {

	public Environment jungle;
	public Environment brenches;
	public Environment savana;

	private Environment_AssetBundle _eab;
	private Environment_Resources _er;

	void Awake() {
		_eab = new Environment_AssetBundle();
		_er = new Environment_Resources();
	}

	void Update() {
		// Only the asset-bundle loader is stepped each frame, and while it reports Loading, OnGUI
		// hides every button behind a label.
		_eab.Step();
	}

	void OnGUI() {
		if(_eab.Loading) {
			GUI.Label(new Rect(20, 50, 200, 90), "LOADING...");
		} else {
			if(GUI.Button(new Rect(20, 50, 250, 90),"JUNGLE AB")) {
				_eab.DisposeAll();
				_eab.LoadAllPrefabs(jungle);
			}
			if(GUI.Button(new Rect(20, 150, 250, 90),"BRENCHES AB")) {
				_eab.DisposeAll();
				_eab.LoadAllPrefabs(brenches);
			}
			if(GUI.Button(new Rect(20, 250, 250, 90),"SAVANA AB")) {
				_eab.DisposeAll();
				_eab.LoadAllPrefabs(savana);
			}
			if(GUI.Button(new Rect(20, 350, 200, 90),"UNLOAD AB")) {
				_eab.DisposeAll();
			}

			if(GUI.Button(new Rect(Screen.width - 260, 50, 250, 90),"JUNGLE RES")) {
				_er.DisposeAll();
				_er.LoadFromResources(jungle);
			}
			if(GUI.Button(new Rect(Screen.width - 260, 150, 250, 90),"BRENCHES RES")) {
				_er.DisposeAll();
				_er.LoadFromResources(brenches);
			}
			if(GUI.Button(new Rect(Screen.width - 260, 250, 250, 90),"SAVANA RES")) {
				_er.DisposeAll();
				_er.LoadFromResources(savana);
			}
			if(GUI.Button(new Rect(Screen.width -260, 350, 200, 90),"UNLOAD RES")) {
				_er.DisposeAll();
			}
		}
	}
}
