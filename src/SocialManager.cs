/*
 * Routes achievements, scores and sign-in to one of three backends, chosen by an int saved in
 * PlayerPrefs: a local in-memory platform, Game Center through Unity's Social API, or Google Play
 * Games through PlayGameServices. LocalSocialPlatform holds the descriptions and LocalAchievement
 * objects built in Awake from the inspector's AchievementInfos array. Every progress report
 * updates it whatever backend is selected, so local completion state exists even when no remote
 * service is signed in. SocialManager is a scene singleton: Awake builds the local achievements
 * and reads preferences. Start then registers Google Play event handlers, selects Google Play and
 * calls LoadFromDisk on every local achievement. Remote calls are skipped unless signed in, and
 * Google Play results arrive through GPGManager events rather than direct callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using Prime31;

/// <summary>
/// Offline ISocialPlatform that serves only achievements. SocialManager hands it descriptions and
/// achievement objects, and achievements are indexed by id. Its leaderboard, user, friend and UI
/// members do nothing or return null or false.
/// </summary>
public class LocalSocialPlatform : ISocialPlatform
{
	IAchievementDescription[] _achievementDescriptions;
	IAchievement[] _achievements;
	/// <summary>
	/// Null until SetAchievements runs; lookups with an id it does not hold throw
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<string, IAchievement> _achievementFromLocalID;
	
	ILocalUser ISocialPlatform.localUser { get {return null;} }
	
	public IAchievement GetLocalAchievement(string id) { return _achievementFromLocalID[id];}
	
	public void SetAchievementDescriptions(IAchievementDescription[] desc)
	{
		_achievementDescriptions = desc;
	}
	
	public void SetAchievements(IAchievement[] achievements)
	{
		_achievements = achievements;
		// Rebuilt on each call so ids from an earlier array do not linger; Dictionary.Add throws
		// ArgumentException if two achievements share an id.
		_achievementFromLocalID = new Dictionary<string,IAchievement>();
		for (int i=0; i<_achievements.Length; i++)
		{
			_achievementFromLocalID.Add(_achievements[i].id, _achievements[i]);
		}
	}

	public IAchievement CreateAchievement()
	{
		// Blank achievement with empty id, zero progress and not hidden; it is not added to the id
		// index, so ReportProgress cannot reach it.
		return new LocalAchievement(string.Empty, 0, false);
	}

	public ILeaderboard CreateLeaderboard()
	{
		return null;
	}

	public void LoadAchievementDescriptions(System.Action<IAchievementDescription[]> callback)
	{
		// Returns the stored array synchronously, before this method returns, so callers see the
		// result immediately; callback must be non-null here.
		callback(_achievementDescriptions);
	}
	
	public void ReportProgress(string id, double progress, System.Action<bool> callback)
	{
		// Progress is written onto the achievement before its own ReportProgress runs with the
		// callback; an unknown id throws KeyNotFoundException.
		_achievementFromLocalID[id].percentCompleted = progress;
		_achievementFromLocalID[id].ReportProgress(callback);
	}
	
	/// <summary>
	/// Each entry is cast to LocalAchievement, so arrays given to SetAchievements must hold only
	/// LocalAchievement instances or the LoadFromDisk call throws; unlike
	/// LoadAchievementDescriptions, a null callback is allowed.
	/// </summary>
	public void LoadAchievements(System.Action<IAchievement[]> callback)
	{
		// Load achievements from disk:
		for (int i=0; i<_achievements.Length; i++)
		{
			(_achievements[i] as LocalAchievement).LoadFromDisk();
		}
		
		// Return achievements:
		if (callback != null) callback(_achievements);
	}
	
	public void ReportScore(long score, string board, System.Action<bool> callback)
	{
		// Function not supported on LocalSocialPlatform:
	}
	
	public void LoadScores(string leaderboardID, System.Action<IScore[]> callback)
	{
		// Function not supported on LocalSocialPlatform
	}
	
	public void LoadUsers(string[] userIds, System.Action<IUserProfile[]> callback)
	{
		// Function not supported on LocalSocialPlatform
	}
	
	public void ShowAchievementsUI()
	{
		// Function not supported on LocalSocialPlatform
	}
	
	public void ShowLeaderboardUI()
	{
		// Function not supported on LocalSocialPlatform
	}
	
	public void Authenticate(ILocalUser user, System.Action<bool> callback)
	{
		// Function not supported on LocalSocialPlatform
	}
	
	public void LoadFriends(ILocalUser user, System.Action<bool> callback)
	{
		// Function not supported on LocalSocialPlatform
	}
	
	public void LoadScores(ILeaderboard board, System.Action<bool> callback)
	{
		// Function not supported on LocalSocialPlatform
	}
	
	public bool GetLoading(ILeaderboard board)
	{
		// Function not supported on LocalSocialPlatform
		return false;
	}
}

public class LocalUser
{
	
}

/// <summary>
/// Fixed stand-alone profile: name and id are both "Player", it always counts as a friend in state
/// Playing, and it has no image.
/// </summary>
public class LocalUserProfile : IUserProfile
{
	string _userName = "Player";
	string _id = "Player";
	
	string IUserProfile.userName { get {return _userName;} }
	string IUserProfile.id { get {return _id;} }
	bool IUserProfile.isFriend { get {return true;} }
	UserState IUserProfile.state { get {return UserState.Playing;} }
	Texture2D IUserProfile.image { get {return null;} }
}

public class SocialManager : MonoBehaviour
{
	/// <summary>
	/// These values are saved under the "activeSocial" PlayerPrefs key; any other stored int
	/// matches no branch, so backend-specific calls skip it and only the local platform is used.
	/// </summary>
	public const int SOCIAL_LOCAL = 0;
	public const int SOCIAL_GAME_CENTER = 1;
	public const int SOCIAL_GOOGLE_PLAY = 2;

#region SINGLETON_PATTERN
	private static SocialManager _instance = null;
	/// <summary>
	/// Lazily searches the loaded scenes when Awake has not yet set _instance; if none exists it
	/// logs an error and returns null, so callers dereferencing it then throw.
	/// </summary>
	public static SocialManager instance
	{
		get
		{
			if(_instance==null)
			{
				_instance = FindObjectOfType(typeof(SocialManager)) as SocialManager;
			}
			if(_instance==null)
			{
				Debug.LogError("Could not locate an SocialManager object");
			}

			return _instance;
		}
	}

	public static bool ThereIsAnActiveInstance()
	{
		// Unlike instance, never searches the scene, so it is true only after Awake has run; both
		// comparisons use Unity's overloaded equality, so a destroyed manager counts as absent.
		return _instance != null && _instance.gameObject != null;
	}
	
    // Awake function from Unity's MonoBehaviour    
    void Awake ()
    {
        _instance = this; 
        
        // Builds _localSocialPlatform, which Start and every achievement method use;
        // achievementInfos must be assigned in the inspector or reading its Length throws.
        CreateLocalAchievements();
        LoadPref();
    }
#endregion
	
	/// <summary>
	/// Overwritten by LoadPref in Awake; Start then sets SOCIAL_GOOGLE_PLAY through
	/// SetGooglePlaySocial, which also saves it.
	/// </summary>
	int _selectedSocial = SOCIAL_LOCAL;
	
	public AchievementInfos[] achievementInfos;
	/// <summary>
	/// Maps each AchievementInfos.localID to its entry, so local ids can be translated to
	/// gameCenterID and googlePlayID and reward values looked up.
	/// </summary>
	Dictionary<string, AchievementInfos> _achievementInfosFromLocalID;
	
	LocalSocialPlatform _localSocialPlatform;
	
	/// <summary>
	/// Language the achievement strings were last built in, compared by
	/// RefreshLocalizedStringsIfNeeded against Localization.language.
	/// </summary>
	string _achievementsLastUsedLocalization;
	
	/// <summary>
	/// Must be set by LoadScoresWithinRanges before loadScoresSucceededEvent fires, because the
	/// handler invokes it directly; a newer request replaces an older one.
	/// </summary>
	System.Action<LocalScore[], LocalScore> _googlePlayloadScoresSucceededEventCallback;
	
	public event System.Action gameCenterLoginSucceded;
	public event System.Action gameCenterLoginFailed;
	
	/// <summary>
	/// Keeps GooglePlayRegisterCallbacks from attaching handlers to GPGManager's static events more
	/// than once per manager.
	/// </summary>
	bool _googleEnabled = false;
	
	// Facebook:
	bool _facebookOn;
	
	// Use this for initialization
	void Start ()
	{
		// Handlers are attached before SetGooglePlaySocial starts PlayGameServices.init through
		// Authenticate.
		GooglePlayRegisterCallbacks();
		
		// Selects Google Play whatever LoadPref read, saves that choice and starts Google Play
		// initialisation.
		SetGooglePlaySocial();
		
        FacebookInit();
		
        // With a null callback this only makes each LocalAchievement call LoadFromDisk.
        _localSocialPlatform.LoadAchievements(null);
		
		GameData.instance.RefreshScoreMultiplier();
	}
	
	#region AUTH
	
	public static void AuthenticateGooglePlay()
	{
		// The failure handler removes itself on its first call, and the success handler removes it
		// too, so each call adds a fresh subscription.
		GPGManager.authenticationFailedEvent += instance.GooglePlayAuthenticationFailedEvent;
		PlayGameServices.authenticate();
	}
	
	public void Authenticate()
	{
		if (_selectedSocial == SOCIAL_GAME_CENTER)
		{
			AuthenticateAppleGameCenter();
			GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		}
		else if (_selectedSocial == SOCIAL_GOOGLE_PLAY)
		{
			// The client id is the configured application id with the googleusercontent suffix
			// appended, e.g. "123" becomes "123.apps.googleusercontent.com".
			PlayGameServices.init(PluginsIDManager.instance.googlePlayApplicationID+".apps.googleusercontent.com", true, true, true);
		}
	}
	
	public void LogOut()
	{
		if (_selectedSocial == SOCIAL_GAME_CENTER)
		{
			LogOutAppleGameCenter();
		}
		else if (_selectedSocial == SOCIAL_GOOGLE_PLAY)
		{
			LogOutGooglePlay();
		}
	}
	
	public bool IsSignedIn()
	{
		 
		if (_selectedSocial == SOCIAL_GAME_CENTER)
		{
			return Social.Active.localUser.authenticated;
		}
		else if (_selectedSocial == SOCIAL_GOOGLE_PLAY)
		{
			// An AndroidJavaException from the plugin's Java side is reported as not signed in
			// instead of propagating.
			try{
				return PlayGameServices.isSignedIn();
			}
			catch (AndroidJavaException)
			{
				return false;
			}
		}
		
		return false;
	}
	
	#endregion
	
	#region SOCIAL_SELECT
	
	void SavePref()
	{
		// Each key is deleted before it is written, and Save flushes PlayerPrefs to storage at
		// once instead of waiting for the application to quit.
		PlayerPrefs.DeleteKey("activeSocial");
		PlayerPrefs.SetInt("activeSocial", _selectedSocial);
		PlayerPrefs.DeleteKey("facebookOn");
		PlayerPrefs.SetInt("facebookOn", _facebookOn?1:0);
		PlayerPrefs.Save();
	}
	
	void LoadPref()
	{
		if (PlayerPrefs.HasKey("facebookOn"))
		{
			// SavePref stores 1 or 0; any other stored value reads as off.
			_facebookOn = PlayerPrefs.GetInt("facebookOn")==1;
		}
		else
		{
			_facebookOn = false;
		}
	
		if (PlayerPrefs.HasKey("activeSocial"))
		{
			// Read with no range check, so only 0, 1 and 2 select a known backend.
			_selectedSocial = PlayerPrefs.GetInt("activeSocial");
		}
		else
		{
			_selectedSocial = SOCIAL_LOCAL;
		}
	}
	
	public void SetLocalSocial()
	{
		_selectedSocial = SOCIAL_LOCAL;
		SavePref();
	}
	
	public void SetGameCenterSocial()
	{
		// The choice is saved before Authenticate, so it persists even if sign-in fails.
		_selectedSocial = SOCIAL_GAME_CENTER;
		SavePref();
		Authenticate();
	}
	
	public void SetGooglePlaySocial()
	{
		_selectedSocial = SOCIAL_GOOGLE_PLAY;
		SavePref();
		Authenticate();
	}
	
	public int GetCurrentSocial()
	{
		return _selectedSocial;
	}
	
	#endregion
	
	#region AppleGameCenter
	
	public void AuthenticateAppleGameCenter()
	{
	}
	
	/// <summary>
	/// Game Center sign-in result: success enables the completion banner and raises
	/// gameCenterLoginSucceded, failure raises gameCenterLoginFailed, and each event fires only if
	/// it has subscribers.
	/// </summary>
	void AppleGameCenterLoggeIn(bool success)
	{
		if (success)
		{
			GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
			
			Debug.Log("INFO - AppleGameCenter: Authentication successful");
			if (gameCenterLoginSucceded != null) gameCenterLoginSucceded();
		}
		else
		{
			Debug.Log("WARNING! - AppleGameCenter: Authentication failed");
			if (gameCenterLoginFailed != null) gameCenterLoginFailed();
		}
	}
	
	public void LogOutAppleGameCenter()
	{
	}
	
	
	
	public void GetUsersDescription(string[] usersID, System.Action<IUserProfile[]> callback)
	{
		// Uses whichever platform Unity's Social API has active and forwards its profile array
		// unchanged whenever that platform responds.
		Social.LoadUsers(usersID, 
		                 delegate(IUserProfile[] users) {
			callback(users);
		});
	}
	#endregion
	
	#region GooglePlay
	
	public void LogOutGooglePlay()
	{
		PlayGameServices.signOut();
	}
	
	public void OpenSocialPageIfAvailable()
	{
		// Game Center opens its leaderboard UI, while Google Play opens the achievements screen;
		// with any other backend, or when not signed in, nothing happens.
		if (_selectedSocial == SOCIAL_GAME_CENTER)
		{
			if (Social.localUser.authenticated)
			{
				Social.Active.ShowLeaderboardUI();
			}
		}
		else if (_selectedSocial == SOCIAL_GOOGLE_PLAY && PlayGameServices.isSignedIn())
		{
			Debug.Log(this+".OpenSocialPageIfAvailable: showAchievements");
			PlayGameServices.showAchievements();
		}
	}
	
	private void GooglePlayAuthenticationSucceededEvent(string str)
	{
		GooglePlayNonEvent("authentication succeeded: ", str);
		
		// Removing a handler that is not attached has no effect, so this is fine even when
		// AuthenticateGooglePlay was never called.
		GPGManager.authenticationFailedEvent -= GooglePlayAuthenticationFailedEvent;
	}
	
	private void GooglePlayAuthenticationFailedEvent(string str)
	{
		GooglePlayFailedEvent("Authentication failed: ", str);
		
		GPGManager.authenticationFailedEvent -= GooglePlayAuthenticationFailedEvent;
	}
	
	
	void GooglePlayRegisterCallbacks()
	{
		if (_googleEnabled)
		{
			Debug.Log(this+".GooglePlayRegisterCallbacks double call");
			return;
		}
		
		Debug.Log(this+".GooglePlayRegisterCallbacks registering callbacks");

		_googleEnabled = true;
		
		GPGManager.authenticationSucceededEvent += GooglePlayAuthenticationSucceededEvent;
		// No reference to these anonymous delegates is kept, so this class cannot remove them
		// again; they only log through GooglePlayNonEvent.
		GPGManager.userSignedOutEvent += delegate() {
			GooglePlayNonEvent("userSignedOutEvent", "");
		};
		
		GPGManager.reloadDataForKeyFailedEvent += delegate(string str) {
			GooglePlayFailedEvent("reload data failed: ", str);
		};
		GPGManager.reloadDataForKeySucceededEvent += delegate(string str) {
			GooglePlayNonEvent("reloadDataForKeySucceededEvent", str);
		};
		GPGManager.licenseCheckFailedEvent += GooglePlaylicenseCheckFailedEvent;
		GPGManager.profileImageLoadedAtPathEvent += delegate(string str) {
			GooglePlayNonEvent("profileImageLoadedAtPathEvent", str);
		};
		
		GPGManager.finishedSharingEvent += delegate(string str) {
			GooglePlayNonEvent("finishedSharingEvent", str);
		};
		// Failures go through GooglePlayFailedEvent, which also shows the text in the message UI,
		// while successes are only logged.
		GPGManager.unlockAchievementFailedEvent += delegate(string aid, string err) {
			GooglePlayFailedEvent("unlock achievement failed: ", err, aid);
		};
		GPGManager.unlockAchievementSucceededEvent += delegate(string aid, bool isNew) {
			GooglePlayNonEvent("unlockAchievementSucceededEvent", "" + isNew, aid);
		};
		
		GPGManager.incrementAchievementFailedEvent += delegate(string aid, string err) {
			GooglePlayFailedEvent("increment achievement failed: ", err, aid);
		};
		GPGManager.incrementAchievementSucceededEvent += delegate(string aid, bool isNew) {
			GooglePlayNonEvent("incrementAchievementSucceededEvent", "" + isNew, aid);
		};
		
		GPGManager.revealAchievementFailedEvent += delegate(string aid, string err) {
			GooglePlayFailedEvent("reveal achievement failed: ", err, aid);
		};
		GPGManager.revealAchievementSucceededEvent += delegate(string aid) {
			GooglePlayNonEvent("revealAchievementSucceededEvent", "", aid);
		};
		
		GPGManager.submitScoreFailedEvent += GooglePlaysubmitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent += GooglePlaysubmitScoreSucceededEvent;
		
		GPGManager.loadScoresFailedEvent += GooglePlayloadScoresFailedEvent;
		GPGManager.loadScoresSucceededEvent += GooglePlayloadScoresSucceededEvent;
	}

	/// <summary>
	/// Builds "ev: msg (id)". For example, ev "unlock achievement failed: ", msg "timeout" and id
	/// "a1" give "unlock achievement failed: : timeout (a1)", and the id part is dropped when id is
	/// null.
	/// </summary>
	private void GooglePlayFailedEvent(string ev, string msg, string id = null)
	{
		string str = ev + ": " + msg;
		if (id != null) str += " (" + id + ")";
		Debug.LogWarning(str);
		UIManager.instance.messageUI.Show(str, null);
	}

	private void GooglePlayNonEvent(string ev, string msg, string id = null)
	{
		string str = ev + ": " + msg;
		if (id != null) str += " (" + id + ")";
		Debug.Log(str);
	}

	private void GooglePlaylicenseCheckFailedEvent()
	{
		Debug.Log("licenseCheckFailedEvent");
		UIManager.instance.messageUI.Show(Localization.Get("LicenseCheckFailed"), null);
	}
	
	
	private void GooglePlaysubmitScoreFailedEvent(string leaderboardId, string error)
	{
		Debug.Log("submitScoreFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error);
		UIManager.instance.messageUI.Show(Localization.Get("SubmitScoreFailed"), null);
	}
	
	private void GooglePlayloadScoresFailedEvent(string leaderboardId, string error)
	{
		Debug.Log(this+"GooglePlayloadScoresFailedEvent: leaderboardId "+leaderboardId+", error "+error);
		UIManager.instance.messageUI.Show(Localization.Get("LoadScoresFailed"), null);
	}
	
	private void GooglePlaysubmitScoreSucceededEvent(string leaderboardId, Dictionary<string, object> scoreReport)
	{
		Debug.Log("submitScoreSucceededEvent");
		Utils.logObject(scoreReport);
	}
	
	/// <summary>
	/// Turns each GPGScore into a LocalScore, converting value to long and rank to int. It picks
	/// out the entry whose playerId equals the local player's, and curUserScore stays null when
	/// that player is not in the list.
	/// </summary>
	void GooglePlayloadScoresSucceededEvent(List<GPGScore> scores)
	{
		Debug.Log("loadScoresSucceededEvent");
		
		GPGPlayerInfo playerInfo = PlayGameServices.getLocalPlayerInfo();
		
		LocalScore curUserScore = null;
		LocalScore[] arrScores = new LocalScore[scores.Count];
		for (int i=0; i<scores.Count; i++)
		{
			arrScores[i] = new LocalScore(scores[i].leaderboardId, System.Convert.ToInt64(scores[i].value), scores[i].playerId, scores[i].displayName, System.Convert.ToInt32(scores[i].rank));
			
			if (scores[i].playerId == playerInfo.playerId)
			{
				curUserScore = arrScores[i];
			}
		}
		
		_googlePlayloadScoresSucceededEventCallback(arrScores, curUserScore);
	}
	
	#endregion
	
	#region Achievements
	
	/// <summary>
	/// Builds one description and one zero-progress LocalAchievement per inspector entry, in array
	/// order. Index i in both arrays matches achievementInfos[i], and
	/// RefreshLocalizedStringsCallBack relies on that. Duplicate localIDs make Dictionary.Add
	/// throw.
	/// </summary>
	void CreateLocalAchievements()
	{
		LocalAchievementDescription[] arrLocalAchievementDescription = new LocalAchievementDescription[achievementInfos.Length];
		LocalAchievement[] arrLocalAchievement = new LocalAchievement[achievementInfos.Length];
		
		_localSocialPlatform = new LocalSocialPlatform();
		_achievementInfosFromLocalID = new Dictionary<string, AchievementInfos>();
		for (int i=0; i<achievementInfos.Length; i++)
		{
			AchievementInfos achievementInfo = achievementInfos[i];
			_achievementInfosFromLocalID.Add(achievementInfo.localID, achievementInfo);
			
			string unachievedMessage;
			string achievedMessage;
			// Grouped achievements share text keyed by their group. For example, group "Runs" with
			// numericValue "10" reads "Runs_unachieved" and replaces %amount% with "10"; other
			// achievements use their own localID as the key prefix.
			if (achievementInfo.useGroupDescription == true)
			{
				unachievedMessage = Localization.Get(achievementInfo.achievementGroup + "_unachieved").Replace("%amount%", achievementInfo.numericValue);
				achievedMessage = Localization.Get(achievementInfo.achievementGroup + "_achieved").Replace("%amount%", achievementInfo.numericValue);
			}
			else
			{
				unachievedMessage = Localization.Get(achievementInfo.localID + "_unachieved").Replace("%amount%", achievementInfo.numericValue);
				achievedMessage = Localization.Get(achievementInfo.localID + "_achieved").Replace("%amount%", achievementInfo.numericValue);
			}
			
			// The title is the localized string of the bare localID.
			arrLocalAchievementDescription[i] = new LocalAchievementDescription(achievementInfo.localID, 
			                  Localization.Get(achievementInfo.localID),
			                  achievedMessage,
			                  unachievedMessage,
			                  achievementInfo.hidden, 0);
			arrLocalAchievement[i] = new LocalAchievement(achievementInfo.localID, 0, achievementInfo.hidden);
		}
		
		_localSocialPlatform.SetAchievementDescriptions(arrLocalAchievementDescription);
		_localSocialPlatform.SetAchievements(arrLocalAchievement);

		// Save last used localization:
		_achievementsLastUsedLocalization = Localization.language;
		
		GameData.instance.RefreshScoreMultiplier();
	}
	
	public void RefreshLocalizedStringsIfNeeded()
	{
		// Cheap enough to call often: strings are rebuilt only when Localization.language differs
		// from the language recorded at the last build.
		if (_achievementsLastUsedLocalization != Localization.language)
		{
			RefreshLocalizedStrings();
		}
	}
	
	/// <summary>
	/// Refreshs the localized strings for achievement descriptions.
	/// </summary>
	public void RefreshLocalizedStrings()
	{
		// The local platform calls back synchronously, so the strings are rebuilt before the new
		// language is recorded.
		_localSocialPlatform.LoadAchievementDescriptions(RefreshLocalizedStringsCallBack);
		_achievementsLastUsedLocalization = Localization.language;
	}
	
	void RefreshLocalizedStringsCallBack(IAchievementDescription[] achievementDescriptions)
	{
		for (int i=0; i<achievementInfos.Length; i++)
		{
			AchievementInfos achievementInfo = achievementInfos[i];
			
			string unachievedMessage;
			string achievedMessage;
			if (achievementInfo.useGroupDescription == true)
			{
				unachievedMessage = Localization.Get(achievementInfo.achievementGroup + "_unachieved").Replace("%amount%", achievementInfo.numericValue);
				achievedMessage = Localization.Get(achievementInfo.achievementGroup + "_achieved").Replace("%amount%", achievementInfo.numericValue);
			}
			else
			{
				unachievedMessage = Localization.Get(achievementInfo.localID + "_unachieved").Replace("%amount%", achievementInfo.numericValue);
				achievedMessage = Localization.Get(achievementInfo.localID + "_achieved").Replace("%amount%", achievementInfo.numericValue);
			}
			
			// Pairs by index with achievementInfos, which holds because CreateLocalAchievements
			// built the descriptions in the same order; the cast assumes the local platform's
			// description objects.
			LocalAchievementDescription desc = (achievementDescriptions[i] as LocalAchievementDescription);
			desc.SetLocalizedStrings(Localization.Get(achievementInfo.localID),
			                         unachievedMessage,
			                         achievedMessage);
		}
	}
	
	public AchievementInfos GetAchievementInfos(string achievementID)
	{
		// Throws KeyNotFoundException for ids not present in achievementInfos, as does
		// GetAchievementReward.
		return _achievementInfosFromLocalID[achievementID];
	}
	
	public float GetAchievementReward(string achievementID)
	{
		return _achievementInfosFromLocalID[achievementID].rewardValue;
	}
	
	/// <summary>
	/// Remote descriptions are used only when the selected backend is signed in through Unity's
	/// Social API; otherwise, and for the local backend, the local descriptions are returned
	/// synchronously.
	/// </summary>
	public void LoadAchievementDescriptions(System.Action <IAchievementDescription[]> callback)
	{
		if (_selectedSocial == SOCIAL_GAME_CENTER)
		{
			if (Social.localUser.authenticated)
			{
				Social.Active.LoadAchievementDescriptions(callback);
			}
			else 
			{ 
				_localSocialPlatform.LoadAchievementDescriptions(callback);
			}
		}
		else if (_selectedSocial == SOCIAL_GOOGLE_PLAY)
		{
			// Google Play needs both the plugin sign-in and Social.localUser.authenticated;
			// failing either falls back to the local descriptions.
			if (PlayGameServices.isSignedIn() && Social.localUser.authenticated)
			{
				Social.Active.LoadAchievementDescriptions(callback);
			}
			else
			{
				_localSocialPlatform.LoadAchievementDescriptions(callback);
			}
		}
		else
		{
			_localSocialPlatform.LoadAchievementDescriptions(callback);
		}
	}
	
	/// <summary>
	/// The local backend passes the local achievements to the callback. Otherwise local ones are
	/// first reloaded with LoadFromDisk, and the callback gets the remote list when signed in. With
	/// Google Play selected but PlayGameServices not signed in, the callback is not invoked.
	/// </summary>
	public void LoadAchievements(System.Action <IAchievement[]> callback)
	{
		if (_selectedSocial == SOCIAL_LOCAL)
		{
			_localSocialPlatform.LoadAchievements(callback);
		}
		else
		{
			// Load local achievements first, then the real ones
			_localSocialPlatform.LoadAchievements(null);
			
			if (_selectedSocial == SOCIAL_GAME_CENTER)
			{
				if (Social.localUser.authenticated)
				{
					Social.Active.LoadAchievements(callback);
				}
				else 
				{ 
					_localSocialPlatform.LoadAchievements(callback);
				}
			}
			else if (_selectedSocial == SOCIAL_GOOGLE_PLAY)
			{
				if (PlayGameServices.isSignedIn())
				{
					if (Social.localUser.authenticated)
					{
						Social.Active.LoadAchievements(callback);
					}
					else
					{
						_localSocialPlatform.LoadAchievements(callback);
					}
				}
			}
		}
		
		// Runs once the local achievements are reloaded; remote results may still be pending at
		// this point.
		GameData.instance.RefreshScoreMultiplier();
	}
	
	public IAchievement GetLocalAchievement(string achievementID)
	{
		return _localSocialPlatform.GetLocalAchievement(achievementID);
	}
	
	/// <summary>
	/// Progress uses a 0 to 100 scale, where 100 or more counts as complete for the Google Play
	/// unlock and the multiplier refresh. Game Center gets every value. Google Play gets an unlock
	/// only once, because the local completed flag is read before the local report below updates
	/// its progress.
	/// </summary>
	public void ReportProgress(string achievementLocalID, double progress)
	{
		if (_selectedSocial == SOCIAL_GAME_CENTER)
		{
			if (Social.localUser.authenticated)
			{
				Social.Active.ReportProgress(_achievementInfosFromLocalID[achievementLocalID].gameCenterID, progress, delegate(bool success) {
				});
			}
		}
		else if (_selectedSocial == SOCIAL_GOOGLE_PLAY)
		{
			// If achievement is not already unlocked:
			if (PlayGameServices.isSignedIn() && progress >= 100 && instance.GetLocalAchievement(achievementLocalID).completed == false)
			{
				PlayGameServices.unlockAchievement(_achievementInfosFromLocalID[achievementLocalID].googlePlayID, true);
			}
		}
		
		// Local state is updated for every backend, whether or not the remote call ran.
		_localSocialPlatform.ReportProgress(achievementLocalID, progress, LocalReportProgressCallback);
		
		if (progress >= 100)
		{
			GameData.instance.RefreshScoreMultiplier();
		}
	}
	
	void LocalReportProgressCallback(bool res)
	{
		// Nothing
	}
	
	
	
	#endregion
	
	#region SCORES
	
	/// <summary>
	/// Scores go only to the selected remote backend and only when signed in; the local backend
	/// keeps no scores, and the Game Center result is discarded by the empty callback.
	/// </summary>
	public void ReportScore(long score, string board)
	{
		if (_selectedSocial == SOCIAL_GAME_CENTER)
		{
			if (Social.localUser.authenticated)
			{
				Social.Active.ReportScore(score, board, delegate(bool success) {
				});
			}
		}
		else if (_selectedSocial == SOCIAL_GOOGLE_PLAY)
		{
			if (PlayGameServices.isSignedIn())
			{
				Debug.Log(string.Format("{0} reporting score <{1}> on board <{2}>", this, score, board));
				PlayGameServices.submitScore(board, score);
			}
			else
			{
				Debug.Log(this+" not reporting score since PGS is unlogged");
			}
		}
	}
	
	/// <summary>
	/// Game Center loads the leaderboard page, fetches profiles for its user ids to get display
	/// names, then pairs scores and profiles by index. With the local backend, or when not signed
	/// in, callback is never called.
	/// </summary>
	public void LoadScoresWithinRanges(string leaderboardID, UnityEngine.SocialPlatforms.Range range, UserScope userScope, TimeScope timeScope, System.Action<LocalScore[], LocalScore> callback)
	{
		if (_selectedSocial == SOCIAL_GAME_CENTER)
		{
			if (Social.localUser.authenticated)
			{
				ILeaderboard leaderboard = Social.CreateLeaderboard();
  				leaderboard.id = leaderboardID;
				leaderboard.timeScope = timeScope;
				leaderboard.userScope = userScope;
				leaderboard.range = range;
				
				leaderboard.LoadScores(delegate(bool success) {
					string[] arrUsersIDs = new string[leaderboard.scores.Length];
					for (int i=0; i<leaderboard.scores.Length; i++)
					{
						arrUsersIDs[i] = leaderboard.scores[i].userID;
					}
					
					GetUsersDescription(arrUsersIDs, delegate(IUserProfile[] users) {
						
						// Entries whose profile is missing, or whose id differs at the same index,
						// stay null in arrScore, so callers must skip nulls; localUserScore is
						// null when the local player is not on the page.
						LocalScore[] arrScore = new LocalScore[leaderboard.scores.Length];
						LocalScore localUserScore = null;
						for (int i=0; i<leaderboard.scores.Length; i++)
						{
							// Users list order do not match leaderboard scores:
							if (i >= users.Length || leaderboard.scores[i].userID != users[i].id)
							{
								Debug.Log("ERROR! LoadScoresWithinRanges - Not matching user id");
							}
							else
							{
								arrScore[i] = new LocalScore(leaderboard.id, leaderboard.scores[i].value, leaderboard.scores[i].userID, users[i].userName, leaderboard.scores[i].rank);
								if (leaderboard.scores[i].userID == Social.Active.localUser.id)
								{
									localUserScore = arrScore[i];
								}
							}
						}
						
						callback(arrScore, localUserScore);
						
					});
				});
			}
		}
		else if (_selectedSocial == SOCIAL_GOOGLE_PLAY)
		{
			if (PlayGameServices.isSignedIn())
			{
				// The callback is stored because Google Play answers through
				// loadScoresSucceededEvent; a failed load reaches only
				// GooglePlayloadScoresFailedEvent, so this callback is then not invoked.
				_googlePlayloadScoresSucceededEventCallback = callback;
				PlayGameServices.loadScoresForLeaderboard(leaderboardID, LeaderboardsUIState.TimeScopeToGoogle(timeScope), userScope==UserScope.FriendsOnly, false);
			}
		}
	}

	
	/// <summary>
	/// Coroutine that waits one second of scaled game time, then passes the given scores, user
	/// score and range to callback; it runs only when started with StartCoroutine.
	/// </summary>
	IEnumerator FakeWaitAndCallback(System.Action <IScore[], IScore, uint> callback, IScore[] fakeScores, IScore fakeUserScore, uint maxRange)
	{
		yield return new WaitForSeconds(1);
		if (callback != null) callback(fakeScores, fakeUserScore, maxRange);
	}
	
	#endregion
	
	#region FACEBOOK
	
	public void FacebookOn()
	{
	}
	
	public void FacebookOff()
	{
	}
	
	public bool IsFacebookActive()
	{
		return false;
	}
	
	public void FacebookPostScore(int score)
	{
	}
	
	public void FacebookPostAchievement(string message, System.Action posted)
	{
	}
	
	public void FacebookPostAchievementDialog(string message, System.Action posted)
	{
	}

	public void FacebookPostScoreShareDialog(string message, string link)
	{
	}

	public void FacebookInit()
	{
	}
	
	void FacebookSessionOpenedEvent()
	{
		Debug.Log("FacebookSessionOpenedEvent");
		GameData.instance.achievementData.IntoTheNet();
	}

	#endregion
}
