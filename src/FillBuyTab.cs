using UnityEngine;

/// <summary>
/// Base class for shop tabs. Init in a subclass must set itemList, calcCost, doBuy, maxString and
/// isUpgrades, because Fill reads all of them.
/// </summary>
public abstract class FillBuyTab : Tab
{
	public UIGrid grid;
	
	// Slot item prefabs
	public GameObject uiSingleSlotPrefab;
	
	// The list of items to buy (created in subclasses)
	protected ShopItem [] itemList;

	// Delegates
	protected CostDelegate calcCost;
	protected BuyDelegate doBuy;
	
	protected string maxString;

	protected bool isUpgrades;
		
	#region As MonoBehaviour
	void OnEnable()
	{
		Init();
		
		Apsalar.SendEvent("Upgradespressed");			
		// Show the fruit count
		UIManager.instance.fruitWidget.Show();
		
		Fill();
		
	}
	
	void OnDisable()
	{		
		// Maybe some items was bought so save the data now
		if(GameData.ThereIsAnActiveInstance() == true)
			GameData.instance.Save();
		
		// Destroy the prefab instances
		if(grid != null)
			for(int i = grid.transform.GetChildCount(); i > 0; i--)
				GameObject.DestroyImmediate(grid.transform.GetChild(0).gameObject);
	} 
	#endregion
	
	#region Callbacks
	private void BuyButtonPressed(GameObject btn)
	{
		// Get the data of the item to buy
		int index = int.Parse(btn.transform.parent.name);
		
		// Try to buy
		switch(this.doBuy(index))
		{
			// If it was bought
			case GameData.ShopBuyResults.Ok:
				// Refresh data
				if(isUpgrades)
				{
					btn.transform.parent.SendMessage("SetUpgradeValue", itemList[index]);
					GameData.instance.achievementData.UpgradeBought();					
				}
				else
				    btn.transform.parent.GetComponent<UIShopItem>().FillShopItemFields(itemList[index]);

				break;
			
			// There wasn't enough funds (Money in GameData)
			case GameData.ShopBuyResults.NoMoney:
				// Calculate how much more we need
				int more = this.calcCost(index)-GameData.instance.coins;
				
				// Show a message with how much more we need
				UIManager.instance.messageUI.Show(Functions.GetV("NotEnoughMoneyX", more));
				break;
			
			// The item was already at its max value
			case GameData.ShopBuyResults.MaxReached:
				// Show a message saying we already got the max
				UIManager.instance.messageUI.Show(Localization.Get(maxString));
				break;
		}
	}
	#endregion
	
	protected delegate GameData.ShopBuyResults BuyDelegate(int index);	
	protected delegate int CostDelegate(int index);
	
	protected abstract void Init();
	
	#region Fill up the gui grid with item prefabs
	private void Fill()
	{
		UIShopItem uiSI = null;
		
		for(int i = 0, len = itemList.Length; i < len; i++)
		{
			// Instantiate a new item
			if(isUpgrades)
			{
			    // The UIUpgradeItem is stored as a UIShopItem and driven through the same calls.
			    uiSI = ((GameObject)GameObject.Instantiate(uiSingleSlotPrefab)).GetComponent<UIUpgradeItem>();			
			}
			else
			{
			    uiSI = ((GameObject)GameObject.Instantiate(uiSingleSlotPrefab)).GetComponent<UIShopItem>();				
			}			
			
			// Set its index as its name
			uiSI.name = i.ToString("D5");
			
			// Set its parent in the grid
			uiSI.transform.parent = this.grid.transform;

			// Keep the scale of the prefab
			uiSI.transform.localScale =  uiSingleSlotPrefab.transform.localScale;
			
			uiSI.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
			
			// Connect with this tab for buying 
			uiSI.RegisterBuyFunction(this.gameObject, "BuyButtonPressed");
						
			uiSI.FillShopItemFields(this.itemList[i]);
		}
		
		// Sort the grid
		grid.Reposition();
	}
	#endregion
}
