/*
 * Serializable record, editable in the Inspector, that maps an achievement's local id to its
 * platform ids and holds its group, numeric threshold, reward and visibility flags.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementInfos {

	public string localID;
	public string gameCenterID;
	public string googlePlayID;
	public string greeID;
	
	public string achievementGroup = string.Empty;
	/// <summary>
	/// AchievementData reads this with int.Parse as the tier threshold, so it must be integer text
	/// for any id used there.
	/// </summary>
	public string numericValue = string.Empty;
	
	public bool useGroupDescription = false;
	public float rewardValue = 0f;

	public bool hidden = false;
	
	public AchievementInfos ()
	{
	}
}
