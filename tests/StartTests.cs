/*
 * Checks the start screen and saved preferences. A first load turns on all four tutorial flags,
 * and a later load leaves saved values as they are. Play goes on to scene 1 whether or not Play
 * Games sign-in succeeds. The game scene shows the wallet and lays its road. Unset preferences
 * read back as defaults, and saved ones read back as stored.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void FirstLaunchTurnsOnEveryTutorialOnce()
    {
        Load(0);
        for (int i = 0; i < 4; i++) {
            // Flags 0 to 3 are read by their keys, in index order.
            Assert.True(PlayerPrefsX.GetBool(new[] { "TutorialMode", "TutorialStraight", "TutorialTurn", "TutorialPedestriant" }[i]));
        }
        // After flag 2 is cleared, loading the start screen again does not turn it back on.
        PlayerPrefManager.SetTutorialActive(false, 2);
        Load(0);
        Assert.False(PlayerPrefManager.GetTutorialActive(2));
    }

    [Fact]
    public void PlaySignsInAndGoesOnToTheGame()
    {
        Load(0);
        GameObject.Find("PlayButton").GetComponent<Button>().onClick.Invoke();
        Host.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Social.localUser.authenticated);
    }

    [Fact]
    public void PlayGoesOnEvenWhenSignInFails()
    {
        // With sign-in made to fail, Play still loads scene 1 and the local user stays
        // unauthenticated.
        PlayGamesLocalUser.SignInSucceeds = false;
        Load(0);
        GameObject.Find("PlayButton").GetComponent<Button>().onClick.Invoke();
        Host.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Social.localUser.authenticated);
    }
}

public class LoadAndPrefsTests : Play
{
    [Fact]
    public void GameSceneLaysTheRoadAndShowsTheWallet()
    {
        // 120 gold given before loading shows as text ending in ">120", and audio preference 1
        // gives a music volume of 1.
        Soomla.Store.StoreInventory.GiveItem(Soomla.Store.Example.AutoGameAssets.GOLD_CURRENCY_ITEM_ID, 120);
        PlayerPrefManager.SetAudioPref(1);
        Load(1);
        Assert.EndsWith(">120", GM.goldCount.text);
        // One chunk is laid, before the player; its gate lays the next.
        Assert.Equal("Road", GameManager.currentRoadChunk.tag);
        Assert.Equal(0f, GameManager.currentRoadChunk.position.x);
        Assert.Same(GameManager.currentRoadChunk, GameManager.nextRoadChunk);
        Assert.Single(Host.FindObjectsOfType<RoadSpawner>().FindAll(r => r.transform.position.x >= 0f));
        Assert.True(PlayerPos.x < 0f);
        // Loading finds two tunnel locations and at least one bridge collider, and leaves the main
        // menu up with WaitForIt set.
        Assert.Equal(2, GameManager.TunnelLoc.Count);
        Assert.NotEmpty(GameManager.bridgeColliders);
        Assert.True(GM.MainMenu.activeSelf);
        Assert.True(GameManager.WaitForIt);
        Assert.Equal(1f, GM.backgroundMusic.volume);
        // The tutorial's road segment starts with a left.
        GM.onPlayButton();
        Assert.True(RunUntil(() => GameManager.nextRoadChunk != GameManager.currentRoadChunk, 10f));
        Assert.Equal("Road_Left", GameManager.nextRoadChunk.tag);
        Assert.Equal(400f, GameManager.nextRoadChunk.position.x);
    }

    [Fact]
    public void SavedValuesReadBackAndUnsetOnesHaveDefaults()
    {
        // With nothing saved, the Vungle date reads the text "null", lives read 0, life data is
        // empty and tutorial flags read as on.
        Assert.Equal("null", PlayerPrefManager.GetVungleDateValue());
        Assert.Equal(0, PlayerPrefManager.GetLife());
        Assert.Equal(string.Empty, PlayerPrefManager.GetLifeData());
        Assert.True(PlayerPrefManager.GetTutorialActive(3));
        // Index 9 still reads as on after being set off.
        PlayerPrefManager.SetTutorialActive(false, 9);
        Assert.True(PlayerPrefManager.GetTutorialActive(9));
        // Each UpdateLives call adds one life, so two calls give 2.
        PlayerPrefManager.UpdateLives();
        PlayerPrefManager.UpdateLives();
        Assert.Equal(2, PlayerPrefManager.GetLife());
        // SaveForContinue stores the JSON text and sets the restart status to 1.
        PlayerPrefManager.SaveForContinue("{\"coinCount\":30}");
        Assert.Equal(1, PlayerPrefManager.GetLifeRestartStatus());
        Assert.Equal("{\"coinCount\":30}", PlayerPrefManager.GetLifeData());
        // SavePlayerState takes distance, score and audio preference, which read back in that
        // order.
        PlayerPrefManager.SavePlayerState(1.5f, 300, 1);
        Assert.Equal(1.5f, PlayerPrefManager.GetDistance());
        Assert.Equal(300, PlayerPrefManager.GetScore());
        Assert.Equal(1, PlayerPrefManager.GetAudioPref());
    }
}
