/*
 * Returns the burst duration for the current upgrade level as durations[currentLevel], counting
 * from level zero.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Burst Duration")]
public class BurstDurationUpgrade : Upgrade
{
    public float[] durations;

    public float currentDuration
    {
        get {
            return durations[currentLevel];
      }
    }
}
