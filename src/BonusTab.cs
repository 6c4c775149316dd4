/*
 * Points the base buy tab at bonus data: item list, cost calculator, buy action and max-reached
 * string.
 */
using UnityEngine;
using PaymentPlayStore;

public class BonusTab : FillBuyTab
{
	protected override void Init ()	{
		isUpgrades = false;
		maxString = "MaxBonusReached";
		itemList = GameData.instance.bonuses;
		calcCost = GameData.instance.BonusCost;
		doBuy = GameData.instance.BuyBonus;
	}
}
