/*
 * Wraps one platform store product as a ShopItem and keeps its store ids, price and currency
 * strings. It looks up its StoreItemInfo through StoreManager by local id, and name, description,
 * icon and cap come from that info.
 */
using UnityEngine;

public class StoreItem : ShopItem
{
	int _owned = 0;
	
	string _storeLocalId;
	string _storePlatformId;
	string _storePrice;
	string _storeCurrency;
	
	StoreItemInfo _storeItemInfo;
	
	public StoreItem(string storeLocalId, string storePlatformId, string storePrice, string storeCurrency)
	{
		_storeLocalId = storeLocalId;
		_storePlatformId = storePlatformId;
		_storePrice = storePrice;
		_storeCurrency = storeCurrency;
		_storeItemInfo = StoreManager.instance.GetStoreItemInfoFromLocalID(storeLocalId);
	}
	
	// No willb used:
	public float price { get { return 0; } }
	
	public string itemName { get {return _storeItemInfo.nameID;} }
	public string description { get {return _storeItemInfo.descriptionID;} }
	public string iconName { get {return _storeItemInfo.iconNameID;} }
	
	public bool canBuy 
	{ 
		get 
		{
			// For example, with maxOwnable 1 and owned 1, 1 >= 1 gives false; maxOwnable 0 blocks
			// buying even when none are owned.
			if (owned >= _storeItemInfo.maxOwnable) return false;
			return true;
		} 
	}
	
	public int owned { get {return _owned;} set {_owned = value;} }
	public int maxOwnable { get {return _storeItemInfo.maxOwnable;} }
	
	public string storeLocalId { get {return _storeLocalId;} }
	public string storePlatformId { get {return _storePlatformId;} }
	public string storePrice { get {return _storePrice;} }
	public string storeCurrency { get {return _storeCurrency;} }
	
	public StoreItemInfo storeItemInfo { get {return _storeItemInfo;} }
}
