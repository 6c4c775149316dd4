/*
 * Debug screen that takes one asset bundle through loading and unloading step by step, and shows
 * the used heap size so memory can be watched between steps. LoadWWW starts a WWW download. Update
 * polls it and takes its assetBundle, and LoadGO instantiates AssetName from that bundle. The
 * three unload buttons release the instance, the bundle and the WWW separately, and OnGUI shows
 * each button only when the state it needs is present.
 */
using System.Globalization;
using UnityEngine;

public class AssetBundleTest : MonoBehaviour {

	public string BundleName;
	public string AssetName;
	/// <summary>
	/// en-US formatting for the heap label: with "N0", 1234567 prints as "1,234,567".
	/// </summary>
	CultureInfo _cinfo; 

	WWW www;

	AssetBundleRequest gameObjectRequest;

	GameObject go;

	private bool _loadingWWW = false;
	private AssetBundle _aBundle = null;

	public float yButtonsOffset;

	void Start () {
		_cinfo = new CultureInfo("en-US", false);
		_loadingWWW = false;
		_aBundle = null;
	}

	void Update() {
		// Polled each frame because WWW loads asynchronously; clearing _loadingWWW here is what
		// lets OnGUI replace the loading label with the buttons.
		if(_loadingWWW && www != null && www.isDone) {
			_loadingWWW = false;
			_aBundle = www.assetBundle;
		}
	}

	void LoadWWW () {
		_loadingWWW = true;
		string url = "file://" + Application.dataPath + "/../assetbundles/" + BundleName + ".assetbundle";
		Debug.Log(url);
		www = new WWW(url);
	}

	void LoadGO() {
		GameObject prefab = _aBundle.Load(AssetName, typeof(GameObject)) as GameObject;
		go = Instantiate(prefab, new Vector3(0, -5, 0), Quaternion.identity) as GameObject;
	}
	
	void UnloadGO() {
		Destroy(go);
		go = null;
		Resources.UnloadUnusedAssets();
	}

	void UnloadBundle() {
		// Unload(false) releases the bundle but leaves objects already instantiated from it, such
		// as go, in the scene.
		_aBundle.Unload(false);
		_aBundle = null;
	}

	void UnloadWWW() {
		www.Dispose();
		www = null;
		System.GC.Collect();
	}

	void OnGUI() {
		GUI.Label(new Rect(20, yButtonsOffset + 20, 500, 50), "usedHeapSize " + Profiler.usedHeapSize.ToString("N0", _cinfo));
		if(_loadingWWW) {
			GUI.Label(new Rect(20, yButtonsOffset + 50, 200, 90), "LOADING WWW...");
		} else {
			// LOAD WWW appears only when both the WWW and the bundle are released, so after UNLOAD
			// WWW the bundle must also be unloaded before another load.
			if(www == null && _aBundle == null) {
				if(GUI.Button(new Rect(20, yButtonsOffset + 50, 200, 90), "LOAD WWW")) {
					LoadWWW();
				}
			}
			if(_aBundle != null && go == null) {
				if(GUI.Button(new Rect(20, yButtonsOffset + 250, 200, 90), "LOAD GAMEOBJECT")) {
					LoadGO();
				}
			}
			if(www != null) {
				if(GUI.Button(new Rect(220, yButtonsOffset + 50, 200, 90), "UNLOAD WWW")) {
					UnloadWWW();
				}
			}
			if(_aBundle != null) {
				if(GUI.Button(new Rect(220, yButtonsOffset + 150, 200, 90), "UNLOAD BUNDLE")) {
					UnloadBundle();
				}
			}
			if(go != null) {
				if(GUI.Button(new Rect(220, yButtonsOffset + 250, 200, 90), "DESTROY GAMEOBJECTS")) {
					UnloadGO();
				}
			}
		}
	}

}
