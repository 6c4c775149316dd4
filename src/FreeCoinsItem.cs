/*
 * Describes a shop entry that costs nothing and can always be bought. Price reads 0, owned always
 * reads 0 and ignores writes, the cap is int.MaxValue, and the store price text is the localized
 * "FreePrice" string.
 */
using UnityEngine;

public class FreeCoinsItem : MonoBehaviour, ShopItem
{
	public string nameID;
	public string descriptionID;
	public string iconNameID;
	
	int _owned = 0;
	
	public float price { get { return 0; } }
	public string itemName { get {return nameID;} }
	public string description { get {return descriptionID;} }
	public string iconName { get {return iconNameID;} }
	public bool canBuy { get {return true;} }
	public int owned { get {return 0;} set {} }
	public int maxOwnable { get {return int.MaxValue;} }
	
	public string storeLocalId {get {return string.Empty;}}
	public string storePlatformId {get {return string.Empty;}}
	public string storePrice {get {return Localization.Get("FreePrice");}}
	public string storeCurrency {get {return string.Empty;}}
}
