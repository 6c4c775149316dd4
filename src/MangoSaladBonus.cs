/*
 * Lasts its base duration plus the upgrade's extra duration, so 10 plus 3 gives 13.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Bonuses/Mango Salad")]
public class MangoSaladBonus : Bonus {
	
	public float duration;
	public MangoSaladDurationUpgrade durationUpgrade;

	public float currentDuration
	{
		get { return duration + durationUpgrade.currentDuration; }
	}
}
