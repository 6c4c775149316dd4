/*
 * Returns the shield duration for the current upgrade level as durations[currentLevel], counting
 * from level zero.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Shield Duration")]
public class ShieldDurationUpgrade : Upgrade 
{


    public float[] durations;

    public float currentDuration
    {
        get {
            return durations[currentLevel];
      }
    }
}
