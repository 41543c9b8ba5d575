/*
 * Drives the game scene from the Play button through a run. The tests cover the countdown, speed,
 * engine pitch and distance, touch steering, swipe turns, the order in which road chunks are laid,
 * flight cut short before a tunnel, and the tutorial's pauses. Touches come from Input.SetTouches,
 * Input.Click and the Swipe and Hold helpers. Host frames move the world forward, and results are
 * read from GameManager statics and PlayerMovement fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : Play
{
    [Fact]
    public void PlayShowsTheCountdownWhileTheDriverWalksIn()
    {
        SkipTutorial();
        Load(1);
        var driver = Host.FindObjectOfType<DriverEntry>();
        // Play hides the main menu and shows 3. After 1.05 seconds the text reads 2 and WaitForIt
        // still holds. Two seconds later the countdown is gone, the walking driver is hidden and
        // the driver stands within 0.75 of the player's z.
        GM.onPlayButton();
        Assert.False(GM.MainMenu.activeSelf);
        Assert.Equal("3", GM.countdown.GetComponent<Text>().text);
        Host.RunSeconds(1.05f);
        Assert.Equal("2", GM.countdown.GetComponent<Text>().text);
        Assert.True(GameManager.WaitForIt);
        Host.RunSeconds(2f);
        Assert.False(GameManager.WaitForIt);
        Assert.False(GM.countdown.activeSelf);
        Assert.False(driver.walkingDriver.activeSelf);
        Assert.True(Mathf.Abs(driver.transform.position.z - PlayerPos.z) <= 0.75f);
    }

    [Fact]
    public void DrivingSpeedsUpWithEnginePitchAndDistance()
    {
        StartRun();
        Host.RunSeconds(1f);
        Assert.Equal(20f, PM.autoSpeed, 2);
        Assert.Equal("20", PM.speedValue.text);
        // After one second the speed is 20 and the pitch is 0.5 + 0.2 × 1.5 = 0.8.
        Assert.Equal(0.5f + 0.2f * 1.5f, PM._autoSound.pitch, 2);
        // Distance is taken before the step's move, in thousands of units from the start.
        Assert.InRange(PM.distanceTravelled, (PlayerPos.x - Scenes.StartX - 1f) / 1000f, (PlayerPos.x - Scenes.StartX) / 1000f);
    }

    [Fact]
    public void HoldingASideSteersUpToTheRoadEdgeButNotFromTheTopBar()
    {
        StartRun();
        // Holding at screen x 300 moves z to 10 in half a second and to 15 after a further second,
        // where the road edge stops it.
        Hold(300f);
        Host.RunSeconds(0.5f);
        Assert.Equal(10f, PlayerPos.z, 1);
        Assert.True(PM.groundAuto.GetComponent<Animator>().GetBool("Left"));
        Host.RunSeconds(1f);
        Assert.Equal(15f, PlayerPos.z, 1);
        Input.SetTouches();
        Host.Frame();
        // After the finger is lifted, holding at x 1600 brings z back to 5.
        Hold(1600f);
        Host.RunSeconds(0.5f);
        Assert.Equal(5f, PlayerPos.z, 1);
        // A hold at y 1000 counts as the top bar and leaves z at 5.
        Hold(300f, 1000f);
        Host.RunSeconds(0.5f);
        Assert.Equal(5f, PlayerPos.z, 1);
    }

    [Fact]
    public void SwipeLeftTurnsALeftChunk()
    {
        StartRun();
        // Once sectionRegistry is 2 the current chunk is the left turn, and its pivot is taken as
        // 200 past the chunk's x.
        Assert.True(RunUntil(() => GameManager.sectionRegistry == 2));
        Transform left = GameManager.currentRoadChunk;
        float pivot = left.position.x + 200f;
        // A swipe from x 1500 down to 1200 is a left swipe; six frames later the chunk has turned
        // 90 degrees.
        Swipe(1500f, 1200f);
        Host.Run(6);
        Assert.Equal(90f, left.eulerAngles.y, 1);
        // The player is put at the pivot, on the turned road, and goes on from there.
        Assert.Equal(pivot, left.position.x, 1);
        Assert.InRange(PlayerPos.x, pivot, pivot + 10f);
        Assert.False(GameManager.isTurning);
    }

    [Fact]
    public void SwipeOnAStraightChunkDoesNotTurn()
    {
        StartRun();
        // The chunk at 400 is a plain Road, so the same left swipe leaves it at 0 degrees and sets
        // neither canTurn nor a direction.
        Assert.True(RunUntil(() => GameManager.currentRoadChunk.position.x == 400f));
        Swipe(1500f, 1200f);
        Host.Run(6);
        Assert.Equal(0f, GameManager.currentRoadChunk.eulerAngles.y, 1);
        Assert.False(GameManager.canTurn);
        Assert.Equal(0, GameManager.directionToTurn);
    }

    [Fact]
    public void RoadLaysChunksAheadStepsUpSpeedAndDimsTunnels()
    {
        StartRun();
        var laid = new List<string>();
        // record logs the next chunk's tag and x only when it changes, so each chunk appears once.
        System.Action record = () => {
            string next = GameManager.nextRoadChunk.tag + "@" + GameManager.nextRoadChunk.position.x;
            if (laid.Count == 0 || laid[laid.Count - 1] != next) {
                laid.Add(next);
            }
        };
        RunUntil(() => GameManager.currentRoadChunk.tag == "Road_Tunnel", 60f, record);
        // RunUntil returns before calling eachFrame on the frame that meets the condition, so the
        // last chunk is recorded by hand.
        record();
        // Chunks sit 400 apart, except the tunnel, which takes 800: the chunk after it is at 2400.
        Assert.Equal(new[] { "Road@0", "Road@400", "Road_Com@800", "Road_Left@1200", "Road_Tunnel@1600", "Road_St@2400" }, laid);
        var light = GameObject.FindWithTag("MLight").GetComponent<Light>();
        // Inside the tunnel the MLight light dims to 0.1 and forwardSpeed has stepped up to 120;
        // on the Road_St after it the light is back at 1.
        Assert.Equal(0.1f, light.intensity);
        Assert.Equal(120f, PM.forwardSpeed);
        RunUntil(() => GameManager.currentRoadChunk.tag == "Road_St");
        Assert.Equal(1f, light.intensity);
    }

    [Fact]
    public void FlightEndsBeforeATunnel()
    {
        StartRun();
        RunUntil(() => GameManager.nextRoadChunk.tag == "Road_Left");
        // A turbo of the segment's own runs out first.
        RunUntil(() => !PM.turboMode, 5f);
        PlacePickup("LPG");
        Assert.True(RunUntil(() => PM.turboMode, 5f));
        // The turbo's pickup time is kept so that its end can be checked to within a tenth of a
        // second.
        float turboStart = Time.time;
        PlacePickup("Flight");
        Assert.True(RunUntil(() => PM.flightMode, 5f));
        // By the time the tunnel becomes the next chunk, flight has been cancelled and the ground
        // model is showing.
        Assert.True(RunUntil(() => GameManager.nextRoadChunk.tag == "Road_Tunnel", 10f));
        Assert.False(PM.flightMode);
        Assert.True(PM.groundAuto.activeSelf);
        // The cancel stops the flight's timers alone: the turbo still ends five seconds after its pickup.
        Assert.True(PM.turboMode);
        Assert.True(RunUntil(() => !PM.turboMode, 5f));
        Assert.Equal(turboStart + 5f, Time.time, 1);
    }

    [Fact]
    public void TutorialStopsForSpeedSwipeAndPedestrians()
    {
        StartRun(tutorial: true);
        Assert.True(RunUntil(() => PM.currentTutorialState == 1, 10f));
        // Tutorial state 1 stops time at scale 0 and shows the move hint.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("TAP LEFT OR RIGHT TO MOVE", PM.tutorialText.text);
        // A click at y 1000 is ignored. A click at y 400 restarts time and turns off tutorial flag
        // 1.
        Input.Click(new Vector3(900f, 1000f, 0f));
        Host.Frame();
        Assert.Equal(1, PM.currentTutorialState);
        Input.Click(new Vector3(900f, 400f, 0f));
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(PlayerPrefManager.GetTutorialActive(1));

        Assert.True(RunUntil(() => PM.currentTutorialState == 2, 30f));
        Assert.Equal("Road_Left", GameManager.currentRoadChunk.tag);
        // On the left chunk, the short swipe to 1200 leaves state 2 waiting, while the longer one
        // to 600 clears it and the chunk turns 90 degrees.
        Swipe(1500f, 1200f);
        Assert.Equal(2, PM.currentTutorialState);
        Swipe(1500f, 600f);
        Assert.Equal(0, PM.currentTutorialState);
        Host.Run(6);
        Assert.Equal(90f, GameManager.currentRoadChunk.eulerAngles.y, 1);

        Assert.True(RunUntil(() => PM.currentTutorialState == 3, 30f));
        // A click in state 3 ends it and turns off tutorial flag 0.
        Input.Click(new Vector3(900f, 400f, 0f));
        Host.Frame();
        Assert.False(PlayerPrefManager.GetTutorialActive(0));
    }
}
