using System;

/// <summary>
/// Serializable, so it can be edited as store configuration in the Inspector.
/// </summary>
[Serializable]
public class StoreItemInfo
{
	public string localID;
	
	// App store IDs:
	public string appleStoreID;
	public string googleStoreID;
	
	// Name and Description of purchase:
	public string nameID;
	public string descriptionID;
	public string iconNameID;
	
	// Config:
	public int maxOwnable;
	
	// If this store item is a Apsalar RevenueEvent, send this apsalarEventID:
	public string apSalarEventID;
	
	// Only if it has virtual currency.
	public int coinToAssignWhenPurchased;
	/// <summary>
	/// Kept as data only; it is not used here.
	/// </summary>
	public int discount;
	public bool unlockAllCharacters;
	public bool unlockAllEnvironments;
	public string unlockEnvironment;
	
	public override string ToString ()
	{
		return string.Format ("StoreItemInfo<{0},{1}>: {2},{3},{4}", localID, nameID, unlockAllCharacters, unlockAllEnvironments, unlockEnvironment);
	}
}
