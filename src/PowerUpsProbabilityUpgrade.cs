/*
 * Returns the power-up probability for the current upgrade level, read from probabilities at index
 * currentLevel.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Upgrades/PowerUps Probability")]
public class PowerUpsProbabilityUpgrade : Upgrade
{

    public float[] probabilities;

    public float currentProbability
    {
        get {
            return probabilities[currentLevel];
      }
    }
}
