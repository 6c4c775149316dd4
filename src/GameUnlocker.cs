/*
 * Scene singleton that sets the unlocked flag on characters and environments and mirrors it in
 * PlayerPrefs keys ("allCharacters" and each environment's storeItemID), or reverses both for
 * items that are sold. It reads the character list from GameDirector and the environment list from
 * WorldDirector.
 */
using UnityEngine;

public class GameUnlocker : MonoBehaviour {
	
	//Static access to this singleton
	private static GameUnlocker _instance = null;
	public static GameUnlocker instance {
		get {
			// The scene search runs only while no instance is cached; when none exists, the error
			// is logged and null is returned.
			if(!_instance) {
				_instance = FindObjectOfType(typeof(GameUnlocker)) as GameUnlocker;
			}
			if(!_instance) {
				Debug.LogError("Could not locate an GameUnlocker object");
			}
			return _instance;
		}
	}
	
	// Weither an instance of GameUnlocker can be found
	public static bool ThereIsAnActiveInstance(){
		// Checks only the cached field, so it stays false until the instance getter has found the
		// object.
		return _instance != null && (_instance.gameObject != null);
	}
	
	void Awake() {
		VersionNumber.GameLockType gameType = VersionNumber.instance.gameLockType;
	}
	
	public void UnlockAllCharacters(bool save = false) {
		Debug.Log("Unlocking all characters");
		for(int i=0; i<GameDirector.instance.characters.Length; i++) {
			CharacterInfos infos = GameDirector.instance.characters[i].GetComponent<CharacterInfos>();
			infos.unlocked = true;
		}
		// One shared key stands for all characters, and PlayerPrefs.Save writes it out at once.
		PlayerPrefs.SetInt("allCharacters", 1);
		PlayerPrefs.Save();
	}

	public void UnlockAllEnvironments(bool save = false) {
		foreach(Environment env in WorldDirector.instance.environments) {
			UnlockEnvironment(env, save);
		}
	}

	public void UnlockEnvironment(Environment env, bool save = false) {
		Debug.Log("Unlocking environment " + env);
		env.cinfo.unlocked = true;
		if(save)
			UIManager.instance.mainMenuUIState.charSelUIState.EnvSel(env);
		PlayerPrefs.SetInt(env.cinfo.storeItemID, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Relocks only items that are sold (sell mode not Free), then deletes every stored unlock
	/// key, Free ones included.
	/// </summary>
	public void ReLockEverything() {
		Debug.Log("GameUnlocker: removing purchases");
		
		for(int i=0; i<GameDirector.instance.characters.Length; i++) {
			CharacterInfos infos = GameDirector.instance.characters[i].GetComponent<CharacterInfos>();
			if(infos.sellMode != SellMode.Free) {
				infos.unlocked = false;
			}
		}
		
		foreach(Environment env in WorldDirector.instance.environments) {
			if(env.cinfo.sellMode != SellMode.Free) {
				env.cinfo.unlocked = false;
			}
		}
		
		PlayerPrefs.DeleteKey("allCharacters");
		// Only the keys of environments in WorldDirector's current list are deleted;
		// InGameQualityManager sets that list to either its full array or its low-memory array.
		foreach(Environment env in WorldDirector.instance.environments) {
			PlayerPrefs.DeleteKey(env.cinfo.storeItemID);
		}
		
		PlayerPrefs.Save();
	}
}
