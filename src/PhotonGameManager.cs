/*
 * Each Awake makes that instance the static Instance, so the last one awakened wins. Each Update
 * refreshes isInternet, which is true unless Application.internetReachability reports
 * NotReachable.
 */
using UnityEngine;

public class PhotonGameManager : MonoBehaviour
{
    public static PhotonGameManager Instance;
    public Renderer GameBounds;
    public GameObject internetDisconnectedCanvas;

    [HideInInspector] public bool isShieldActivated;
    [HideInInspector] public bool isInternet;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        isInternet = Application.internetReachability != NetworkReachability.NotReachable;
    }
}
