/*
 * Upgrade row: after the base fields, it shows the enabled slot for each level below currentLevel
 * and the disabled slot for the rest, and replaces the description with the text for the current
 * level.
 */
using UnityEngine;

public class UIUpgradeItem : UIShopItem {
	public Transform upgradeSlotContainer;
	
	public UIGrid upgradeBarSlotGrid;
	
	public GameObject[] upgradeBarSlot_enabled;
	
	public GameObject[] upgradeBarSlot_disabled;
	
	public override void FillShopItemFields(ShopItem upgrade){
		base.FillShopItemFields(upgrade);
		SetUpgradeValue( (Upgrade) upgrade );
	}
	
	public void SetUpgradeValue(Upgrade upgrade) {
		// Example: maxLevel 5 and currentLevel 2 turn on slots 0-1 and grey out 2-4; both slot
		// arrays need maxLevel entries.
		for(int i=0; i < upgrade.maxLevel; i++) {
			if(i < upgrade.currentLevel) {
				upgradeBarSlot_enabled[i].SetActiveRecursively(true);
				upgradeBarSlot_disabled[i].SetActiveRecursively(false);
			}
			else {
				upgradeBarSlot_enabled[i].SetActiveRecursively(false);
				upgradeBarSlot_disabled[i].SetActiveRecursively(true);
			}
		}
		
		descriptionLabel.text = Localization.Get(upgrade.description + "_" + upgrade.currentLevel);
		SetPriceValue(upgrade);			
	}
}
