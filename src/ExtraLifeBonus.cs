/*
 * Its in-game price is cut by the upgrade's percent discount and rounded down: 150 at 25% gives
 * 112.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Bonuses/Extra Life")]
public class ExtraLifeBonus : Bonus {
	
	public float inGamePrice;
	public ExtraLifeDiscountUpgrade discountUpgrade;

	public float currentInGamePrice
	{
		get {
			return Mathf.Floor(inGamePrice - (inGamePrice * (discountUpgrade.currentDiscount/100f)));
		}
	}
}
