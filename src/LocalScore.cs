/*
 * Local IScore with settable fields for leaderboard, value, user, display name and rank. Its
 * formatted value is built from the number, and ReportScore only calls the callback with true,
 * without sending or saving anything.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LocalScore: IScore {
	private string _leaderboardID;
	private long _value;
	private DateTime _date;
	private string _formattedValue;
	private string _userID;
	private string _nameToShow;
	private int _rank;
	
	/// <summary>
	/// Leaves every string null and the date at default(DateTime).
	/// </summary>
	public LocalScore ()
	{
	}

	public LocalScore (string leaderboardID, long value = 0, string userID = "", string nameToShow = "", int rank = 0)
	{
		_leaderboardID = leaderboardID;
		_value = value;
		_userID = userID;
		_nameToShow = nameToShow;
		_rank = rank;
	}

	#region IScore implementation
	public string leaderboardID {
		get { return _leaderboardID; }
		set { _leaderboardID = value; }
	}

	public long value {
		get { return _value; }
		set { _value = value; }
	}

	public DateTime date {
		get { return _date; }
		set { _date = value; }
	}

	/// <summary>
	/// Built from value each time, so a value of 42 gives "42 points".
	/// </summary>
	public string formattedValue {
		get { return _value + " points"; }
	}

	public string userID {
		get { return _userID; }
		set { _userID = value; }
	}
	
	public string nameToShow {
		get { return _nameToShow; }
		set { _nameToShow = value; }
	}
	
	public int rank {
		get { return _rank; }
		set { _rank = value; }
	}
	
	#endregion
	
	/// <summary>
	/// Calls the callback with success at once; a null callback throws.
	/// </summary>
	public void ReportScore (Action<bool> callback)
	{
		callback.Invoke(true);
	}

}
