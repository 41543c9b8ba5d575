/*
 * Wraps Google Play Games sign-in and leaderboard reporting. Awake activates the Play Games
 * platform. ShowLeaderBoard and AddScore act at once when the local user is signed in; otherwise
 * they call LogIn with a mode that repeats the request after a successful sign-in. A score that
 * arrives before sign-in is kept in scoreToReport and sent by that retry.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Soomla.Store;
using Soomla.Store.Example;

public class Leaderboard : MonoBehaviour
{

    #pragma warning disable

    public string leaderboard;
    public static bool canReportScore;
    long scoreToReport;

    void Awake()
    {
        canReportScore = true;
        scoreToReport = 0;
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Mode 0 loads the next scene whether sign-in succeeds or fails; modes 1 and 2 do nothing on
    /// failure.
    /// </summary>
    public void LogIn(int mode = 0)
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                if (mode == 0)
                {
                    GameObject.FindGameObjectWithTag("StoreObject").GetComponent<AutoGameStoreWindow>().LoadNextScene();
                }
                else if (mode == 1)
                {
                    ShowLeaderBoard();
                }
                else if (mode == 2)
                {
                    AddScore(0, true);
                }

            }
            else
            {
                if (mode == 0)
                {
                    GameObject.FindGameObjectWithTag("StoreObject").GetComponent<AutoGameStoreWindow>().LoadNextScene();
                }
            }
        });
    }

    public void ShowLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboard);
        }
        else
        {
            LogIn(1);
        }
    }

    public void OnLogOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        Application.Quit();

    }

    /// <summary>
    /// retryReporting keeps the stored score, so LogIn's mode 2 can pass 0 without overwriting the
    /// score waiting to be sent.
    /// </summary>
    public void AddScore(long score, bool retryReporting = false)
    {
        if (Social.localUser.authenticated)
        {
            if (!retryReporting)
            {
                scoreToReport = score;
            }
            Social.ReportScore(scoreToReport , leaderboard, (bool success) =>
            {
                if (success)
                {
                    Debug.Log("Update Score Success");
                }
                else
                {
                    Debug.Log("Update Score Fail");
                }

            });
        }
        else
        {
            scoreToReport = score;
            LogIn(2);
        }

    }

}
