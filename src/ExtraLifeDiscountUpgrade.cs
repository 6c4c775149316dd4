/*
 * Returns the extra-life discount percentage for the current level, read from discountsPercentage
 * at index currentLevel.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Extra Life Discount")]
public class ExtraLifeDiscountUpgrade : Upgrade 
{
    public float[] discountsPercentage;

    public float currentDiscount
    {
        get {
            return discountsPercentage[currentLevel];
      }
    }
}
