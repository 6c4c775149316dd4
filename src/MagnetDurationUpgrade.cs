/*
 * Returns the magnet duration for the current upgrade level from durations, indexed by
 * currentLevel from zero.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Magnet Duration")]
public class MagnetDurationUpgrade : Upgrade
{
    public float[] durations;

    public float currentDuration
    {
        get {
            return durations[currentLevel];
        }
    }
}
