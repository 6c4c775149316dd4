/*
 * Holds only a duration and a cooldown, which default to 5 and 30.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Bonuses/Slow Motion")]
public class SlowMotionBonus : Bonus {

	public float duration = 5f;
	public float cooldown = 30f;
}
