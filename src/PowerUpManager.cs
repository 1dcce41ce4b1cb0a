/*
 * This singleton spawns one power-up at a time at random map positions outside the main camera's
 * view. It also holds the three countdown bar images that PowerUp reads. The loop waits, picks a
 * position, spawns a random prefab and sets isPowerUp. It then waits until a collected power-up
 * clears that flag and pauses again for a random time. instance is assigned in Awake so that other
 * scripts can reach it from their Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpManager : MonoBehaviour
{
    public static PowerUpManager instance;
    public float timeForNextPowerUp = 10f;

    public GameObject[] powerUps;

    public GameObject magnetTimer;

    [HideInInspector] public Image magnetFiller;

    public GameObject boostTimer;

    [HideInInspector] public Image boostFiller;

    public GameObject shieldTimer;

    [HideInInspector] public Image shieldFiller;

    [HideInInspector] public bool isPowerUp;

    private float spawnRange;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        spawnRange = Population.instance.spawnCircleLenght;
        // The routine's first yield waits timeForNextPowerUp seconds, so the fillers assigned
        // below exist before any power-up can appear.
        StartCoroutine(PowerUpManagerRoutine());

        magnetFiller = magnetTimer.transform.GetChild(0).GetComponent<Image>();
        boostFiller = boostTimer.transform.GetChild(0).GetComponent<Image>();
        shieldFiller = shieldTimer.transform.GetChild(0).GetComponent<Image>();
    }

    private IEnumerator PowerUpManagerRoutine()
    {
        var gameBounds = PhotonGameManager.Instance.GameBounds;
        // With the bounds centred at the origin, a localScale.x of 10 and a bounds size of 100,
        // minX is 0 - 10*100*0.004 = -4. The drawn position is then halved and moved into this
        // manager's space.
        var minX = gameBounds.transform.position.x
                   - gameBounds.transform.localScale.x * gameBounds.bounds.size.x * 0.004f;
        var minZ = gameBounds.transform.position.z
                   - gameBounds.transform.localScale.z * gameBounds.bounds.size.z * 0.004f;
        while (true)
        {
            yield return new WaitForSecondsRealtime(timeForNextPowerUp); // Wait for timeForNextPowerUp
            var rndPosWithin = new Vector3(Random.Range(-minX, minX), 0f, Random.Range(-minZ, minZ));
            rndPosWithin = transform.TransformPoint(rndPosWithin * 0.5f);
            var viewPortPoint = Camera.main.WorldToViewportPoint(rndPosWithin);

            // While the point lies inside the viewport and in front of the camera, a new point is
            // drawn, one try per frame, so power-ups appear off screen.
            while (viewPortPoint.x >= 0f && viewPortPoint.x <= 1f && viewPortPoint.y >= 0f && viewPortPoint.y <= 1f &&
                   viewPortPoint.z >= 0f)
            {
                rndPosWithin = new Vector3(Random.Range(-minX, minX), 0f, Random.Range(-minZ, minZ));

                rndPosWithin = transform.TransformPoint(rndPosWithin * 0.5f);
                viewPortPoint = Camera.main.WorldToViewportPoint(rndPosWithin);

                yield return null;
            }

            SpawnPowerUp(rndPosWithin, false);
            isPowerUp = true;

            while (isPowerUp)
            {
                // The flag is cleared by PowerUp when its effect ends.
                yield return null; // Wait till power-up is eaten
            }

            // The integer overload excludes the maximum, so the pause is 7, 8 or 9 seconds.
            yield return new WaitForSecondsRealtime(Random.Range(7, 10));
        }
    }

    public void SpawnPowerUp(Vector3 spawningPosition, bool randomPosition = true)
    {
        // Spawn power ups on map
        var rndIndex = Random.Range(0, powerUps.Length);
        // The prefab is created at the origin with its own rotation, then placed.
        var spawnedPowerUp = Instantiate(powerUps[rndIndex], Vector3.zero, powerUps[rndIndex].transform.rotation);
        if (randomPosition)
        {
            // This path uses the wider 0.0075 factor and does no camera check.
            MoveTransformOnCircle(spawnedPowerUp.transform);
        }
        else
        {
            spawnedPowerUp.transform.position = spawningPosition;
        }

        // Parenting after placing keeps the world position that was just set.
        spawnedPowerUp.transform.parent = transform;
    }

    public void MoveTransformOnCircle(Transform powerUpTransform)
    {
        Renderer gameBounds = PhotonGameManager.Instance.GameBounds;
        var xAxis =
            gameBounds.transform.position.x - gameBounds.transform.localScale.x * gameBounds.bounds.size.x * 0.0075f;
        var zAxis =
            gameBounds.transform.position.z - gameBounds.transform.localScale.z * gameBounds.bounds.size.z * 0.0075f;
        var rndPosWithin = new Vector3(Random.Range(-xAxis, xAxis), 0f, Random.Range(-zAxis, zAxis));

        rndPosWithin = transform.TransformPoint(rndPosWithin * .5f);

        powerUpTransform.position = rndPosWithin;
    }
}
