using UnityEngine;
using System;
using System.Collections.Generic;
using PaymentPlayStore;

/// <summary>
/// The game's store layer over the Play Store billing service. storeItemInfos describes every item
/// on sale; LoadStoreItems fetches their store prices into loadedItems, PurchaseItem buys one and
/// answers through the purchase callbacks, RestorePurchases hands back the unlocks already owned.
/// </summary>
public class StoreManager : MonoBehaviour {
	
	private static StoreManager _instance = null;
	public static StoreManager instance {
		get {
			if(_instance == null) {
				_instance = GameObject.FindObjectOfType(typeof(StoreManager)) as StoreManager;
			}
			if(_instance == null) {
				Debug.LogError("Could not locate an StoreManager object");
			}
			return _instance;
		}
	}
	public static bool ThereIsAnActiveInstance() {
		return (_instance != null && _instance.gameObject != null);
	}
	
	/// <summary>
	/// The names are localization keys for the message shown to the player.
	/// </summary>
	public enum PurchaseFailed {
		NotFound,
		TransactionCancelled,
		PaymentNotCompleted
	}
	
	public enum LoadStoreItemsFailed {
		StoreNotAvailable
	}
	
	public StoreItemInfo[] storeItemInfos;
	
	/// <summary>
	/// Null until LoadStoreItems has heard from the store.
	/// </summary>
	[NonSerialized]
	public StoreItem[] loadedItems = null;
	
	// local id, quantity, whether to tell the player
	public Action<string, int, bool> purchasedSuccessCallback;
	public Action<PurchaseFailed, string> purchasedFailedCallback;
	// local id of each restored item
	public Action<string> restorePurchaseSuccessCallback;
	public Action<string> restoreItemsFailedCallback;
	
	void Awake() {
		_instance = this;
	}
	
	void OnDestroy() {
		_instance = null;
	}
	
	public StoreItemInfo GetStoreItemInfoFromLocalID(string localID) {
		return Array.Find(storeItemInfos, (StoreItemInfo info) => info.localID == localID);
	}
	
	StoreItemInfo GetStoreItemInfoFromStoreID(string storeID) {
		return Array.Find(storeItemInfos, (StoreItemInfo info) => info.googleStoreID == storeID);
	}
	
	public void LoadStoreItems(Action loaded, Action<LoadStoreItemsFailed, string> failed) {
		string[] storeIDs = new string[storeItemInfos.Length];
		for(int i = 0; i < storeItemInfos.Length; i++) {
			storeIDs[i] = storeItemInfos[i].googleStoreID;
		}
		
		PlayStore.QueryProducts(storeIDs, (Product[] products) => {
			List<StoreItem> items = new List<StoreItem>();
			foreach(Product product in products) {
				StoreItemInfo info = GetStoreItemInfoFromStoreID(product.productId);
				if(info != null) {
					items.Add(new StoreItem(info.localID, product.productId, product.price, product.currencyCode));
				}
			}
			loadedItems = items.ToArray();
			if(loaded != null) {
				loaded();
			}
		}, (string error) => {
			Debug.LogWarning(string.Format("{0}.LoadStoreItems: {1}", this, error));
			if(failed != null) {
				failed(LoadStoreItemsFailed.StoreNotAvailable, error);
			}
		});
	}
	
	public void PurchaseItem(string localID) {
		StoreItemInfo info = GetStoreItemInfoFromLocalID(localID);
		if(info == null) {
			Fail(PurchaseFailed.NotFound);
			return;
		}
		
		PlayStore.Purchase(info.googleStoreID, (string storeID) => {
			if(purchasedSuccessCallback != null) {
				purchasedSuccessCallback(localID, 1, true);
			}
		}, (string storeID, PurchaseError error) => {
			Fail(error == PurchaseError.ItemUnavailable ? PurchaseFailed.NotFound : PurchaseFailed.PaymentNotCompleted);
		});
	}
	
	void Fail(PurchaseFailed reason) {
		if(purchasedFailedCallback != null) {
			purchasedFailedCallback(reason, Localization.Get(reason.ToString()));
		}
	}
	
	/// <summary>
	/// Unlocks are owned for good and come back; coin packs are used up when bought and do not.
	/// </summary>
	public void RestorePurchases() {
		PlayStore.RestorePurchases((string[] storeIDs) => {
			foreach(string storeID in storeIDs) {
				StoreItemInfo info = GetStoreItemInfoFromStoreID(storeID);
				if(info == null) {
					if(restoreItemsFailedCallback != null) {
						restoreItemsFailedCallback(storeID);
					}
					continue;
				}
				if(info.coinToAssignWhenPurchased > 0) {
					continue;
				}
				if(purchasedSuccessCallback != null) {
					purchasedSuccessCallback(info.localID, 1, false);
				}
				if(restorePurchaseSuccessCallback != null) {
					restorePurchaseSuccessCallback(info.localID);
				}
			}
		});
	}
}
