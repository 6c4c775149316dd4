/*
 * Returns the distance bonus for the current upgrade level, read from distanceBonus at index
 * currentLevel.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Super Rolling")]
public class SuperRollingUpgrade : Upgrade
{

    public float[] distanceBonus;

    public float currentBonus 
    {
        get {
            return distanceBonus[currentLevel];
        }
    }
}
