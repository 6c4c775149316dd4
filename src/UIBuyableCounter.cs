using UnityEngine;

public class UIBuyableCounter : MonoBehaviour {
	public enum BuyableType{
		Bonuses,
		Upgrades,
		SumOfBoth
	}
	
	public BuyableType whatToShow;
	
	public UILabel label;

	// Use this for initialization
	void OnEnable(){
		// Without GameData there is nothing to count, so the badge hides itself.
		if(GameData.ThereIsAnActiveInstance())
			Refresh();
		else
			gameObject.SetActiveRecursively(false);
	}
	
	void Refresh(){
		int count = 0;
		switch(whatToShow){
		case BuyableType.Bonuses:
			count = GameData.instance.BuyableBonusesCount();
			break;
		case BuyableType.Upgrades:
			count = GameData.instance.BuyableUpgradeCount();
			break;
		case BuyableType.SumOfBoth:
			count = GameData.instance.BuyableBonusesCount() + GameData.instance.BuyableUpgradeCount();
			break;
		}
		
		// A zero count hides what the badge holds instead of showing "0"; the badge itself stays
		// active, so showing its screen runs Refresh again.
		foreach(Transform child in transform)
			child.gameObject.SetActiveRecursively(count != 0);
		label.text = count.ToString();
	}
}
