/*
 * When the player's snake head enters its trigger, the power-up glides toward that head for about
 * half a second, then switches its effect on and waits powerUpDuration real-time seconds before
 * switching it off. The effect depends on powerUpType and changes the snake's roof objects, its AI
 * module's collider radius or the shield flag on PhotonGameManager, while a fill bar taken from
 * PowerUpManager counts down. At the end the object clears PowerUpManager.instance.isPowerUp,
 * which lets the manager's spawn loop continue, and deactivates itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PowerUp : MonoBehaviour
{
    public PowerUpType powerUpType;
    public int powerUpDuration = 2;
    private Image filler;
    private bool isBeingEaten;
    private SnakeHead snakeHead;

    private void OnTriggerEnter(Collider obj)
    {
        // While the sequence runs, further trigger contacts are ignored so it cannot start twice.
        if (isBeingEaten)
        {
            return;
        }

        if (obj.GetComponent<SnakeHead>())
        {
            snakeHead = obj.GetComponent<SnakeHead>();
            // Only the player's head collects the power-up; other snake heads pass through without
            // effect.
            if (snakeHead.IsPlayer)
            {
                StartCoroutine(moveAndDisappear(obj.transform));
            }
        }
    }

    private IEnumerator moveAndDisappear(Transform targetTransform)
    {
        isBeingEaten = true;

        var lerper = 0.0f;
        var lerperTime = 0.5f; // How many seconds?

        var currentPosition = transform.position;

        while (lerper <= 1.0f)
        {
            // With lerperTime 0.5 at 60 fps, each frame adds about 0.033, so roughly 30 frames
            // reach 1; the target is one unit below the head.
            lerper += Time.deltaTime / lerperTime;
            if (targetTransform != null)
            {
                transform.position = Vector3.Lerp(currentPosition, targetTransform.position - Vector3.up, lerper);
            }
            else
            {
                // If the head is destroyed mid-glide, the glide ends early but the effect is still
                // applied.
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        DoTheDeed(true);
        // Only the visual child is hidden, because deactivating this object itself would stop the
        // coroutine before the effect is switched off.
        transform.GetChild(0).gameObject.SetActive(false);

        yield return new WaitForSecondsRealtime(powerUpDuration);
        DoTheDeed(false);

        isBeingEaten = false;
        PowerUpManager.instance.isPowerUp = false;
        gameObject.SetActive(false);
    }

    // A destroyed snake's parts are gone with it, so only the flag and the bar are set then.
    private void DoTheDeed(bool value)
    {
        switch (powerUpType)
        {
            case PowerUpType.Magnet:
                // Magnet enlarges the AI module's sphere collider from 15 to 60 while it is
                // active.
                if (snakeHead != null) snakeHead.aimodule.GetComponent<SphereCollider>().radius = value ? 60 : 15;
                if (snakeHead != null) snakeHead.magnetOnRoof.SetActive(value);
                filler = PowerUpManager.instance.magnetFiller;
                break;

            case PowerUpType.Boost:
                if (snakeHead != null) snakeHead.boosterOnRoof.SetActive(value);
                filler = PowerUpManager.instance.boostFiller;
                break;

            case PowerUpType.Shield:
                PhotonGameManager.Instance.isShieldActivated = value;
                if (snakeHead != null) snakeHead.shieldOnRoof.SetActive(value);
                filler = PowerUpManager.instance.shieldFiller;
                break;
        }

        if (!value)
        {
            filler.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine(FillerManager());
        }
    }

    private IEnumerator FillerManager()
    {
        filler.transform.parent.gameObject.SetActive(true);
        // With a duration of 2, the fill goes 1, then 0.5 after one second, then 0, and the bar is
        // hidden.
        var time = (float) powerUpDuration;
        filler.fillAmount = 1f;
        while (time > 0)
        {
            yield return new WaitForSecondsRealtime(1f);
            time -= 1f;
            filler.fillAmount = time / powerUpDuration;
        }

        filler.transform.parent.gameObject.SetActive(false);
    }
}
