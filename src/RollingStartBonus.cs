/*
 * Distance is the base plus the upgrade bonus. Price is the base cut by the discount percentage
 * and rounded down, so 1000 at 15% costs 850.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Bonuses/Rolling Start")]
public class RollingStartBonus : Bonus {
	
	public float distance = 500f;
	public float speedMultiplier = 3f;

	public SuperRollingUpgrade distanceUpgrade;
	public RollingStartDiscountUpgrade discountUpgrade;
	
	public float currentDistance
	{
		get { return distance + distanceUpgrade.currentBonus; }
	}

	public override float price {
		get { return Mathf.Floor(priceID - ((priceID * discountUpgrade.currentDiscountPercentage) / 100f)); }
	}
}
