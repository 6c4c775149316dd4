/*
 * Returns the probability array for the current upgrade level; probabilities holds one Prob entry
 * per level, beginning with level zero.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/New Fruits")]
public class NewFruitsUpgrade : Upgrade
{

    [System.Serializable]
    public class Prob
    {
        public float[] probability;
    }

    public Prob[] probabilities;

    public float[] GetProbability() {
        return probabilities[currentLevel].probability;
    }
}
