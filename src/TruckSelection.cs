/*
 * Holds the coins label and stores a flag in PlayerPrefs saying that all trucks are unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TruckSelection : MonoBehaviour
{
    public Text coinsText;

    public void UnlockAllTruck()
    {
        PlayerPrefs.SetInt("AllTrucksUnlocked", 1);
    }
}
