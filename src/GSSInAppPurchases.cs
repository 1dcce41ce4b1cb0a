using UnityEngine;

/// <summary>
/// The scene's products; a purchase asks the store and answers the listener for that SKU.
/// </summary>
public class GSSInAppPurchases : MonoBehaviour
{
    [System.Serializable]
    public class SKU
    {
        public string ID;
    }

    public static GSSInAppPurchases instance;
    public SKU[] SKUS;

    void Awake()
    {
        instance = this;
    }

    public static void PurchaseItem(string id, IGSSInAppPurchases listener)
    {
        if (AppStore.Purchase(id))
        {
            listener.PurchaseSuccessful(id);
        }
        else
        {
            listener.PurchaseFailed(id);
        }
    }
}
