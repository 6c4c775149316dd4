// Stand-in for Prime31's Play Game Services plugin, a sign-in and leaderboard service that cannot
// be had here. The local player signs in on authenticate(); submitted scores are kept and score
// loads are answered through the events with those scores, best first and ranked; achievement
// unlocks are answered through their events. Its licence check stands for a licence server: it
// always refuses. Answers come a moment later, as from a service.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPGLeaderboardTimeScope
{
	Today = 1,
	Week = 2,
	AllTime = 3,
}

public class GPGPlayerInfo
{
	public string playerId;
}

public class GPGScore
{
	public string leaderboardId;
	public string playerId;
	public string displayName;
	public long value;
	public double rank;
}

public static class GPGManager
{
	public static event Action licenseCheckFailedEvent;
	public static event Action userSignedOutEvent;
	public static event Action<List<GPGScore>> loadScoresSucceededEvent;
	public static event Action<string, bool> incrementAchievementSucceededEvent;
	public static event Action<string, bool> unlockAchievementSucceededEvent;
	public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
	public static event Action<string, string> incrementAchievementFailedEvent;
	public static event Action<string, string> loadScoresFailedEvent;
	public static event Action<string, string> revealAchievementFailedEvent;
	public static event Action<string, string> submitScoreFailedEvent;
	public static event Action<string, string> unlockAchievementFailedEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> finishedSharingEvent;
	public static event Action<string> profileImageLoadedAtPathEvent;
	public static event Action<string> reloadDataForKeyFailedEvent;
	public static event Action<string> reloadDataForKeySucceededEvent;
	public static event Action<string> revealAchievementSucceededEvent;

	static GPGManager() { Host.resetting += Forget; }

	// A fresh world: the listeners of the last one are gone.
	static void Forget()
	{
		licenseCheckFailedEvent = userSignedOutEvent = null;
		loadScoresSucceededEvent = null;
		incrementAchievementSucceededEvent = unlockAchievementSucceededEvent = null;
		submitScoreSucceededEvent = null;
		incrementAchievementFailedEvent = loadScoresFailedEvent = revealAchievementFailedEvent = submitScoreFailedEvent = unlockAchievementFailedEvent = null;
		authenticationFailedEvent = authenticationSucceededEvent = finishedSharingEvent = profileImageLoadedAtPathEvent = null;
		reloadDataForKeyFailedEvent = reloadDataForKeySucceededEvent = revealAchievementSucceededEvent = null;
	}

	internal static void LicenseCheckFailed() { if (licenseCheckFailedEvent != null) licenseCheckFailedEvent(); }
	internal static void SignedIn(string playerId) { if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId); }
	internal static void SignedOut() { if (userSignedOutEvent != null) userSignedOutEvent(); }
	internal static void ScoreSubmitted(string board, Dictionary<string, object> report) { if (submitScoreSucceededEvent != null) submitScoreSucceededEvent(board, report); }
	internal static void ScoreNotSubmitted(string board, string error) { if (submitScoreFailedEvent != null) submitScoreFailedEvent(board, error); }
	internal static void ScoresLoaded(List<GPGScore> scores) { if (loadScoresSucceededEvent != null) loadScoresSucceededEvent(scores); }
	internal static void ScoresNotLoaded(string board, string error) { if (loadScoresFailedEvent != null) loadScoresFailedEvent(board, error); }
	internal static void Unlocked(string id, bool isNew) { if (unlockAchievementSucceededEvent != null) unlockAchievementSucceededEvent(id, isNew); }
	internal static void NotUnlocked(string id, string error) { if (unlockAchievementFailedEvent != null) unlockAchievementFailedEvent(id, error); }
}

public static class PlayGameServices
{
	const float AnswerDelay = 0.2f;
	const string PlayerId = "local-player";
	const string PlayerName = "Player";

	class Entry
	{
		public string board;
		public long value;
		public DateTime date;
	}

	static bool _signedIn;
	static bool _licenceChecked;
	static readonly List<Entry> _scores = new List<Entry>();
	static readonly HashSet<string> _unlocked = new HashSet<string>();

