/*
 * Persists game settings and progress as key-value pairs through Unity's PlayerPrefs, with the
 * tutorial flags going through PlayerPrefsX. Each value has a setter and a getter that share one
 * string key, and most getters return 0 or a fixed fallback when the key has never been written.
 * Some keys are written by more than one method: Lives by SetLife and UpdateLives; Distance, Score
 * and AudioPref by their own setters and by SavePlayerState; LifeRestartStatus by SaveForContinue
 * and SetLifeRestartStatus. GenerateCoinLife seeds the four tutorial flags on first run.
 */
using UnityEngine;

public static class PlayerPrefManager
{

    public static void SetVungleDateValue(string currentDateValue)
    {
        PlayerPrefs.SetString("VungleDate", currentDateValue);
    }

    public static string GetVungleDateValue()
    {

        if (PlayerPrefs.HasKey("VungleDate"))
        {

            return PlayerPrefs.GetString("VungleDate");
        }
        else
        {
            // A missing key yields the four-letter text "null", not a null reference, so callers
            // have to compare against that string.
            return "null";
        }

    }   

    public static void SetScore(int score)
    {
        PlayerPrefs.SetInt("Score", score);
    }

    public static void SetDistance(float Distance)
    {
        PlayerPrefs.SetFloat("Distance", Distance);
    }

    public static void SetAudioPref(int audiopref)
    {
        PlayerPrefs.SetInt("AudioPref", audiopref);
    }

    public static void SetRestartStatus(int restartStatus)
    {
        PlayerPrefs.SetInt("RestartStatus", restartStatus);
    }

    public static void UpdateLives()
    {

        // GetInt gives 0 for a missing key, so the first call stores 1; with Lives at 2 the call
        // stores 3.
        PlayerPrefs.SetInt("Lives", PlayerPrefs.GetInt("Lives") + 1);

    }

    public static void GenerateCoinLife()
    {
        // The guard makes the seeding happen once: after isGenerated is stored as true, later
        // calls leave the tutorial flags alone, even ones that were turned off since.
        if (!PlayerPrefsX.GetBool("isGenerated"))
        {
            PlayerPrefsX.SetBool("TutorialMode", true);
            PlayerPrefsX.SetBool("TutorialStraight", true);
            PlayerPrefsX.SetBool("TutorialTurn", true);
            PlayerPrefsX.SetBool("TutorialPedestriant", true);
            PlayerPrefsX.SetBool("isGenerated", true);
        }
    }

    /// <summary>
    /// The mode selects the flag: 0 is TutorialMode, 1 TutorialStraight, 2 TutorialTurn and 3
    /// TutorialPedestriant; any other mode writes nothing.
    /// </summary>
    public static void SetTutorialActive(bool isActive, int mode = 0)
    {

        if(mode == 0)
        {
            PlayerPrefsX.SetBool("TutorialMode", isActive);
        }

        if (mode == 1)
        {
            PlayerPrefsX.SetBool("TutorialStraight", isActive);
        }

        if (mode == 2)
        {
            PlayerPrefsX.SetBool("TutorialTurn", isActive);
        }

        if (mode == 3)
        {
            PlayerPrefsX.SetBool("TutorialPedestriant", isActive);
        }

    }

    public static bool GetTutorialActive(int mode = 0)
    {

        string keys = string.Empty;


        if (mode == 0)
        {
            keys = "TutorialMode";
        }

        if (mode == 1)
        {
            keys = "TutorialStraight";
        }

        if (mode == 2)
        {
            keys = "TutorialTurn";
        }

        if (mode == 3)
        {
            keys = "TutorialPedestriant";
        }

        // A flag that has never been stored reads as true, so each tutorial step counts as active
        // until SetTutorialActive turns it off.
        if (PlayerPrefs.HasKey(keys))
        {
            return PlayerPrefsX.GetBool(keys);
        }
        else
        {
            return true;
        }
        
    }

    public static void SetAdRewardOption(int i)
    {
        PlayerPrefs.SetInt("RewardOption", i);
    }

