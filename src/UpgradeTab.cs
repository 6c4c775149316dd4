/*
 * Configures the shared buy tab for upgrades, binding GameData's upgrade list, cost method and buy
 * method.
 */
using UnityEngine;

public class UpgradeTab : FillBuyTab {
	protected override void Init() {
		isUpgrades = true;
		maxString = "MaxUpgradeItem";
		itemList = GameData.instance.upgrades;
		
		calcCost = new CostDelegate(GameData.instance.UpgradeCost);
		doBuy = new BuyDelegate(GameData.instance.BuyUpgrade);
	}
}
