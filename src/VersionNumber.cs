/*
 * Scene singleton, found on first use with FindObjectOfType, that holds build settings: the lock
 * type, a version string and a canadaOnly flag.
 */
using UnityEngine;

public class VersionNumber : MonoBehaviour {
	public enum GameLockType {
		LITE_WITH_FULL_AS_IAP
	}
	
	private static VersionNumber _instance = null;
	public static VersionNumber instance {
		get {
			if(!_instance) {
				_instance = FindObjectOfType(typeof(VersionNumber)) as VersionNumber;
			}
			if(!_instance) {
				Debug.LogError("Could not locate an VersionNumber object");
			}
			return _instance;
		}
	}
	/// <summary>
	/// Checks only the cached field, which the instance getter fills.
	/// </summary>
	public static bool ThereIsAnActiveInstance() { return _instance != null && _instance.gameObject != null; }

	public GameLockType gameLockType = GameLockType.LITE_WITH_FULL_AS_IAP;
	
	public string versionNumberString;
	
	public bool canadaOnly = false;

}