    public static int GetAdRewardOption()
    {
        // This HasKey fallback, like the one in the other int getters, only makes the default
        // explicit, since GetInt also returns 0 for a missing key.
        if (PlayerPrefs.HasKey("RewardOption"))
        {
            return PlayerPrefs.GetInt("RewardOption");
        }
        else
        {
            return 0;
        }
    }

    public static void SetVehicle(int i)
    {
        PlayerPrefs.SetInt("Vehicle", i);
    }

    public static int GetVehicle()
    {
        if (PlayerPrefs.HasKey("Vehicle"))
        {
            return PlayerPrefs.GetInt("Vehicle");
        }
        else
        {
            return 0;
        }
    }

    public static void SetBackStatus(int i)
    {
        PlayerPrefs.SetInt("BackStatus", i);
    }

    public static int GetBackStatus()
    {
        if (PlayerPrefs.HasKey("BackStatus"))
        {
            return PlayerPrefs.GetInt("BackStatus");
        }
        else
        {
            return 0;
        }
    }

    public static int GetLifeCost()
    {
        if (PlayerPrefs.HasKey("CurrentLifeCost"))
        {
            return PlayerPrefs.GetInt("CurrentLifeCost");
        }
        else
        {
            return 0;
        }
    }

    public static void SetLifeCost(int newCost)
    {
        PlayerPrefs.SetInt("CurrentLifeCost", newCost);
    }

    public static void SetLife(int lives)
    {
        PlayerPrefs.SetInt("Lives", lives);
    }

    public static int GetLife()
    {
        if (PlayerPrefs.HasKey("Lives"))
        {
            return PlayerPrefs.GetInt("Lives");
        }
        else
        {
            return 0;
        }
    }

    public static int GetScore()
    {
        if (PlayerPrefs.HasKey("Score"))
        {
            return PlayerPrefs.GetInt("Score");
        }
        else
        {
            return 0;
        }
    }

    public static float GetDistance()
    {
        if (PlayerPrefs.HasKey("Distance"))
        {
            return PlayerPrefs.GetFloat("Distance");
        }
        else
        {
            return 0;
        }
    }

    public static int GetAudioPref()
    {
        if (PlayerPrefs.HasKey("AudioPref"))
        {
            return PlayerPrefs.GetInt("AudioPref");
        }
        else
        {
            return 0;
        }
    }

    public static int GetRestartStatus()
    {
        if (PlayerPrefs.HasKey("RestartStatus"))
        {
            return PlayerPrefs.GetInt("RestartStatus");
        }
        else
        {
            return 0;
        }       
    }

    public static int GetLifeRestartStatus()
    {
        if (PlayerPrefs.HasKey("LifeRestartStatus"))
        {
            return PlayerPrefs.GetInt("LifeRestartStatus");
        }
        else
        {
            return 0;
        }
    }

    public static string GetLifeData()
    {
        if(PlayerPrefs.HasKey("LifeData"))
        {
            return PlayerPrefs.GetString("LifeData");
        }

        // Absent continue data is reported as an empty string.
        return string.Empty;
    }

    public static void SaveForContinue(string inData)
    {

        // The data and the status flag are written together, so GetLifeRestartStatus reads 1 after
        // this call until SetLifeRestartStatus stores another value.
        PlayerPrefs.SetString("LifeData", inData);
        PlayerPrefs.SetInt("LifeRestartStatus", 1);

    }
    
    public static void SetLifeRestartStatus(int restartStatus)
    {
        PlayerPrefs.SetInt("LifeRestartStatus", restartStatus);
    }

    public static void SavePlayerState(float distance, int score,int audioPref)
    {

        // Writes the same keys as SetDistance, SetScore and SetAudioPref, so it overwrites
        // whatever those stored.
        PlayerPrefs.SetFloat("Distance", distance);
        PlayerPrefs.SetInt("Score", score);
        PlayerPrefs.SetInt("AudioPref",audioPref);

    }

    public static void SetSceneStatus(int sceneStatus)
    {
        PlayerPrefs.SetInt("SceneStatus", sceneStatus);
    }

    public static int GetSceneStatus()
    {
        if (PlayerPrefs.HasKey("SceneStatus"))
        {
            return PlayerPrefs.GetInt("SceneStatus");
        }
        else
        {
            return 0;
        }
    }


}
