/*
 * Scene component that holds the plugin and platform ids set in the Inspector. It is reached
 * through a lazy singleton that finds it in the scene, and it chooses the leaderboard id for the
 * social platform that SocialManager reports as current.
 */
using UnityEngine;

public class PluginsIDManager : MonoBehaviour {
	
	public string SupersonicAdsApplicationKey = string.Empty;
	public string SupersonicAdsUserID = string.Empty;
	public string ChartboostAppID = string.Empty;
	public string ChartboostAppSignature = string.Empty;
	
	public string androidMarketLicensingPublicKey = string.Empty;
	
	public string innerActiveAppIDiPhone = "Unity_Test";
	public string innerActiveAppIDAndroid = "Unity_Test";
	
	public string flurryAppIDiPhone = string.Empty;
	public string flurryAppIDAndroid = string.Empty;
	
	public string gameCenterLeaderboardID = string.Empty;
	public string googlePlayLeaderboardID = string.Empty;
	
	public string googlePlayApplicationID = string.Empty;
	
	public string googlePlayAchievementBeginner = string.Empty;
	public string googlePlayAchievementRunner = string.Empty;
 	public string googlePlayAchievementGrabber = string.Empty;
 	public string googlePlayAchievementWinner = string.Empty;
 	public string googlePlayAchievementMarathon = string.Empty;
	
#region Singleton

    private static PluginsIDManager _instance = null;
 
    /// <summary>
    /// On first access it searches the scene and caches what it finds; if nothing is found, it logs
    /// an error, returns null and searches again on the next access.
    /// </summary>
    public static PluginsIDManager instance
    {	
        get{
			
			if( null == _instance ){
					_instance = FindObjectOfType(typeof(PluginsIDManager)) as PluginsIDManager;
			}
				
			if(null == _instance){
				Debug.LogError("Could not locate an PluginsIDManager object");	
				return null;
			}	
			
			return _instance; 
		}
    }
	
	// controlla se c'è una istanza attiva, da usare in caso l'oggetto PluginsIDManager può 
	// non esserci e quindi non possa attivare una instanziazione automatica
	public static bool ThereIsAnActiveInstance ()
	{
		// Checks only the cached reference without searching, so it returns false until instance
		// has been read once. Unity's overloaded comparison also treats a destroyed component as
		// null.
		return _instance != null && _instance.gameObject != null;
	}
#endregion

	/// <summary>
	/// Gives the Game Center or Google Play leaderboard id based on SocialManager's current social
	/// platform, and string.Empty for any other platform.
	/// </summary>
	public string leaderboardID {
		
			get{
				SocialManager socialManager = SocialManager.instance;
				switch(socialManager.GetCurrentSocial()){
					case SocialManager.SOCIAL_GAME_CENTER:
						return gameCenterLeaderboardID;
					
					case SocialManager.SOCIAL_GOOGLE_PLAY:
						return googlePlayLeaderboardID;
					
					default :
						return string.Empty;
				}
			}
		}
	
}
