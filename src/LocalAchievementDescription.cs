/*
 * Local IAchievementDescription that holds an id, localized texts, hidden flag and points. Its
 * members are implemented explicitly, so they can be reached only through an
 * IAchievementDescription reference, and the texts can be replaced later through
 * SetLocalizedStrings.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LocalAchievementDescription : IAchievementDescription {
	private string _id = string.Empty;
	private string _title = string.Empty;
	private string _achievedDescription = string.Empty;
	private string _unachievedDescription = string.Empty;
	private bool _hidden = false;
	
	private int _points = 0;
	
	public LocalAchievementDescription (string id, string title, string achievedDescription, string unachievedDescription, bool hidden = false, int points = 0)
	{
		_id = id;
		
		_hidden = hidden;
		_points = points;
		
		SetLocalizedStrings(title, achievedDescription, unachievedDescription);
	}

	#region IAchievementDescription implementation
	/// <summary>
	/// Explicit implementation: the setter is reachable only through the interface.
	/// </summary>
	string IAchievementDescription.id {
		get { return _id; }
		set { _id = value; }
	}

	string IAchievementDescription.title {
		get { return _title; }
	}

	/// <summary>
	/// No image is kept locally, so this getter always returns null.
	/// </summary>
	Texture2D IAchievementDescription.image {
		get { return null; }
	}

	string IAchievementDescription.achievedDescription {
		get { return _achievedDescription; }
	}

	string IAchievementDescription.unachievedDescription {
		get { return _unachievedDescription; }
	}

	bool IAchievementDescription.hidden {
		get { return _hidden; }
	}
	
	int IAchievementDescription.points {
		get { return _points; }
	}
	#endregion	
	
	/// <summary>
	/// Replaces all three texts together; the constructor also goes through this method.
	/// </summary>
	public void SetLocalizedStrings(string title, string achievedDescription, string unachievedDescription)
	{
		_title = title;
		_achievedDescription = achievedDescription;
		_unachievedDescription = unachievedDescription;
	}
}
