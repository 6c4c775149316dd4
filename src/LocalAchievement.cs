/*
 * Local IAchievement that stores its percent complete in PlayerPrefs under "achi_" plus its id. It
 * counts as completed at 100 or above, and reporting progress only saves the value and calls the
 * callback with true.
 */
using System;

using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LocalAchievement : IAchievement {
	private string _id;
	private double _percentCompleted;
	
	private DateTime _lastReportedDate;
	private bool _hidden;
	
	public LocalAchievement (string id, double percentCompleted = 0, bool hidden = false)
	{
		_id = id;
		_percentCompleted = percentCompleted;
		_hidden = hidden;
	}

	#region IAchievement implementation
	public string id {
		get { return _id; }
		set { _id = value; }
	}

	public double percentCompleted {
		get { return _percentCompleted; }
		set { _percentCompleted = value; }
	}

	public DateTime lastReportedDate {
		get { return _lastReportedDate; }
		set { _lastReportedDate = value; }
	}

	/// <summary>
	/// Derived from the percentage, so setting percentCompleted to 100 marks it completed.
	/// </summary>
	public bool completed {
		get { return _percentCompleted >= 100; }
	}

	public bool hidden {
		get { return _hidden; }
		set { _hidden = value; }
	}

	/// <summary>
	/// Saves before calling the callback; a null callback throws after the save.
	/// </summary>
	public void ReportProgress (Action<bool> callback)
	{
		SaveOnDisk();
		callback.Invoke(true);
	}
	#endregion
	
	private void SaveOnDisk ()
	{
		// Stored as a float, so the double value is cast down and loses precision.
		PlayerPrefs.DeleteKey("achi_" + _id);
		PlayerPrefs.SetFloat("achi_" + _id, (float)_percentCompleted);
	}
	
	public void LoadFromDisk ()
	{
		if (PlayerPrefs.HasKey("achi_" + _id)) {
			// LoadFromDisk must run after construction to restore saved progress, because the
			// constructor does not read PlayerPrefs.
			_percentCompleted = PlayerPrefs.GetFloat("achi_" + _id);
		} else {
			_percentCompleted = 0;
		}
	}
}
