/// <summary>
/// Read-only description of a purchasable item, with store identifiers and prices; owned is the
/// only settable property.
/// </summary>
public interface ShopItem
{
    float price { get; }
    string itemName { get; }
    string description { get; }
    string iconName { get; }
    bool canBuy { get; }
    int owned { get; set; }
    int maxOwnable { get; }
    string storeLocalId { get; }
    string storePlatformId { get; }
    string storePrice { get; }
    string storeCurrency { get; }
}
