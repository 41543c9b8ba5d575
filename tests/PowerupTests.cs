/*
 * Tests the powerups on top of the Play helpers. Each test starts a run, then either lets the road
 * segment place its own pickups or moves a pooled one into the player's way with PlacePickup. It
 * then runs frames and reads the player's mode flags, particles, text, speed and pitch. Timed
 * effects are checked by running just past five seconds and seeing them switched off.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PowerupTests : Play
{
    /// <summary>
    /// Pickups are matched by their box collider's tag, and any at x -1000 or below is left out, so
    /// Placed returns only the ones out on the road.
    /// </summary>
    static List<Transform> Placed(string tag) =>
        Host.FindObjectsOfType<BoxCollider>().FindAll(c => c.tag == tag && c.transform.position.x > -1000f).ConvertAll(c => c.transform);

    [Fact]
    public void SegmentPlacesItsKindsAheadUpToItsCount()
    {
        StartRun();
        float playerX = PlayerPos.x;
        // After 1.1 seconds the first segment has put exactly one LPG and one Magnet ahead. They
        // sit 250 to 355 units past the player's starting x, at height 2.5 and within 8 of the
        // centre line.
        Host.RunSeconds(1.1f);
        Transform lpg = Assert.Single(Placed("LPG"));
        Assert.Single(Placed("Magnet"));
        Assert.InRange(lpg.position.x, playerX + 250f, playerX + 350f + 5f);
        Assert.Equal(2.5f, lpg.position.y);
        Assert.InRange(lpg.position.z, -8f, 8f);
        // Five seconds on, no Flight or Super has been placed and the other two kinds still number
        // two in all, so the segment adds no more than its count.
        Host.RunSeconds(4f);
        Assert.Empty(Placed("Flight"));
        Assert.Empty(Placed("Super"));
        Assert.Equal(2, Placed("LPG").Count + Placed("Magnet").Count);
    }

    [Fact]
    public void TutorialSegmentPlacesNoPowerups()
    {
        StartRun(tutorial: true);
        Host.RunSeconds(2f);
        foreach (string tag in Scenes.PowerupTags) {
            Assert.Empty(Placed(tag));
        }
    }

    [Fact]
    public void TurboBoostsSpeedForFiveSeconds()
    {
        StartRun();
        PlacePickup("LPG");
        // Turbo sets autoSpeed to 1.15 times forwardSpeed (23 when forwardSpeed is 20), turns on
        // its particles and sets the engine pitch to 3.
        Assert.True(RunUntil(() => PM.powerupText.text == "TURBO", 5f));
        Assert.Equal(1.15f * PM.forwardSpeed, PM.autoSpeed, 2);
        Assert.True(PM.turboParticles.activeSelf);
        Assert.Equal(3f, PM._autoSound.pitch);
        Host.RunSeconds(5f);
        Assert.False(PM.turboMode);
        Assert.False(PM.turboParticles.activeSelf);
        // Once turbo is off, the speed settles back to forwardSpeed within a second.
        Assert.True(RunUntil(() => PM.autoSpeed == PM.forwardSpeed, 1f));
    }

    [Fact]
    public void ShieldBoostsAndEndsAfterFiveSeconds()
    {
        StartRun();
        PlacePickup("Super");
        // The shield gives the same 1.15 boost and freezes every rigidbody constraint while it
        // lasts.
        Assert.True(RunUntil(() => PM.powerupText.text == "TURBO SHIELD", 5f));
        Assert.Equal(1.15f * PM.forwardSpeed, PM.autoSpeed, 2);
        Assert.True(PM.superParticles.activeSelf);
        Assert.Equal(RigidbodyConstraints.FreezeAll, PM._rb.constraints);
        Host.RunSeconds(5f);
        Assert.False(PM.superMode);
        Assert.False(PM.superParticles.activeSelf);
    }

    [Fact]
    public void ShieldAbsorbsABikeCrash()
    {
        StartRun();
        RunUntil(() => GameManager.nextRoadChunk.tag == "Road_Bridge");
        Transform bridge = GameManager.nextRoadChunk;
        // The shield is taken just before the bridge, 20 ahead, so it is still on when
        // RideIntoBike reaches a bike; two frames after contact the player is neither dead nor in
        // sudden death.
        RunUntil(() => PlayerPos.x > bridge.position.x - 60f);
        PlacePickup("Super", 20f);
        Assert.True(RunUntil(() => PM.superMode, 2f));
        Assert.True(RideIntoBike());
        Host.Run(2);
        Assert.False(PM.playerDead);
        Assert.False(PM.suddenDeath);
    }

    [Fact]
    public void MagnetRunsForFiveSeconds()
    {
        StartRun();
        PlacePickup("Magnet");
        Assert.True(RunUntil(() => PM.powerupText.text == "MAGNET", 5f));
        Assert.True(PM.magnetParticles.activeSelf);
        // magnetRangeFactor stays at 1 while the magnet runs.
        Assert.Equal(1f, GameManager.magnetRangeFactor);
        Host.RunSeconds(5f);
        Assert.False(PM.magnetMode);
        Assert.False(PM.magnetParticles.activeSelf);
    }

    [Fact]
    public void FlightLiftsTheFlyingModelAndLandsAfterFiveSeconds()
    {
        StartRun();
        PlacePickup("Flight");
        Assert.True(RunUntil(() => PM.powerupText.text == "FLIGHT", 5f));
        Assert.True(PM.flyingAuto.activeSelf);
        Assert.False(PM.groundAuto.activeSelf);
        // Body and Particles are looked up while flying so they can be checked again after
        // landing.
        GameObject body = PM.flyingAuto.transform.Find("Body").gameObject, particles = PM.flyingAuto.transform.Find("Particles").gameObject;
        Assert.True(particles.activeSelf);
        Host.RunSeconds(2f);
        // After two seconds the player has risen above 14.
        Assert.True(PlayerPos.y > 14f);
        // At 5.1 seconds the ground model is back, Body is on, Particles are off and the heading
        // is 180 degrees; one more second brings the player below 0.5.
        Host.RunSeconds(3.1f);
        Assert.False(PM.flightMode);
        Assert.True(PM.groundAuto.activeSelf);
        Assert.False(PM.flyingAuto.activeSelf);
        Assert.True(body.activeSelf);
        Assert.False(particles.activeSelf);
        Assert.Equal(180f, PM.transform.eulerAngles.y, 1);
        Host.RunSeconds(1f);
        Assert.True(PlayerPos.y < 0.5f);
    }
}
