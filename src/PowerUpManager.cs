/*
 * Holds power-up tuning values behind a scene singleton. Awake stores the instance, and the getter
 * falls back to a scene search, logging an error if none is found.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/PowerUp Manager")]
public class PowerUpManager : MonoBehaviour 
{
    private static PowerUpManager _instance = null;
    public static PowerUpManager instance {
     get {
        if (_instance == null) {
            _instance = (PowerUpManager)FindObjectOfType(typeof(PowerUpManager));
         }
     
        if (_instance == null) {
          Debug.LogError("Could not locate an PowerUpManager object");
        }     
        return _instance;
     }
    }

    /// <summary>
    /// Checks only the cached field without searching the scene, so it stays false until Awake has
    /// run or the getter has found an instance.
    /// </summary>
    public static bool ThereIsAnActiveInstance()
    {
        return ( _instance != null && _instance.gameObject != null);
    }
    
    public float magniteAttractionMultiplier = 2f;
    
    public float shieldBaseDuration = 5f;
    public float doubleCoinsBaseDuration = 8;
    public float burstBaseDuration = 4;
    public float magnetBaseDuration = 5;

	void Awake() 
    {
	    _instance = this;
	}
}
