// Stand-in for the ConsoliAds SDK (not the SDK): the object its prefab puts in a scene, with the
// IDs the prefab sets; no ad network is reached, each call is logged.
using UnityEngine;

public class ConsoliAds : MonoBehaviour
{
    public static ConsoliAds Instance;
    public AdIDList adIDList = new AdIDList();

    void Awake()
    {
        Instance = this;
    }

    public void initialize(bool userConsent) => Debug.Log("ConsoliAds: initialised, user consent " + userConsent);

    public void ShowInterstitial(int sceneIndex) => Debug.Log("ConsoliAds: interstitial shown, scene index " + sceneIndex);
}

public class AdIDList
{
    public string gpApplovinID;
}
