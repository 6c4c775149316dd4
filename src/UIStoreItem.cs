/*
 * Store row variant: the price is the item's storePrice text as given. A StoreItem also fills
 * "%amount%" in the description with its coin amount and shows a discount badge when the discount
 * is above 0, so 20 becomes "20%".
 */
using UnityEngine;

public class UIStoreItem : UIShopItem {
	public string storeLocalId;
	
	public DiscountContainer discoutContainer;
	
	public override void SetPriceValue(ShopItem item){
		priceLabel.text = item.storePrice;
	}
	
	public override void FillShopItemFields(ShopItem item){
		
		StoreItem storeItem = item as StoreItem;
		
		if(storeItem == null){
			base.FillShopItemFields(item);
			discoutContainer.hide();
		}
		else{
			storeLocalId = storeItem.storeLocalId;
			
			base.FillShopItemFields(item);
			
			descriptionLabel.text = descriptionLabel.text.Replace("%amount%", storeItem.storeItemInfo.coinToAssignWhenPurchased.ToString());
			
			if(storeItem.storeItemInfo.discount > 0) {
				discoutContainer.amount = storeItem.storeItemInfo.discount + "%";
				discoutContainer.text = Localization.Get("DiscountBonus");
				discoutContainer.show();
			}
			else{
				discoutContainer.hide();
			}
		}
	}
}
