/*
 * Shows one store entry's price and forwards purchase presses. After each enable, Update keeps
 * calling UpdatePrice until it returns true. A press sends PurchaseItem with itemID to the target
 * panel.
 */
using UnityEngine;
using System;

public class Item : MonoBehaviour
{
	public UIPanel target;
	public string itemID;
	public int premiumPackTheresold;
	public UILabel priceLabel;
	
	/// <summary>
	/// Cleared in OnEnable, so the price is looked up again each time the entry is shown.
	/// </summary>
	private bool loadedPrice;
	
	void OnEnable()
	{
		loadedPrice = false;
	}
	
	void Update()
	{
		if (!loadedPrice)
		{
			loadedPrice = UpdatePrice();
		}
	}
	
	public void UnlockButtonPressed()
	{
		target.SendMessage("PurchaseItem", itemID);
	}
	
	private bool UpdatePrice()
	{
		StoreItem[] items = StoreManager.instance.loadedItems;
		if (items == null)
		{
			return false;
		}
		
		StoreItem p = Array.Find<StoreItem>(items, (it => it.storeLocalId == itemID));
		if (p == null)
		{
			Debug.LogWarning(string.Format("{0}: couldn't find a matching item <{1}>", this, itemID));
		}
		else
		{
			priceLabel.text = p.storePrice;
		}

		// Returns true even when no item matches, which stops the per-frame retries. Only a null
		// item list, meaning the store manager has not loaded yet, keeps them going.
		return true;
	}
	
	public override string ToString()
	{
		return string.Format("Item<" + name + "," + itemID + ">");
	}
}
