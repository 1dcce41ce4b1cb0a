// Stand-in for the app store's billing service (not the store): every purchase is answered unpaid.
// Only the tests can make it answer paid.
using UnityEngine;

public static class AppStore
{
    internal static bool paid;

    public static bool Purchase(string sku)
    {
        Debug.Log("AppStore: " + sku + (paid ? " paid" : " not paid"));
        return paid;
    }
}