	static PlayGameServices() { Host.resetting += Forget; }

	static void Forget()
	{
		_signedIn = false;
		_licenceChecked = false;
		_scores.Clear();
		_unlocked.Clear();
	}

	// The plugin checks the app's licence when it is first set up; the licence server refuses.
	public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews)
	{
		Debug.Log("PlayGameServices.init " + clientId);
		if (_licenceChecked)
			return;
		_licenceChecked = true;
		Host.Schedule(AnswerDelay, GPGManager.LicenseCheckFailed);
	}

	public static void authenticate()
	{
		_signedIn = true;
		Host.Schedule(AnswerDelay, () => GPGManager.SignedIn(PlayerId));
	}

	public static void signOut()
	{
		_signedIn = false;
		Host.Schedule(AnswerDelay, GPGManager.SignedOut);
	}

	public static bool isSignedIn() { return _signedIn; }

	public static GPGPlayerInfo getLocalPlayerInfo()
	{
		return _signedIn ? new GPGPlayerInfo { playerId = PlayerId } : null;
	}

	public static void submitScore(string leaderboardId, long score)
	{
		if (!_signedIn)
		{
			Host.Schedule(AnswerDelay, () => GPGManager.ScoreNotSubmitted(leaderboardId, "not signed in"));
			return;
		}
		// Each submission is kept as its own entry, while Google Play leaderboards hold only a
		// player's best score for each time span. A load can therefore list the one local player
		// several times, ranked 1, 2, 3 and on.
		_scores.Add(new Entry { board = leaderboardId, value = score, date = DateTime.Now });
		Dictionary<string, object> report = new Dictionary<string, object> { { "leaderboardId", leaderboardId }, { "score", score } };
		Host.Schedule(AnswerDelay, () => GPGManager.ScoreSubmitted(leaderboardId, report));
	}

	// The kept scores of the board within the time scope, best first, ranked from 1; the only
	// player here is the local one, who is also the only friend.
	public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
	{
		if (!_signedIn)
		{
			Host.Schedule(AnswerDelay, () => GPGManager.ScoresNotLoaded(leaderboardId, "not signed in"));
			return;
		}
		DateTime now = DateTime.Now;
		List<Entry> kept = _scores.FindAll(e => e.board == leaderboardId
			&& (timeScope != GPGLeaderboardTimeScope.Today || e.date.Date == now.Date)
			&& (timeScope != GPGLeaderboardTimeScope.Week || (now - e.date).TotalDays < 7));
		// Highest value comes first on every board. Google Play also has boards where a smaller
		// score is better, and this stub does not know a board's order.
		kept.Sort((a, b) => b.value.CompareTo(a.value));
		List<GPGScore> list = new List<GPGScore>();
		for (int i = 0; i < kept.Count; i++)
			list.Add(new GPGScore { leaderboardId = leaderboardId, playerId = PlayerId, displayName = PlayerName, value = kept[i].value, rank = i + 1 });
		Host.Schedule(AnswerDelay, () => GPGManager.ScoresLoaded(list));
	}

	public static void showAchievements() { Debug.Log("PlayGameServices: the achievements screen of the service would open"); }

	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
	{
		Debug.Log("PlayGameServices: the leaderboard screen of the service would open for " + leaderboardId + " (" + timeScope + ")");
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		if (!_signedIn)
		{
			Host.Schedule(AnswerDelay, () => GPGManager.NotUnlocked(achievementId, "not signed in"));
			return;
		}
		bool isNew = _unlocked.Add(achievementId);
		Host.Schedule(AnswerDelay, () => GPGManager.Unlocked(achievementId, isNew));
	}
}

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			Dictionary<string, object> dict = obj as Dictionary<string, object>;
			if (dict == null)
			{
				Debug.Log(obj);
				return;
			}
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, object> kv in dict)
				parts.Add(kv.Key + ": " + kv.Value);
			Debug.Log("{ " + string.Join(", ", parts.ToArray()) + " }");
		}
	}
}
