/*
 * Each Awake stores that instance in the static field, so other scripts can reach the last one
 * awakened.
 */
using UnityEngine;

public class Population : MonoBehaviour
{
    public static Population instance;
    public float spawnCircleLenght;

    void Awake()
    {
        instance = this;
    }
}
