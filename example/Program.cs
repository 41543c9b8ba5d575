// The start: plays one session from the start screen as a user would (taps, holds, swipes and
// button handlers) and prints what happens.
using System;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Looked up again by EnterGame each time a game scene is entered, so the calls after a revive
    /// reach the objects of the scene just entered.
    /// </summary>
    static GameManager gm;
    static PlayerMovement pm;
    /// <summary>
    /// The last values Watch printed; Watch compares against them so that it prints only changes.
    /// </summary>
    static string lastChunk, lastPowerup;
    static int lastCoins;
    static float lastForward;

    public static void Main()
    {
        // A fixed seed makes Unity's random choices, and so the printed session, repeat on every
        // run.
        UnityEngine.Random.InitState(7);
        // The builders must be registered before LoadScene(0) asks for scene 0.
        Scenes.Register();
        Host.LoadScene(0);
        Host.Frame();
        Say($"First launch: tutorials on = {PlayerPrefManager.GetTutorialActive(0)}, {PlayerPrefManager.GetTutorialActive(1)}, {PlayerPrefManager.GetTutorialActive(2)}, {PlayerPrefManager.GetTutorialActive(3)}");
        Say("Tap Play: sign in and go on");
        // Scenes wires this button's onClick to the start screen leaderboard's LogIn(0).
        GameObject.Find("PlayButton").GetComponent<Button>().onClick.Invoke();
        Host.Frame();
        EnterGame();

        // Lets the game scene advance before its main menu is used.
        Host.Run(25);
        Say("Tap Play on the main menu: the driver walks in, 3-2-1");
        gm.onPlayButton();
        Play(7f);
        Say("Hold left, then right");
        // Touch x 300 is the left hold and 1600 the right; each touch stays set after Hold returns
        // until SetTouches replaces it.
        Hold(300f, 1f);
        Say($"  lane z = {pm.transform.position.z:F1}");
        Hold(1600f, 1f);
        Say($"  lane z = {pm.transform.position.z:F1}");
        // Clears the held touch so steering stops before the scripted crash.
        Input.SetTouches();
        CrashOnBridge();
        // The replace turns the invisible gem marker in the cost text into the word "gems" for
        // printing.
        Say($"Crash! Revive offer: {pm.lifeCost.text.Replace("<color=#00000000>:gem:</color>", " gems")}; gems {Gems()}");
        Say("Watch an ad for the reward, then revive with gems");
        gm.onAdShow(0);
        Say($"  gems {Gems()}, gold {Gold()}");
        // After the revive the scene is entered again, so EnterGame must find the new managers
        // before they are read.
        gm.CheckLifeRequirement();
        Host.Frame();
        EnterGame();
        Say($"Revived run: coins {gm.auto_score}, distance so far {GameManager.old_distance:F2}, from the start of a {GameManager.currentRoadChunk.tag}; gems {Gems()}");
        CrashOnBridge();
        Say($"Crash again! Revive offer: {pm.lifeCost.text.Replace("<color=#00000000>:gem:</color>", " gems")}; no thanks");
        // Declining means tapping nothing; frames run until the replay button is on or 10 seconds
        // pass.
        PlayUntil(() => pm.replayButton.activeSelf, 10f);
        Say($"Score screen: score {pm.finalscorecount.text}, coins {pm.coinCount.text}, distance {pm.distanceCount.text}, best {pm.highScore.text}");
        Say($"  wallet: gold {Gold()}, gems {Gems()}; best distance {PlayerPrefManager.GetDistance():F2}");
        var platform = GooglePlayGames.PlayGamesPlatform.Instance;
        foreach (var (board, score) in platform.ReportedScores) {
            Say($"  leaderboard {board}: reported {score}");
        }
        // Scenes gives the upgrade panel two Offer children, each with a Title Text.
        foreach (Transform offer in pm.upgradePanel.transform) {
            Say($"  upgrade offer: {offer.Find("Title").GetComponent<Text>().text}");
        }
    }

    /// <summary>
    /// lastChunk is reset so the first chunk of the new scene is printed; lastCoins takes the
    /// current score so coins carried into a revived run are not reported as pickups.
    /// </summary>
    static void EnterGame()
    {
        gm = Host.FindObjectOfType<GameManager>();
        pm = Host.FindObjectOfType<PlayerMovement>();
        Say($"Scene {SceneManager.GetActiveScene().buildIndex}: the game");
        lastChunk = null;
        lastCoins = gm.auto_score;
    }

    /// <summary>
    /// One stationary touch at y 400, held for the given time.
    /// </summary>
    static void Hold(float x, float seconds)
    {
        Input.SetTouches(new Touch { position = new Vector2(x, 400f), phase = TouchPhase.Stationary });
        Play(seconds);
    }

    /// <summary>
    /// The condition is never true, so this always runs the full time.
    /// </summary>
    static void Play(float seconds) => PlayUntil(() => false, seconds);

    /// <summary>On the next bridge the user fails to dodge: they steer into the oncoming bikes' lane.</summary>
    static void CrashOnBridge()
    {
        // The steer callback runs before every frame, for at most 240 seconds.
        PlayUntil(() => pm.playerDead, 240f, () => SteerIntoBike(gm, pm));
        Input.SetTouches();
    }

    /// <summary>On a bridge, holds the side of the screen towards the lane of the nearest bike ahead.</summary>
    public static void SteerIntoBike(GameManager gm, PlayerMovement pm)
    {
        Vector3 player = pm.transform.position;
        float gap = float.MaxValue, dz = 0f;
        foreach (BikeZigZag bike in Host.FindObjectsOfType<BikeZigZag>()) {
            Vector3 p = bike.transform.position;
            if (gm.playerOnBridge && p.x > player.x && p.x - player.x < gap) {
                gap = p.x - player.x;
                dz = p.z - player.z;
            }
        }
        if (Mathf.Abs(dz) > 1f) {
            Input.SetTouches(new Touch { position = new Vector2(dz > 0f ? 300f : 1600f, 400f), phase = TouchPhase.Stationary });
        } else {
            Input.SetTouches();
        }
    }

    /// <summary>Runs frames until done or out of time, answering the tutorial as a user would.</summary>
    static void PlayUntil(Func<bool> done, float seconds, Action steer = null)
    {
        // done is checked before each frame; the frame limit is the time divided by
        // Host.FrameTime.
        for (int frame = 0; frame < seconds / Host.FrameTime && !done(); frame++) {
            steer?.Invoke();
            Host.Frame();
            Watch();
            // States 1 and 3 are answered with a tap at x 900, state 2 with a swipe from x 1500 to
            // 600 over three frames (two Moved, then Ended), after which four more frames run
            // before the chunk's rotation is printed.
            if (pm.currentTutorialState == 1 || pm.currentTutorialState == 3) {
                Say($"Tutorial: {pm.tutorialText.text}: tap");
                Input.Click(new Vector3(900f, 400f, 0f));
                Host.Frame();
            } else if (pm.currentTutorialState == 2) {
                Say($"Tutorial: {pm.tutorialText.text} on a {GameManager.currentRoadChunk.tag}: swipe left");
                foreach (var (x, phase) in new[] { (1500f, TouchPhase.Moved), (600f, TouchPhase.Moved), (600f, TouchPhase.Ended) }) {
                    Input.SetTouches(new Touch { position = new Vector2(x, 400f), phase = phase });
                    Host.Frame();
                }
                Input.SetTouches();
                Host.Run(4);
                Say($"  the {GameManager.currentRoadChunk.tag} turned to {GameManager.currentRoadChunk.eulerAngles.y:F0} degrees");
            }
        }
    }

    static void Watch()
    {
        // The key holds the x position, so a newly laid chunk is reported even when its tag equals
        // the last one.
        string chunk = GameManager.nextRoadChunk.tag + " at x " + GameManager.nextRoadChunk.position.x;
        if (chunk != lastChunk) {
            Say($"  t={Time.time:F1} speed {pm.autoSpeed:F0}, distance {pm.distanceTravelled:F2}: chunk laid: {chunk}");
            lastChunk = chunk;
        }
        if (gm.auto_score != lastCoins) {
            Say($"  pedestrian picked up: coins {gm.auto_score}");
            lastCoins = gm.auto_score;
        }
        // lastPowerup is updated every frame, so the same text shown again after being cleared is
        // printed again.
        if (pm.powerupText.text != lastPowerup && pm.powerupText.text != string.Empty) {
            Say($"  powerup: {pm.powerupText.text}");
        }
        lastPowerup = pm.powerupText.text;
        if (pm.forwardSpeed != lastForward) {
            Say($"  forward speed {pm.forwardSpeed}");
            lastForward = pm.forwardSpeed;
        }
    }

    /// <summary>
    /// Currency 0 is gold and currency 1 gems, in the order AutoGameAssets returns them.
    /// </summary>
    static int Gold() => StoreInventory.GetItemBalance(StoreInfo.Currencies[0].ItemId);
    static int Gems() => StoreInventory.GetItemBalance(StoreInfo.Currencies[1].ItemId);

    static void Say(string line) => Console.WriteLine(line);
}
