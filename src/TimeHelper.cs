/*
 * Clamps frame time to 0 through maxDeltaTime, so a 0.2 s hitch reads as 0.05 s.
 */
using UnityEngine;

public static class TimeHelper
{
	public static float maxDeltaTime = 0.05f;

	public static float clampedDeltaTime
	{
		get
		{
			return Mathf.Clamp(Time.deltaTime, 0f, TimeHelper.maxDeltaTime);
		}
	}
}
