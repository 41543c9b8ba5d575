/*
 * Checks the scenes and displays around the run. These are the ambulance chase in scene 2 with its
 * slider, timer and ending, and the cameras' offsets from the player on the ground and in flight.
 * The tests also cover the saved vehicle choice, the FPS counter, popups and render queues, and
 * the start screen's road pooler and spinning test object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests : Play
{
    [Fact]
    public void AmbulanceChaseEndsInTheCutsceneAtTheTarget()
    {
        SkipTutorial();
        Load(2);
        var chase = Host.FindObjectOfType<AmbulanceIndicator>();
        GM.onPlayButton();
        GM.setContact();
        // Five seconds after Play and setContact, the chase slider equals distanceTravelled and
        // the timer reads 85, both as a value and as text.
        Host.RunSeconds(5f);
        Assert.Equal(PM.distanceTravelled, chase.GetComponent<Slider>().value, 3);
        Assert.Equal(85f, chase.timeLeft, 0);
        Assert.Equal("85", chase.timeLefttext.text);
        // Within 80 seconds the cutscene camera replaces the chase camera, and the player is
        // marked dead within five seconds after.
        Assert.True(RunUntil(() => chase.cutsceneCamera.activeSelf, 80f));
        Assert.False(chase.chaseCamera.activeSelf);
        Assert.True(RunUntil(() => PM.playerDead, 5f));
    }

    [Fact]
    public void AmbulanceChaseRunsOutOfTime()
    {
        SkipTutorial();
        Load(2);
        var chase = Host.FindObjectOfType<AmbulanceIndicator>();
        // With only 0.01 left, one frame runs the timer out: ambulance_timeOver and suddenDeath
        // are raised and the label shows 0.
        chase.timeLeft = 0.01f;
        Host.Frame();
        Assert.True(GM.ambulance_timeOver);
        Assert.True(PM.suddenDeath);
        Assert.Equal("0", chase.timeLefttext.text);
    }

    [Fact]
    public void CamerasFollowThePlayerAndWidenInFlight()
    {
        StartRun();
        Host.RunSeconds(1f);
        Transform main = GameObject.Find("Main Camera").transform, side = GameObject.Find("Lat Camera").transform;
        // On the ground the main camera sits 15 behind and 20 above the player, and the
        // first-person camera sits at the player's x, 4.5 up.
        Assert.Equal(PlayerPos.x - 15f, main.position.x, 1);
        Assert.Equal(PlayerPos.y + 20f, main.position.y, 1);
        Assert.True(side.position.z < 40f);
        Transform firstPerson = GameObject.Find("FP Camera").transform;
        Assert.Equal(PlayerPos.x, firstPerson.position.x, 1);
        Assert.Equal(PlayerPos.y + 4.5f, firstPerson.position.y, 1);
        PlacePickup("Flight");
        Assert.True(RunUntil(() => PM.flightMode, 5f));
        // One more frame lets the cameras pick up the flight offsets, which are half as large
        // again: 15 × 1.5 = 22.5 behind and 20 × 1.5 = 30 above.
        Host.Frame();
        Assert.Equal(PlayerPos.x - 22.5f, main.position.x, 1);
        Assert.Equal(PlayerPos.y + 30f, main.position.y, 1);
    }

    [Fact]
    public void SavedVehicleIsTheOneDriven()
    {
        // With vehicle 2 saved, groundElephant is the only active ground or flying model under the
        // player, and its engine sound is the Elephant clip.
        PlayerPrefManager.SetVehicle(2);
        StartRun();
        Host.RunSeconds(1f);
        var on = new List<string>();
        foreach (Transform model in PM.transform) {
            if (model.gameObject.activeSelf && (model.name.StartsWith("ground") || model.name.StartsWith("flying"))) {
                on.Add(model.name);
            }
        }
        Assert.Equal(new[] { "groundElephant" }, on);
        Assert.Equal("Elephant", PM._autoSound.clip.name);
        // The elephant keeps its engine pitch and has its own camera height.
        Assert.Equal(1f, PM._autoSound.pitch);
        Assert.Equal(PlayerPos.y + 25f, GameObject.Find("Main Camera").transform.position.y, 1);
        // The elephant model's first grandchild is switched on.
        Assert.True(PM.groundElephant.transform.GetChild(0).GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void HudShowsFpsPopupsAndRenderOrder()
    {
        Load(1);
        Host.Run(60);
        // After 60 frames the FPS counter reads 50.
        Assert.Equal("50", Host.FindObjectOfType<FPSDisplay>().fpsCounter.text);
        Transform popups = Host.FindObjectOfType<PopupManager>().transform;
        // SetPopupActive(2) shows child 2 together with child 0, and both are hidden again after
        // about a second.
        popups.GetComponent<PopupManager>().SetPopupActive(2);
        Assert.True(popups.GetChild(0).gameObject.activeSelf && popups.GetChild(2).gameObject.activeSelf);
        Host.RunSeconds(1.02f);
        Assert.False(popups.GetChild(0).gameObject.activeSelf || popups.GetChild(2).gameObject.activeSelf);
        var order = Host.FindObjectOfType<SetRenderOrder>();
        // The ground, road and sidewalk materials take render queues 1010, 1011 and 1012, in that
        // order.
        Assert.Equal(new[] { 1010, 1011, 1012 }, new[] { order.ground.renderQueue, order.road.renderQueue, order.sidewalk.renderQueue });
    }

    [Fact]
    public void StartScreenLaysItsRoadAndSpinsTheTest()
    {
        Load(0);
        var pooler = Host.FindObjectOfType<RoadPooler>();
        // The start screen pools three road chunks, at x 0, 400 and 800.
        Assert.Equal(new[] { 0f, 400f, 800f }, pooler.pooledObjects.ConvertAll(o => o.transform.position.x));
        pooler.pooledObjects[1].SetActive(false);
        // GetPooledObject hands back an inactive pooled chunk. When all are active it adds a
        // fourth.
        Assert.Same(pooler.pooledObjects[1], pooler.GetPooledObject());
        pooler.pooledObjects[1].SetActive(true);
        pooler.GetPooledObject();
        Assert.Equal(4, pooler.pooledObjects.Count);
        // One frame has run: the spinner has turned 10 degrees around a point 200 to its right.
        Transform spinner = Host.FindObjectOfType<RotateTest>().transform;
        Assert.Equal(10f, spinner.eulerAngles.y, 1);
        // 2 × 200 × sin 5°, about 34.9, is the chord of a 10 degree turn on a radius of 200.
        Assert.Equal(2f * 200f * Mathf.Sin(5f * Mathf.Deg2Rad), spinner.position.magnitude, 1);
        Host.Run(35);
        // After 35 more frames, 36 in all at 10 degrees each, the spinner has gone the full 360
        // degrees and is back at the origin.
        Assert.Equal(0f, spinner.position.magnitude, 1);
    }
}
