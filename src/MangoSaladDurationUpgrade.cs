/*
 * Returns the mango salad duration for the current upgrade level, read from durations at index
 * currentLevel.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Mango Salad Duration")]
public class MangoSaladDurationUpgrade : Upgrade
{
    public float[] durations;

    public float currentDuration {
        get {
            return durations[currentLevel];
        }
    }
}
