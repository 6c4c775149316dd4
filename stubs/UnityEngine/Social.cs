// Stand-in for Unity's Social API: the interfaces the game implements or calls, and a local
// platform whose user is never signed in (there is no Game Center here).
using System;

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope
	{
		Today = 0,
		Week = 1,
		AllTime = 2,
	}

	public enum UserScope
	{
		Global = 0,
		FriendsOnly = 1,
	}

	public enum UserState
	{
		Playing = 1,
	}

	public struct Range
	{
		public int from;
		public int count;

		public Range(int fromValue, int valueCount)
		{
			from = fromValue;
			count = valueCount;
		}
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		bool isFriend { get; }
		UserState state { get; }
		Texture2D image { get; }
	}

	/// <summary>
	/// Unity's ILocalUser also has Authenticate, friends and underage; without Authenticate the
	/// user here can never sign in.
	/// </summary>
	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		void ReportProgress(Action<bool> callback);
	}

	public interface IAchievementDescription
	{
		string id { get; set; }
		string title { get; }
		Texture2D image { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
		bool hidden { get; }
		int points { get; }
	}

	public interface IScore
	{
		long value { get; }
		string formattedValue { get; }
		string userID { get; }
		int rank { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		UserScope userScope { get; set; }
		Range range { get; set; }
		TimeScope timeScope { get; set; }
		IScore[] scores { get; }
		void LoadScores(Action<bool> callback);
	}

	/// <summary>
	/// Unity's ISocialPlatform also declares Authenticate, LoadUsers, LoadScores,
	/// CreateLeaderboard, CreateAchievement and ShowAchievementsUI, none of which this one has.
	/// </summary>
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
	}

	// The device's own platform: nobody is signed in, so it reports and loads nothing.
	sealed class LocalPlatform : ISocialPlatform
	{
		internal static readonly LocalPlatform instance = new LocalPlatform();
		readonly LocalUser _user = new LocalUser();

		public ILocalUser localUser { get { return _user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) callback(new IAchievementDescription[0]); }
		public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
		public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
		public void ShowLeaderboardUI() { Debug.Log("Social: no platform to show a leaderboard on"); }
	}

	sealed class LocalUser : ILocalUser
	{
		public string userName { get { return "Player"; } }
		public string id { get { return "0"; } }
		public bool isFriend { get { return false; } }
		public UserState state { get { return UserState.Playing; } }
		public Texture2D image { get { return null; } }
		public bool authenticated { get { return false; } }
	}

	sealed class LocalLeaderboard : ILeaderboard
	{
		public string id { get; set; }
		public UserScope userScope { get; set; }
		public Range range { get; set; }
		public TimeScope timeScope { get; set; }
		public IScore[] scores { get { return new IScore[0]; } }

		public void LoadScores(Action<bool> callback) { if (callback != null) callback(false); }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		// No banner is shown here.
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		public static ISocialPlatform Active { get { return LocalPlatform.instance; } }
		public static ILocalUser localUser { get { return LocalPlatform.instance.localUser; } }
		public static ILeaderboard CreateLeaderboard() { return new LocalLeaderboard(); }

		/// <summary>
		/// The ids are ignored and the callback gets an empty array at once, while Unity's
		/// LoadUsers hands the ids to the active platform to look up.
		/// </summary>
		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			if (callback != null)
				callback(new IUserProfile[0]);
		}
	}
}
