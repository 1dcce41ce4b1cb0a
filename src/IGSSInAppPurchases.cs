/// <summary>
/// The store's answer to a purchase, for the SKU that was asked for.
/// </summary>
public interface IGSSInAppPurchases
{
    void PurchaseSuccessful(string sku);
    void PurchaseFailed(string sku);
}
