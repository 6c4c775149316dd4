/*
 * Fills a shop row from a ShopItem: the icon, the localized name and description, the price text
 * and, when any are owned, the owned count. The buy button sends a named message to a registered
 * target through NGUI's UIButtonMessage.
 */
using UnityEngine;

public class UIShopItem : MonoBehaviour {
	public UISprite icon;
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel priceLabel;
	public UIButtonMessage buyButtonMessage;
	public UILabel ownedLabel;
	public UISprite quantityBkg;
	
	public void RegisterBuyFunction(GameObject target, string functionToCall) {
		buyButtonMessage.target = target;
		buyButtonMessage.functionName = functionToCall;
	}
	
	public virtual void FillShopItemFields(ShopItem item){
		icon.spriteName = item.iconName;
		nameLabel.text = Localization.Get(item.itemName);
		descriptionLabel.text = Localization.Get(item.description);

		// SetPriceValue is virtual, so a subclass's price text is used here too.
		SetPriceValue(item);

		if(item.owned > 0) {
			if(ownedLabel != null) {
				ownedLabel.enabled = true;
				ownedLabel.text = item.owned.ToString();
			}
			if(quantityBkg != null) {
				quantityBkg.enabled = true;
			}
		}
		else {
			if(ownedLabel != null){
				ownedLabel.enabled = false;
			}
			if(quantityBkg != null) {
				quantityBkg.enabled = false;
			}
		}
	}
	
	public virtual void SetPriceValue(ShopItem item) {
		// The max-owned check comes first, so an item at its limit shows MaxPrice even when it is
		// free.
		if(item.owned >= item.maxOwnable) {
			priceLabel.text = Localization.Get("MaxPrice");
		}
		else if(item.price == 0) {
			priceLabel.text = Localization.Get("FreePrice");
		}
		else{
			priceLabel.text = item.price.ToString("N0", GameData.instance.langManager.cultureInfo);
		}
	}
}
