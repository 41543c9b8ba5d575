/*
 * Tests of a run's pickups, its bridge ride and the crash that ends it. Each test goes through the
 * Play helpers: it starts a run, advances the game with Host.Frame, Host.Run, Host.RunSeconds or
 * RunUntil, then reads state from GM, PM, the saved preferences and the store. Crash is the shared
 * setup for the crash tests. After it, the revive tests branch on whether a gem was given before
 * CheckLifeRequirement. The score tests wait for the replay button to appear before checking what
 * was saved and reported.
 */
using GooglePlayGames;
using Soomla.Store;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CrashTests : Play
{
    /// <summary>
    /// If RideIntoBike returns false, the Assert ends the calling test at once. Otherwise one more
    /// frame runs before the caller checks anything.
    /// </summary>
    static void Crash()
    {
        StartRun();
        Assert.True(RideIntoBike());
        Host.Frame();
    }

    [Fact]
    public void PedestrianPickupGivesTenCoinsWithPopupAndCoin()
    {
        StartRun();
        // A single pedestrian pickup must bring auto_score to exactly 10 before the limit passed
        // to RunUntil runs out.
        Assert.True(RunUntil(() => GM.auto_score == 10, 10f));
        Host.Frame();
        var display = PM.GetComponent<ScoreDisplay>();
        Assert.Equal("+10", display.ScoreDisplayContainer.GetComponentInChildren<Text>().text);
        // The popup's Animator must have received exactly Idle and then Scored, in that order.
        Assert.Equal(new[] { "Idle", "Scored" }, display.ScoreDisplayContainer.GetComponentInChildren<Animator>().triggers);
        Assert.Contains("coinGen", display.coinParent.transform.GetChild(0).GetComponent<Animator>().triggers);
        // The score text carries a leading space before the number.
        Assert.Equal(" 10", GM.scoreText.text);
        var gold = GameObject.FindWithTag("Gold").GetComponent<PlayGold>();
        // After four more frames, the gold object's Image must show the fourth entry of frames.
        Host.Run(4);
        Assert.Same(gold.frames[3], gold.GetComponent<Image>().sprite);
    }

    [Fact]
    public void BridgeRideFollowsTheMarkersAndWakesTheBikes()
    {
        StartRun();
        // setContact toggles GameManager.isNoContact, as the last MenuStoreTests test checks.
        GM.setContact();
        Assert.True(RunUntil(() => GM.playerOnBridge));
        Transform bridge = GameManager.nextRoadChunk;
        // The third bridge marker takes its x from the bridge's third child, with its y fixed at
        // 40.
        Assert.Equal(bridge.GetChild(2).position.x, PM.bridgeMarkers[2].x);
        Assert.Equal(40f, PM.bridgeMarkers[2].y);
        Transform bike = bridge.GetComponentInChildren<BikeZigZag>().transform;
        float bikeX = bike.position.x;
        Host.RunSeconds(0.5f);
        // Half a second after the ride starts, the bike must have moved more than 20 towards lower
        // x.
        Assert.True(bike.position.x < bikeX - 20f);
        RunUntil(() => PlayerPos.x > bridge.position.x + 750f);
        // With precision 0, both values are rounded to whole numbers before comparing. 40.5 rounds
        // to even, which is 40, so the player's y must also round to 40.
        Assert.Equal(40.5f, PlayerPos.y, 0);
        Assert.True(RunUntil(() => !GM.playerOnBridge, 20f));
        Assert.False(PM.playerDead);
    }

    [Fact]
    public void BikeCrashOffersReviveThenCountsDownToTheScore()
    {
        Crash();
        Assert.True(PM.playerDead);
        Assert.True(PM.resumePanel.activeSelf);
        // The resume cost text starts with the one-life price. 694 and 702 show the back status
        // moving from 6 while the revive is offered to 7 once the score count begins.
        Assert.StartsWith("RESUME  : 1<", PM.lifeCost.text);
        Assert.Equal(6, PlayerPrefManager.GetBackStatus());
        var driver = Host.FindObjectOfType<DriverEntry>();
        Assert.True(RunUntil(() => driver.walkingDriver.activeSelf, 3f));
        Assert.Contains("Walk", driver.GetComponent<Animator>().triggers);
        Assert.Equal(PlayerPos.x, driver.transform.position.x, 1);
        Host.RunSeconds(2f);
        // Two seconds after it starts walking, the driver must stand between 6 and 8 ahead of the
        // player in z.
        Assert.InRange(driver.transform.position.z - PlayerPos.z, 6f, 8f);
        Assert.True(RunUntil(() => PM.scoreCountIncrement, 5f));
        Assert.Equal(7, PlayerPrefManager.GetBackStatus());
    }

    [Fact]
    public void ReviveWithGemsRestoresTheRun()
    {
        Crash();
        int coins = GM.auto_score;
        float distance = PM.distanceTravelled;
        // Exactly one gem is given, so a successful revive must leave the balance at 0.
        StoreInventory.GiveItem(AutoGameAssets.GEM_CURRENCY_ITEM_ID, 1);
        GM.CheckLifeRequirement();
        Host.Frame();
        Assert.Equal(0, Gems());
        Assert.Equal(1, PlayerPrefManager.GetLifeCost());
        Assert.Equal(coins, GM.auto_score);
        // The run resumes with the coins and distance it had at the crash, and on the bridge chunk
        // it crashed on.
        Assert.Equal(distance, GameManager.old_distance);
        Assert.Equal("Road_Bridge", GameManager.currentRoadChunk.tag);
        Host.Frame();
        Assert.False(GM.MainMenu.activeSelf);
        Assert.True(RunUntil(() => !GameManager.WaitForIt, 3.1f));
        // The restored bridge's gate starts its path and bikes, and lays the saved next chunk after it.
        GM.setContact();
        Assert.True(RunUntil(() => GM.playerOnBridge, 2f));
        Transform bridge = GameManager.currentRoadChunk, bike = bridge.GetComponentInChildren<BikeZigZag>().transform;
        float bikeX = bike.position.x;
        Assert.True(RunUntil(() => GameManager.nextRoadChunk != bridge, 2f));
        // The saved next chunk is laid at x 1600 after the restored bridge.
        Assert.Equal(1600f, GameManager.nextRoadChunk.position.x);
        RunUntil(() => PlayerPos.x > 750f);
        Assert.Equal(40.5f, PlayerPos.y, 0);
        Assert.True(bike.position.x < bikeX - 20f);
    }

    [Fact]
    public void TooFewGemsOpenTheBuyLifePanelAndItsStore()
    {
        Crash();
        GM.CheckLifeRequirement();
        Assert.True(GM.buyLifePanel.activeSelf);
        Assert.StartsWith("You do not have 1<", GM.buyTxt.text);
        Assert.Equal(8, PlayerPrefManager.GetBackStatus());
        // BuyMoreLife(0) opens the store on panel 1, where MenuStoreTests finds the gem pack, and
        // hides panel 0.
        GM.BuyMoreLife(0);
        var store = GameObject.Find("StoreCanvas").GetComponent<AutoGameStoreWindow>();
        Assert.True(store.economyPanels[1].activeSelf);
        Assert.False(store.economyPanels[0].activeSelf);
        Assert.False(GM.resumePanel.activeSelf);
    }

    [Fact]
    public void ScoreScreenPaysCoinsCountsUpAndReportsOnce()
    {
        // A best score of 5 is low enough that this run's score replaces it.
        PlayerPrefManager.SetScore(5);
        Crash();
        Assert.True(RunUntil(() => PM.replayButton.activeSelf, 10f));
        // The final score is the floor of coins plus 100 times the distance. For example, 10 coins
        // and a distance of 3.456 give floor(10 + 345.6) = 355.
        int score = (int)Mathf.Floor(GM.auto_score + 100 * PM.distanceTravelled);
        Assert.Equal(score.ToString(), PM.finalscorecount.text);
        Assert.Equal(score, PlayerPrefManager.GetScore());
        Assert.Equal(PM.distanceTravelled, PlayerPrefManager.GetDistance());
        Assert.Equal(GM.auto_score, Gold());
        // The one-element array proves the score was reported once, to the leaderboard in
        // Scenes.LeaderboardId.
        Assert.Equal(new[] { (Scenes.LeaderboardId, (long)score) }, PlayGamesPlatform.Instance.ReportedScores);
        // A second GoToScore must not pay the coins again, so gold stays equal to auto_score.
        GM.GoToScore();
        Assert.Equal(GM.auto_score, Gold());
        foreach (Transform offer in PM.upgradePanel.transform) {
            string title = offer.Find("Title").GetComponent<Text>().text;
            // Each offer's title is the upper-cased name of a store good, and every offer must
            // belong to the General category.
            Assert.Equal("General", StoreInfo.GetCategoryForVirtualGood(StoreInfo.Goods.Find(g => g.Name.ToUpper() == title).ItemId).Name);
        }
    }

    [Fact]
    public void BestScoreIsKeptUnlessBeaten()
    {
        // Both stored bests are set above anything one run reaches, so the run must leave them
        // unchanged.
        PlayerPrefManager.SetScore(999999);
        PlayerPrefManager.SetDistance(999f);
        Crash();
        Assert.True(RunUntil(() => PM.replayButton.activeSelf, 10f));
        Assert.Equal(999999, PlayerPrefManager.GetScore());
        Assert.Equal("999999", PM.highScore.text);
        Assert.Equal(999f, PlayerPrefManager.GetDistance());
    }
}
