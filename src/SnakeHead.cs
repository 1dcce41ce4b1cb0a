using UnityEngine;

public class SnakeHead : MonoBehaviour
{
    public bool IsPlayer;
    // Carries the SphereCollider that the AI snakes sense with.
    public GameObject aimodule;
    public GameObject magnetOnRoof;
    public GameObject boosterOnRoof;
    public GameObject shieldOnRoof;
}
