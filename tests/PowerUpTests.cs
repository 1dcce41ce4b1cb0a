/*
 * Tests the power-up manager, the power-up effects and the follow camera in endless mode, with
 * time moved on by wait commands. The Place helper narrows the manager's prefabs to one type,
 * spawns it at (3, 0, 3), restores the list and marks the manager busy as its own routine would,
 * so each test controls which effect it gets; trigger commands then stand in for a collider
 * touching it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Xunit;

public class PowerUpTests : GameRun
{
    static GameObject[] Spawned() =>
        Engine.objects.Where(g => g.activeInHierarchy && g.GetComponent<PowerUp>() != null).ToArray();

    // Places one power-up of that type by the player, as the manager's routine does.
    static string Place(PowerUpType type)
    {
        var manager = PowerUpManager.instance;
        var prefabs = manager.powerUps;
        // Swapped only for this one spawn and put back at once, so later spawns draw from every
        // type.
        manager.powerUps = prefabs.Where(p => p.GetComponent<PowerUp>().powerUpType == type).ToArray();
        manager.SpawnPowerUp(new Vector3(3, 0, 3), false);
        manager.powerUps = prefabs;
        manager.isPowerUp = true;
        // Single throws unless exactly one power-up is active, so this must be called while none
        // is out.
        return Spawned().Single().name;
    }

    /// <summary>
    /// Passes within 0.01 units; on failure the message shows the actual vector.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, actual.ToString());

    [Fact]
    public void OnePowerUpAtATimeSpawnsOffScreenWithinTheGameBounds()
    {
        StartGame();
        // The first timed spawn comes between 9.9 and 10.5 seconds into the game.
        Do("wait 9.9");
        Assert.Empty(Spawned());
        Do("wait 0.6");
        var position = Spawned().Single().transform.position;
        var view = Camera.main.WorldToViewportPoint(position);
        // Off screen means outside 0 to 1 in viewport x or y, or behind the camera, where z is
        // negative.
        Assert.True(view.x < 0 || view.x > 1 || view.y < 0 || view.y > 1 || view.z < 0, view.ToString());
        Assert.InRange(position.x, -10, 10);
        Assert.InRange(position.z, -10, 10);
        Do("wait 20");
        Assert.Single(Spawned());
    }

    [Fact]
    public void SpawnPowerUpPlacesEachAtRandomWithinTheWiderBounds()
    {
        StartGame();
        for (var i = 0; i < 20; i++) PowerUpManager.instance.SpawnPowerUp(Vector3.zero);
        var positions = Spawned().Select(p => p.transform.position).ToArray();
        Assert.Equal(20, positions.Length);
        // Direct calls spread up to 18.75 either side, wider than the ±10 of the timed spawns, and
        // at least one of the twenty must fall outside ±10.
        Assert.All(positions, p => Assert.True(Math.Abs(p.x) <= 18.75f && Math.Abs(p.z) <= 18.75f, p.ToString()));
        Assert.Contains(positions, p => Math.Abs(p.x) > 10 || Math.Abs(p.z) > 10);
    }

    [Fact]
    public void PlayerPullsInAMagnetThatWidensTheAiRadiusForItsDurationWhileOtherSnakesAreIgnored()
    {
        StartGame();
        var name = Place(PowerUpType.Magnet);
        // A touch from an enemy leaves it where it was after 0.6 s.
        Do($"trigger {name} Enemy", "wait 0.6");
        Near(new Vector3(3, 0, 3), Engine.Find(name).transform.position);

        Do("move Player 1 0 1", $"trigger {name} Player", "wait 0.6");
        // After the player's touch it is pulled to the player at (1, 0, 1), ending one unit lower,
        // and the AI sphere widens from 15 to 60.
        Near(new Vector3(1, -1, 1), Engine.Find(name).transform.position);
        Assert.Equal(60, Get<SphereCollider>("AI").radius);
        Assert.True(Active("MagnetOnRoof") && Active("MagnetTimer"));
        Assert.Equal(1f, PowerUpManager.instance.magnetFiller.fillAmount);
        Do("wait 1");
        // The timer bar falls from 1 to 0.5 in one second; 1.2 s more takes the effect past its
        // end, when the radius goes back to 15 and the manager is free again.
        Assert.Equal(0.5f, PowerUpManager.instance.magnetFiller.fillAmount);

        Do("wait 1.2");
        Assert.Equal(15, Get<SphereCollider>("AI").radius);
        Assert.False(Active("MagnetOnRoof") || Active("MagnetTimer") || Active(name));
        Assert.False(PowerUpManager.instance.isPowerUp);
    }

    [Fact]
    public void BoostShowsItsRoofAndShieldAlsoSetsTheShieldFlagUntilTheyEnd()
    {
        StartGame();
        Do($"trigger {Place(PowerUpType.Boost)} Player", "wait 0.6");
        Assert.True(Active("BoosterOnRoof") && Active("BoostTimer"));
        Do("wait 2");
        Assert.False(Active("BoosterOnRoof") || Active("BoostTimer"));

        Do($"trigger {Place(PowerUpType.Shield)} Player", "wait 0.6");
        Assert.True(Active("ShieldOnRoof") && Active("ShieldTimer") && PhotonGameManager.Instance.isShieldActivated);
        Do("wait 2");
        Assert.False(Active("ShieldOnRoof") || Active("ShieldTimer") || PhotonGameManager.Instance.isShieldActivated);
    }

    /// <summary>
    /// 0.2 s is before the 0.6 s by which the other tests see the effect running, so the player is
    /// destroyed while the power-up is still being pulled; 0.6 s destroys it during the effect.
    /// </summary>
    [Theory]
    [InlineData("0.2")]
    [InlineData("0.6")]
    public void PowerUpEndsAndFreesTheManagerWhenThePlayerIsDestroyedDuringThePullOrTheEffect(string destroyedAfter)
    {
        StartGame();
        var name = Place(PowerUpType.Shield);
        Do($"trigger {name} Player", $"wait {destroyedAfter}");
        UnityEngine.Object.Destroy(Engine.Find("Player"));
        // Three seconds is longer than the effects last in the other tests, so every timer has run
        // out.
        Do("wait 3");
        Assert.False(Active(name) || Active("ShieldTimer") || PhotonGameManager.Instance.isShieldActivated);
        Assert.False(PowerUpManager.instance.isPowerUp);
    }

    [Fact]
    public void CameraFollowsDistanceBehindAndHeightAboveWithDampedYawLookingAtTheTarget()
    {
        StartGame();
        var camera = Engine.Find("Main Camera").transform;
        // At 90° yaw the player faces along +x.
        Engine.Find("Player").transform.rotation = Quaternion.Euler(0, 90, 0);
        Do("move Player 10 2 0");
        // Right after the move the camera has turned only a little of the way towards 90°, because
        // the turn is damped.
        Assert.InRange(camera.eulerAngles.y, 1, 10);
        Do("wait 5");
        // After five seconds it settles 10 behind the player at x 10 (so x 0) and 5 above its y of
        // 2 (so y 7). Looking down at the player from there gives a pitch of atan(5 / 10) ≈ 26.57°
        // at yaw 90; both angles are checked to one decimal place.
        Near(new Vector3(0, 7, 0), camera.position);
        Assert.Equal(90, camera.eulerAngles.y, 1);
        Assert.Equal(26.57, camera.eulerAngles.x, 1);
    }
}
