/*
 * Returns the distance array for the current upgrade level; each Dist entry holds one level's
 * array, starting at level zero.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/Fruits Distances Upgrade")]
public class FruitsDistancesUpgrade : Upgrade
{
    [System.Serializable]
    public class Dist
    {
        public float[] distance;
    }

    public Dist[] probabilities;

    public float[] GetDistances() {
        return probabilities[currentLevel].distance;
    }
}
