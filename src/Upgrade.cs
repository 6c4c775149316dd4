/*
 * Base class for shop upgrades, each storing a level that subclasses and the price map to
 * per-level values. The ShopItem fields come from the name, description and icon IDs. currentLevel
 * and owned read and write the same field.
 */
using UnityEngine;

public abstract class Upgrade : MonoBehaviour, ShopItem
{
    public string nameID;
    public string descriptionID;
    public string iconNameID;
    public float[] prices;

    int _currentLevel = 0; // if 0, not bought
    public string apSalarEventID;

    public int maxLevel;

    /// <summary>
    /// Indexes prices by the current level, so prices needs an entry for each level up to maxLevel;
    /// levels are not clamped here.
    /// </summary>
    public float price {
        get {
            return prices[currentLevel];
        }
    }

    public string itemName {
        get {
            return nameID;
        }
    }

    public string description {
        get {
            return descriptionID;
        }
    }

    public string iconName {
        get {
            return iconNameID;
        }
    }

    /// <summary>
    /// Buying stops once the level reaches maxLevel; for example, with maxLevel 3, levels 0 to 2
    /// can still buy.
    /// </summary>
    public bool canBuy {
        get {
            if (currentLevel >= maxLevel) {
                return false;
            }
            return true;
        }
    }

    public int currentLevel
    {
        get { return _currentLevel;}
        set { _currentLevel = value;}
    }

    public int owned
    {
        get { return _currentLevel; }
        set { _currentLevel = value; }
    }

    public int maxOwnable
    {
        get { return maxLevel; }
    }

    public string storeLocalId
    {
        get { return string.Empty; }
    }

    public string storePlatformId
    {
        get { return string.Empty; }
    }

    public string storePrice
    {
        get { return string.Empty; }
    }

    public string storeCurrency
    {
        get { return string.Empty; }
    }

}
