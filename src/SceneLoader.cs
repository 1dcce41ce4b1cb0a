/*
 * Creates one copy of the assigned prefab as soon as this component wakes.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    public GameObject objectToLoad;

    private void Awake()
    {
        Instantiate(objectToLoad);
    }
}
