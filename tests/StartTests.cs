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
            Assert.True(PlayerPrefsX.GetBool(new[] { "TutorialMode", "TutorialStraight", "TutorialTurn", "TutorialPedestriant" }[i]));
        }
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
        PlayGamesLocalUser.SignInSucceeds = false;
        Load(0);
        GameObject.Find("PlayButton").GetComponent<Button>().onClick.Invoke();
        Host.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Social.localUser.authenticated);
    }
}
