/*
 * Drives a store screen that loads store items when enabled and lets the player buy them. Enabling
 * points GameData's purchase callbacks at this screen and asks StoreManager to load items. While
 * the load is pending, a loading object is shown and a timeout counts up toward switching back to
 * the previous state. A successful load broadcasts the target to buy buttons when no slot prefab
 * is set. If a grid is set, it also fills the grid with one slot per coin-granting item. A failed
 * load shows a localized message.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using PaymentPlayStore;

public class BuyXUIState : UIState
{
	/// <summary>
	/// The caller sets this before enabling the screen; both Back and the timeout switch to it.
	/// </summary>
	[System.NonSerialized]	public UIState uiToGoWhenBackIsPressed;
	[System.NonSerialized] public string target;

	public UIPanel panel;
	public UIGrid grid;
	public GameObject uiSingleSlotPrefab;
	public GameObject loadingObject;

	public float timeOut = 6.0f;
	protected float _timeoutTimer;
	/// <summary>
	/// True only while a store load is pending; RefreshPackages sets it and either load callback
	/// clears it.
	/// </summary>
	protected bool _timeOutActive;

	private void OnEnable() {
		_timeOutActive = false;
		if(uiSingleSlotPrefab == null) {
			// Without a slot prefab, an empty target is broadcast before loading, and the real
			// target is broadcast once loading succeeds.
			BroadcastMessage("BuyButtonActivate", System.String.Empty);	
		}
		RefreshPackages();
		GameData.instance.purchasedNotificationSuccessCallback = PurchaseSuccedeed;
		GameData.instance.purchasedNotificationFailedCallback = PurchaseFailed;
		GameData.instance.pressedOkAfterPurchaseAction = BackButtonPressed;
	}

	private void OnDisable() {
		// Each singleton is checked for an active instance first, so disabling without one skips
		// that cleanup.
		if(StoreManager.ThereIsAnActiveInstance()) {
			StoreManager.instance.restorePurchaseSuccessCallback = null;
			StoreManager.instance.restoreItemsFailedCallback = null;
		}
		if(GameData.ThereIsAnActiveInstance()) {
			GameData.instance.pressedOkAfterPurchaseAction = null;
			GameData.instance.Save();
		}
		Clear();
	}
	
	private void Update() {
		if(_timeOutActive) {
			_timeoutTimer += Time.deltaTime;
			// Strictly greater: with a timeOut of 6, Back fires on the first frame when the summed
			// frame times pass 6 seconds.
			if(_timeoutTimer > timeOut) {
				BackButtonPressed();
			}
		}
	}
	
	private void BackButtonPressed() {
        UIManager.instance.currentState = uiToGoWhenBackIsPressed;
	}
	
	private void RefreshPackages() {
		_timeOutActive = true;
		_timeoutTimer = 0;
		loadingObject.SetActive(true);
		// Whichever callback runs clears the timeout flag and hides the loading object.
		StoreManager.instance.LoadStoreItems(LoadStoreItemsComplete, LoadStoreItemsFailed);
	}

	private void Clear() {
		if(grid != null) {
			foreach(Transform t in grid.transform) {
				// Destroy is deferred until the end of the frame, so the children being iterated
				// stay in place during the loop.
				GameObject.Destroy(t.gameObject);	
			}
		}
	}
	
	private void LoadStoreItemsComplete() {
		if(uiSingleSlotPrefab == null) {
			if(string.IsNullOrEmpty(target)) {
				Debug.LogError(this + " no target set");
			}
			BroadcastMessage("BuyButtonActivate", target);	
		}

		if(grid != null) {
			List<StoreItem> coinStoreItems = new List<StoreItem>();
			foreach(StoreItem storeItem in StoreManager.instance.loadedItems) {
				StoreItemInfo googleItem = StoreManager.instance.GetStoreItemInfoFromLocalID(storeItem.storeLocalId);
				// Only items that grant coins get a slot, so an item granting 0 coins is skipped.
				if(googleItem.coinToAssignWhenPurchased <= 0) continue;
				
				coinStoreItems.Add(storeItem);
			}
			
			StoreItem[] storeItems = coinStoreItems.ToArray();
			// Sorting by storeLocalId fixes the display order regardless of the order the store
			// returns items in.
			System.Array.Sort(storeItems, delegate(StoreItem item1, StoreItem item2) {
				return item1.storeLocalId.CompareTo(item2.storeLocalId);
			});
			
			if(storeItems != null) {
				UIStoreItem uiStoreItem;
				StoreItem storeItem;
				for(int i = 0, length = storeItems.Length; i < length; i++) {
					if(storeItems[i] == null) continue;
					uiStoreItem = (Instantiate(uiSingleSlotPrefab) as GameObject).GetComponent<UIStoreItem>();
					// The name carries the sorted position, zero-padded; for example, index 3
					// becomes 00003.
					uiStoreItem.name = i.ToString("D5");
					uiStoreItem.transform.parent = grid.transform;
					uiStoreItem.transform.localScale = uiSingleSlotPrefab.transform.localScale;
					uiStoreItem.transform.localPosition = new Vector3(0,0,2.5f);
					uiStoreItem.RegisterBuyFunction(gameObject, "BuyButtonPressed");
					storeItem = storeItems[i];
					uiStoreItem.FillShopItemFields(storeItem);
				}
			}
			grid.Reposition();
		}
		loadingObject.SetActive(false);
		_timeOutActive = false;
			
	}
	
	private void LoadStoreItemsFailed(StoreManager.LoadStoreItemsFailed failedReason, string errorMessage) {
		_timeOutActive = false;
		loadingObject.SetActive(false);
        // The failure reason's name serves as the localization key, and dismissing the message
        // goes back.
        UIManager.instance.messageUI.Show(Localization.Get(failedReason.ToString()), BackButtonPressed);
	}

	private void PurchaseItem(string localStoreID) {
		Debug.Log(string.Format("{0}.PurchaseItem({1})" ,this, localStoreID));
		loadingObject.SetActive(true);
		StoreManager.instance.PurchaseItem(localStoreID);
	}

	private void PurchaseSuccedeed(string localStoreID, int quantity) {
		Debug.Log(string.Format("{0}.PurchaseSuccedeed({1},{2})" ,this, localStoreID, quantity));
		loadingObject.SetActive(false);
	}

	private void PurchaseFailed(StoreManager.PurchaseFailed failedReason, string errorMessage) {
		Debug.Log(string.Format("{0}.PurchaseFailed({1},{2})" ,this, failedReason, errorMessage));
		// Both purchase results only log and hide the loading object.
		loadingObject.SetActive(false);
	}
	
	public void BuyButtonPressed(GameObject btn) {
		Debug.Log(this + " button " + btn);
		// The pressed button must be a direct child of the slot whose storeLocalId is bought.
		PurchaseItem(btn.transform.parent.GetComponent<UIStoreItem>().storeLocalId);
	}

}
