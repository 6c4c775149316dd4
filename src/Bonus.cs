/*
 * Base for buyable bonus components. Inspector fields back the ShopItem properties. The price is
 * virtual, and RollingStartBonus overrides it. The four store identifier properties all return
 * empty strings.
 */
using UnityEngine;

public abstract class Bonus : MonoBehaviour, ShopItem {

	public string nameID;
	public string descriptionID;
	public string iconNameID;

	public float priceID;

	public int maxPermitted;
	public string apSalarEventID;

	private int _owned;

	public virtual float price {
		get { return priceID; }
	}

	public string itemName {
		get { return nameID; }
	}

	public string description {
		get { return descriptionID; }
	}

	public string iconName {
		get { return iconNameID; }
	}

	/// <summary>
	/// Buying is refused once owned reaches maxPermitted, so a maxPermitted of 0 means the bonus
	/// can never be bought.
	/// </summary>
	public bool canBuy {
		get { 
			if(owned >= maxPermitted)
				return false;
			return true;
		}
	}

	public int owned {
		get { return _owned; }
		set { _owned = value; }
	}

	public int maxOwnable {
		get { return maxPermitted; }
	}

	public string storeLocalId {
		get { return string.Empty; }
	}

	public string storePlatformId {
		get { return string.Empty; }
	}

	public string storePrice {
		get { return string.Empty; }
	}

	public string storeCurrency {
		get { return string.Empty; }
	}
}
