/*
 * Tests of pausing, muting, ad rewards, the store window, upgrade charges, the leaderboard and the
 * menu buttons, all driven through the Play helpers and Host frames. Store finds the window under
 * the active object named StoreCanvas afresh on each call, so after GM.replayButton reloads the
 * scene it reaches the new window. Item looks up a store button by child name inside one economy
 * panel. Panel 0 holds the upgrades such as flight_time and turbo_time, and panel 1 holds the gem
 * pack. Several tests cross a scene reload to check that saved charges and one-time rewards
 * survive it.
 */
using GooglePlayGames;
using Soomla.Store;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuStoreTests : Play
{
    static AutoGameStoreWindow Store => GameObject.Find("StoreCanvas").GetComponent<AutoGameStoreWindow>();
    /// <summary>
    /// Item throws if no child of that panel has the given name, because Find then returns null.
    /// </summary>
    static Button Item(int panel, string id) => Store.economyPanels[panel].transform.Find(id).GetComponent<Button>();

    [Fact]
    public void PauseHoldsPowerupsThroughTheResumeCountdown()
    {
        StartRun();
        PlacePickup("LPG");
        Assert.True(RunUntil(() => PM.powerupText.text == "TURBO", 5f));
        // Three seconds of turbo pass before the pause. The 50 paused frames and the 3.1-second
        // resume countdown must not use up the rest, so turbo is still on after the countdown and
        // ends within 2 more seconds.
        Host.RunSeconds(3f);
        GM.pauseGame();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GM.pauseText.activeSelf);
        Host.Run(50);
        GM.pauseGame();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameManager.isCountingDown);
        Host.RunSeconds(3.1f);
        Assert.True(PM.turboMode);
        Host.RunSeconds(2f);
        Assert.False(PM.turboMode);
    }

    [Fact]
    public void PauseIsRefusedDuringTheCountdown()
    {
        SkipTutorial();
        // Load(1) followed by onPlayButton leaves the start countdown running, which is when
        // pauseGame must do nothing.
        Load(1);
        GM.onPlayButton();
        GM.pauseGame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GM.pauseText.activeSelf);
    }

    [Fact]
    public void MuteTogglesMusicAndSavesItButNotWhilePaused()
    {
        StartRun();
        // The first toggle gives volume 1 and audio pref 1, and the second gives volume 0 and pref
        // 0. While paused, the toggle must not change the saved pref.
        GM.muteBackground();
        Assert.Equal(1f, GM.backgroundMusic.volume);
        Assert.Equal(1, PlayerPrefManager.GetAudioPref());
        Assert.Same(GM.mute, GM.mute_unmute.image.overrideSprite);
        GM.muteBackground();
        Assert.Equal(0f, GM.backgroundMusic.volume);
        Assert.Equal(0, PlayerPrefManager.GetAudioPref());
        GM.pauseGame();
        GM.muteBackground();
        Assert.Equal(0, PlayerPrefManager.GetAudioPref());
    }

    [Fact]
    public void AdRewardGivesGemsOnceADayThenGold()
    {
        Load(1);
        GM.onAdShow(0);
        Assert.Equal(5, Gems());
        Assert.EndsWith(">5", GM.gemCount.text);
        // The second ad on the same day pays 100 gold instead of gems, so gems stay at 5.
        GM.onAdShow(0);
        Assert.Equal(5, Gems());
        Assert.Equal(100, Gold());
        Assert.EndsWith(">100", GM.goldCount.text);
    }

    [Fact]
    public void AReloadedSceneRewardsAnAdOnce()
    {
        Load(1);
        GM.replayButton();
        Host.Frame();
        // One ad after a reload must pay only the 5 gems. A second payout from the old scene would
        // show as 100 gold or 10 gems.
        GM.onAdShow(0);
        Assert.Equal(5, Gems());
        Assert.Equal(0, Gold());
    }

    [Fact]
    public void BuyingAnUpgradeSpendsGoldAndStoresItsCharges()
    {
        StoreInventory.GiveItem(AutoGameAssets.GOLD_CURRENCY_ITEM_ID, 600);
        Load(1);
        GM.OnStoreButton(0);
        Assert.True(Store.economyPanels[0].activeSelf);
        Assert.False(Store.economyPanels[1].activeSelf);
        Assert.False(GM.currencyPanel.activeSelf);
        // The flight_time upgrade costs 500 here, taking 600 gold down to 100. It stores a factor
        // of 2 and 3 charges, and its button turns off while the charges last.
        Item(0, "flight_time").onClick.Invoke();
        Assert.Equal(100, Gold());
        Assert.Equal(2f, PlayerPrefs.GetFloat("flight_timeFactor"));
        Assert.Equal(3, PlayerPrefs.GetInt("flight_timeActiv"));
        Assert.Equal("3", Item(0, "flight_time").transform.Find("Counter").GetComponent<Text>().text);
        Assert.False(Item(0, "flight_time").interactable);
        // With only 100 gold left, turbo_time is not bought: gold is unchanged and no factor key
        // is written.
        Item(0, "turbo_time").onClick.Invoke();
        Assert.Equal(100, Gold());
        Assert.False(PlayerPrefs.HasKey("turbo_timeFactor"));
        Item(1, AutoGameAssets.GEM_PACK_ITEM_ID).onClick.Invoke();
        Assert.Equal(0, Gems());
        // A reloaded scene's window still shows the bought item off with its charges.
        GM.replayButton();
        Host.Run(2);
        Assert.Equal("3", Item(0, "flight_time").transform.Find("Counter").GetComponent<Text>().text);
        Assert.False(Item(0, "flight_time").interactable);
        Assert.True(Item(0, "turbo_time").interactable);
    }

    [Fact]
    public void UpgradeChargesAreSpentOnPickupsAndTheItemComesBack()
    {
        StoreInventory.GiveItem(AutoGameAssets.GOLD_CURRENCY_ITEM_ID, 500);
        StartRun();
        // Setting upgradeCharges to 1 before buying means a single flight pickup uses up the
        // bought item.
        Store.upgradeCharges = 1;
        Item(0, "flight_time").onClick.Invoke();
        PlacePickup("Flight");
        Assert.True(RunUntil(() => PM.powerupText.text == "FLIGHT", 5f));
        Assert.Equal(0, PlayerPrefs.GetInt("flight_timeActiv"));
        Assert.Equal("0", Item(0, "flight_time").transform.Find("Counter").GetComponent<Text>().text);
        // Once the charges reach 0, the counter reads 0 and the item can be bought again.
        Assert.True(Item(0, "flight_time").interactable);
        // The upgraded flight must still be on after 6 seconds and off by 10.1.
        Host.RunSeconds(6f);
        Assert.True(PM.flightMode);
        Host.RunSeconds(4.1f);
        Assert.False(PM.flightMode);
    }

    [Fact]
    public void LeaderboardSignsInToShowAndSignsOut()
    {
        Load(1);
        var board = GameObject.FindWithTag("GPVObj").GetComponent<Leaderboard>();
        board.ShowLeaderBoard();
        // Showing the leaderboard must sign in and open the board in Scenes.LeaderboardId.
        Assert.Equal(Scenes.LeaderboardId, PlayGamesPlatform.Instance.ShownLeaderboard);
        board.OnLogOut();
        Assert.False(Social.localUser.authenticated);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ReplayGoesStraightIntoAFreshRun()
    {
        StartRun();
        Host.RunSeconds(2f);
        GM.replayButton();
        Host.Run(2);
        // A replay sets the life-restart status to 2 and clears old_distance, so the new run
        // starts from 0 without the main menu.
        Assert.Equal(2, PlayerPrefManager.GetLifeRestartStatus());
        Assert.Equal(0f, GameManager.old_distance);
        Assert.False(GM.MainMenu.activeSelf);
        Assert.True(RunUntil(() => !GameManager.WaitForIt, 3.1f));
        Host.RunSeconds(1f);
        // One second after the countdown, exactly two LPG or Magnet pickups must lie at x greater
        // than 0.
        Assert.Equal(2, Host.FindObjectsOfType<BoxCollider>().FindAll(c => (c.tag == "LPG" || c.tag == "Magnet") && c.transform.position.x > 0f).Count);
    }

    [Fact]
    public void HomeLeavesAPausedRunForTheMainMenu()
    {
        StartRun();
        GM.pauseGame();
        GM.onHomeButton();
        Host.Run(2);
        // Going home from a pause restores timeScale 1 and cancels any countdown. The main menu is
        // left waiting with WaitForIt set.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameManager.isCountingDown);
        Assert.Equal(0, PlayerPrefManager.GetLifeRestartStatus());
        Assert.True(GM.MainMenu.activeSelf);
        Assert.True(GameManager.WaitForIt);
    }

    [Fact]
    public void ExitKeepsABetterBestMovieOpensRestartFlagsAndContactToggles()
    {
        PlayerPrefManager.SetDistance(999f);
        StartRun();
        Host.RunSeconds(1f);
        GM.ExitGame();
        // A stored best distance of 999 outlasts one second of running, so exit must keep it.
        Assert.Equal(999f, PlayerPrefManager.GetDistance());
        Assert.Equal(0, PlayerPrefManager.GetRestartStatus());
        Assert.True(Application.quitRequested);
        GM.Movie();
        Assert.StartsWith("https://", Application.lastOpenedURL);
        GM.restartbutton();
        Assert.Equal(1, PlayerPrefManager.GetRestartStatus());
        // Two calls show setContact toggling: false after the first and true after the second.
        GM.setContact();
        Assert.False(GameManager.isNoContact);
        GM.setContact();
        Assert.True(GameManager.isNoContact);
    }
}
