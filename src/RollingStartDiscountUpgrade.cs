/*
 * Returns the rolling start discount percentage for the current upgrade level, read from
 * discountsPercentage at index currentLevel.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Rolling Start Discount")]
public class RollingStartDiscountUpgrade : Upgrade 
{

    public float[] discountsPercentage;

    public float currentDiscountPercentage
    {
        get {
            return discountsPercentage[currentLevel];
      }
    }
}
