/*
 * Runs one play session of the endless driving game, from scene load to exit. Awake loads tuning
 * values and segment tables from JSON resources into static fields, restores a saved run when the
 * life-restart status is 1, and prepares each child ObjectPooler. Start then begins play at once
 * for statuses 1 and 2. Play, pause and resume all pass through a three-second countdown whose end
 * clears WaitForIt and starts timing. Reviving copies the static segment indices and road chunks
 * into outData, saves it and reloads the scene, where Awake reads it back; the public statics are
 * the state shared with other scripts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Soomla.Store;
using Soomla.Store.Example;

/// <summary>
/// Mirrors the param_IN resource; JsonUtility matches fields by name, so a renamed field is
/// silently left at its default.
/// </summary>
[System.Serializable]
public class InputData
{

    public float autoForwardSpeed;
    public float autoSideSpeed;
    public float vehicleSpawnArea;
    public float vehicleSpawnStart;
    public float staticSpawnArea;
    public float staticSpawnStart;
    public float vehicleSpawnAreaReductionPerSecond;
    public float vehicleSpawnStartReductionPerSecond;
    public float staticSpawnAreaReductionPerSecond;
    public float staticSpawnStartReductionPerSecond;
    public int[] segmentCounts;
    public float magnetRangeFactor;
    public int[] speedShiftCtrl;



}

/// <summary>
/// Mirrors the segmentDetails resource, with one PlaySegment array for each spawn category.
/// </summary>
[System.Serializable]
public class SegmentInput
{
    public PlaySegment[] pedestrianSegments;
    public PlaySegment[] powerupSegments;
    public PlaySegment[] staticSegments;
    public PlaySegment[] vehicleSegments;
    public PlaySegment[] obstacleSegments;
    public PlaySegment[] roadSegments;
}

[System.Serializable]
public class PlaySegment
{
    public float segmentDuration;
    public float spawnArea;
    public float spawnStart;
    public int roadCross;
    public int frequencyMultiplier;
    public int[] activeLane;
}

/// <summary>
/// Run snapshot written by ContinueGame and read back by Awake when the life-restart status is 1,
/// where coinCount and distanceTraveled restore the score and the carried distance.
/// </summary>
[System.Serializable]
public class LifeSaveInfo
{
    public float distanceTraveled;
    public int coinCount;
    /// <summary>
    /// Chunk indices encode the chunk's tag as mapped in ContinueGame; for example Road_Left is 2
    /// and plain Road is 0.
    /// </summary>
    public int currentRoadChunkIndex;
    public int nextRoadChunkIndex;
    public int roadSegment;
    public int pedestrianSegment;
    public int powerupSegment;
    public int staticSegment;
    public int vehicleSegment;
    public int obstacleSegment;
    public int roadSubIndex;
}

public class GameManager : MonoBehaviour {
    /// <summary>
    /// True while the run is held: Awake sets it, pausing sets it, and here only the end of a
    /// countdown or a tutorial resume clears it. FixedUpdate refreshes the score label only while
    /// it is false.
    /// </summary>
    public static bool WaitForIt;
    public static bool playButtonPressed;
    public static float autoForwardSpeed;
    public static float autoSideSpeed;
    public static float vehicleSpawnArea;
    public static float vehicleSpawnStart;
    public static float staticSpawnArea;
    public static float staticSpawnStart;
    public static float pedestrianSpawnArea;
    public static float pedestrianSpawnStart;
    public static float obstacleSpawnArea;
    public static float obstacleSpawnStart;
    public static float powerupSpawnArea;
    public static float powerupSpawnStart;
    [HideInInspector]
    public InputData inData = new InputData();
    [HideInInspector]
    public SegmentInput inSegments = new SegmentInput();
    [HideInInspector]
    public static LifeSaveInfo outData = new LifeSaveInfo();
    [HideInInspector]
    public static LifeSaveInfo contData = new LifeSaveInfo();
    public static float magnetRangeFactor;
    public static List<int> vehicleCounts;
    public static List<int> staticCounts;
    public static List<int> roadchunkCounts;
    public static List<int> obstacleCounts;
    public static List<int> pedestrianCounts;
    public static List<int> powerupCounts;
    public static List<int> speedShiftCtrl;
    public Slider frequencySlider;
    /// <summary>
    /// FixedUpdate overwrites this on every step with 2 / frequencySlider.value, so 5 holds only
    /// until the first step.
    /// </summary>
    public static float spawnInterval = 5.0f;
    public static int totalvehicles;
    public static int totalstatics;
    public static int totalroads;
    public static int totalobstacles;
    public static int totalpedestrians;
    public static int totalpowerups;
    public static int roadChunkFinishedCount;
    float vehicleSpawnAreaReductionPerSecond;
    float vehicleSpawnStartReductionPerSecond;
    float staticSpawnAreaReductionPerSecond;
    float staticSpawnStartReductionPerSecond;
    public static int auto_finalScore;
    public static bool isNoContact = true;
    public static int audioPref;
    public static int vehicleChoice;
    /// <summary>
    /// Distance carried into a revived run from the saved snapshot; it is 0 for fresh starts and
    /// replays.
    /// </summary>
    public static float old_distance;
    public static bool isCounting = false;
	public static float auto_highestDistance;  
	public static int auto_highestScore; 
    public static float startTime;
    public static float ambulance_finalTimeLeft;
    public static bool gameStart;
    public static bool tinfactory;
    /// <summary>
    /// Guards GoToScore so that the run's coins reach the wallet once per scene load; Awake sets it
    /// back to true.
    /// </summary>
    public static bool canAddGoldToWallet;
    public static List<BoxCollider> bridgeColliders;
    public static List<Transform> TunnelLoc;
    public static int currentSpeedInc;

    public static int lastSpeedIncChunkNumber;

    /// <summary>
    /// Static fields survive scene reloads, so each run resets its shared state here before Start
    /// or the poolers use it.
    /// </summary>
    void Awake() {
        gameStart = false;
        isTurning = false;
        canTurn = false;
        canAddGoldToWallet = true;
        Leaderboard.canReportScore = true;
        QualitySettings.antiAliasing = 0;      
        // Added on every load and removed in OnDestroy, so reloading the scene does not stack ad
        // handlers.
        Vungle.onAdFinishedEvent += OnAdFinished;
        roadChunkFinishedCount = 0;
        currentSpeedInc = 0;
        lastSpeedIncChunkNumber = 0;
        bridgeColliders = new List<BoxCollider>();
        TunnelLoc = new List<Transform>();

        var itemId = StoreInfo.Currencies[0].ItemId;
        // Set Gold Count
        goldCount.text = "<color=#00000000>:gold:</color>" + StoreInventory.GetItemBalance(itemId).ToString();

        itemId = StoreInfo.Currencies[1].ItemId;
        // Set Gem Count
        gemCount.text = "<color=#00000000>:gem:</color>" + StoreInventory.GetItemBalance(itemId).ToString();

        gameMode = "Auto";
        // Resources.Load returns null when the asset is missing, and reading .text would then
        // throw.
        var jsonString = Resources.Load<TextAsset>("param_IN").text;
        inData = JsonUtility.FromJson<InputData>(jsonString);

        var jsonSegmentString = Resources.Load<TextAsset>("segmentDetails").text;
        inSegments = JsonUtility.FromJson<SegmentInput>(jsonSegmentString);

        // Status 1 marks a revive: the coin score and the distance resume from the snapshot that
        // ContinueGame saved before reloading.
        if (PlayerPrefManager.GetLifeRestartStatus() == 1) {
            contData = JsonUtility.FromJson<LifeSaveInfo>(PlayerPrefManager.GetLifeData());
            auto_score = contData.coinCount;
            old_distance = contData.distanceTraveled;
            scoreText.text = contData.coinCount.ToString();
        } else {
            old_distance = 0.0f;
        }
        speedShiftCtrl = new List<int>(inData.speedShiftCtrl);
        autoForwardSpeed = inData.autoForwardSpeed;
        autoSideSpeed = inData.autoSideSpeed;
        vehicleSpawnArea = inData.vehicleSpawnArea;
        vehicleSpawnStart = inData.vehicleSpawnStart;
        // Pedestrians take the static spawn values; the obstacle and powerup spawn fields are not
        // set in this method.
        pedestrianSpawnArea = staticSpawnArea = inData.staticSpawnArea;
        pedestrianSpawnStart = staticSpawnStart = inData.staticSpawnStart;
        vehicleSpawnAreaReductionPerSecond = inData.vehicleSpawnAreaReductionPerSecond;
        vehicleSpawnStartReductionPerSecond = inData.vehicleSpawnStartReductionPerSecond;
        staticSpawnAreaReductionPerSecond = inData.staticSpawnAreaReductionPerSecond;
        staticSpawnStartReductionPerSecond = inData.staticSpawnStartReductionPerSecond;
        WaitForIt = true;
        playButtonPressed = false;
        countdownText = countdown.GetComponent<Text>();
        countdownAnim = countdown.GetComponent<Animator>();
        objpoolers = GetComponentsInChildren<ObjectPooler>();
        // These totals and count lists are fixed here and are assigned before the loop below calls
        // setInitialConditions on every child pooler.
        totalvehicles = 10;
        totalstatics = 5;
        totalroads = 24;
        totalpedestrians = 20;
        totalobstacles = 10;
        totalpowerups = 8;
        vehicleCounts = new List<int> { 2, 2, 2, 2, 2 };
        staticCounts = new List<int> { 1, 1, 2, 2, 2, 2, 5, 2, 2, 2, 2 };
        roadchunkCounts = new List<int> { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
        obstacleCounts = new List<int> { 7, 3 };
        pedestrianCounts = new List<int> { 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 2 };
        powerupCounts = new List<int> { 2, 2, 2, 2 };

        foreach (ObjectPooler obj in objpoolers) {
            obj.setInitialConditions();
        }

        auto_highestDistance = PlayerPrefManager.GetDistance();
        auto_highestScore = PlayerPrefManager.GetScore();

        audioPref = PlayerPrefManager.GetAudioPref();
        // An audio preference other than 0 or 1 leaves the music volume and the button sprite as
        // the scene set them.
        if (audioPref == 1) {
            backgroundMusic.volume = 1f;
            mute_unmute.image.overrideSprite = mute;
        }
        if(audioPref == 0) {
            backgroundMusic.volume = 0f;
            mute_unmute.image.overrideSprite = unmute;
        }
    }

  


    // Use this for initialization
    void Start() {
        // Start runs after every Awake in the scene, so the player and its PlayerMovement can be
        // looked up by tag here.
        ResetValuesonLoadScene();
        player = GameObject.FindWithTag("Player");
        PM = player.GetComponent<PlayerMovement>();
        driverStartPos = Driver.transform.localPosition;
        driverStartRot = Driver.transform.rotation;
        Driver.SetActive(true);
        // A revived or replayed run goes straight on.
        if (PlayerPrefManager.GetLifeRestartStatus() == 1 || PlayerPrefManager.GetLifeRestartStatus() == 2) {
            onPlayButton();
        }
    }

    public void startCountDown() {
        // Cancelling first stops a second call from running two countdowns at once, which would
        // count down twice per second.
        CancelInvoke("CountDownManager");
        isCountingDown = true;
        countdownTime = 3;
        countdownText.text = countdownTime.ToString();
        countdown.SetActive(true);
        // Repeats every second after a one-second delay, until CountDownManager cancels it.
        InvokeRepeating("CountDownManager", 1f, 1f);
    }

    public void setContact() {
        if (!isNoContact) {
            isNoContact = true;
        } else {
            isNoContact = false;
        }
    }

    private static Dictionary<string, int> outputTimeMaster;
    private static Dictionary<string, int> contactTimeMaster;
    void FixedUpdate() {
        // A slider value of 0.5 gives 4 seconds and a value of 2 gives 1 second; a value of 0
        // gives positive infinity under float division.
        spawnInterval = 2.0f/frequencySlider.value;
        if (!WaitForIt && gameMode=="Auto") {
            scoreText.text = " "+auto_score;
        }
        loadTinFactory();
        // Copies the instance score and the ambulance time into statics on every fixed step.
        auto_finalScore = auto_score;
        ambulance_finalTimeLeft = ambulance_timeLeft;
    }

    /// <summary>
    /// Pins the tin factory road piece at tinFactoryPos on each fixed step while tinfactory is set,
    /// and stops once tincleared is true. The position is still set on the step in which tincleared
    /// is first seen.
    /// </summary>
    void loadTinFactory() {
        if (tinfactory) {
            Road_tinFactory.transform.position = tinFactoryPos;
            if (tincleared) {
                tinfactory = false;
            }
        }
    }

    int countdownTime = 3;

    public static bool isCountingDown = false;

    public static int directionToTurn;

    //Animations
    void CountDownManager() {

        // Resetting to idle before the animate trigger restarts the number's animation on each
        // tick.
        countdownAnim.SetTrigger("goIdle");
        countdownTime--;
        countdownText.text = countdownTime.ToString();
        countdownAnim.SetTrigger("goAnimate");

        // The count goes 3 to 2 to 1 to 0, so this branch runs on the third tick, when the value
        // drops below 1.
        if (countdownTime < 1) {
            int vh = PlayerPrefManager.GetVehicle();

            // For vehicle choice 2 or 5, the groundElephant or groundCow animator has its turn
            // flags cleared and is set back to idle.
            if (vh == 2) {
                groundElephant.GetComponent<Animator>().SetBool("Left", false);
                groundElephant.GetComponent<Animator>().SetBool("Right", false);
                groundElephant.GetComponent<Animator>().SetBool("Idle", true);
            }
            else if (vh == 5) {
                groundCow.GetComponent<Animator>().SetBool("Left", false);
                groundCow.GetComponent<Animator>().SetBool("Right", false);
                groundCow.GetComponent<Animator>().SetBool("Idle", true);
            }

            WaitForIt = false;
            gamePaused = false;
            startTime = Time.time;
            // The first child must carry an ObjectPooler; its segment timing starts at the same
            // moment as startTime.
            transform.GetChild(0).gameObject.GetComponent<ObjectPooler>().segmentTime = Time.time;
            CancelInvoke("CountDownManager");
            PM.UnpauseAllPowerups();
            isCountingDown = false;
            countdown.SetActive(false);
        }
    }


    public static bool gamePaused;

    /// <summary>
    /// Outside a countdown this toggles the time scale between 1 and 0. Resuming does not clear
    /// WaitForIt itself but starts a countdown that does.
    /// </summary>
    public void pauseGame() {
        if (isCountingDown == false) {
            // Any time scale other than exactly 1 takes the resume branch.
            if (Time.timeScale == 1) {
                Time.timeScale = 0;
                pauseText.SetActive(true);
                backgroundMusic.volume = 0;
                autoSound.volume = 0;
                pause_resume.image.overrideSprite = resume;
                WaitForIt = true;
                gamePaused = true;
            }
            else {
                Time.timeScale = 1;
                PM.PauseAllPowerups();
                pauseText.SetActive(false);
                if (audioPref == 1) {
                    backgroundMusic.volume = 1f;
                }
                autoSound.volume = 1;
                pause_resume.image.overrideSprite = pause;

                startCountDown();
            }
        }
        else {
            // During a countdown, only a tutorial state above 0 toggles the pause overlay, and the
            // time scale is left unchanged; with state 0 the call does nothing.
            if (PM.currentTutorialState > 0) {
                if (pauseText.activeSelf == false) {
                    pauseText.SetActive(true);
                    backgroundMusic.volume = 0;
                    autoSound.volume = 0;
                    pause_resume.image.overrideSprite = resume;
                    WaitForIt = true;
                    gamePaused = true;
                }
                else {
                    pauseText.SetActive(false);
                    if (audioPref == 1) {
                        backgroundMusic.volume = 1f;
                    }
                    autoSound.volume = 1;
                    pause_resume.image.overrideSprite = pause;
                    var vh = PlayerPrefManager.GetVehicle();

                    if (vh == 2) {
                        groundElephant.GetComponent<Animator>().SetBool("Left", false);
                        groundElephant.GetComponent<Animator>().SetBool("Right", false);
                        groundElephant.GetComponent<Animator>().SetBool("Idle", true);
                    }
                    else if (vh == 5) {
                        groundCow.GetComponent<Animator>().SetBool("Left", false);
                        groundCow.GetComponent<Animator>().SetBool("Right", false);
                        groundCow.GetComponent<Animator>().SetBool("Idle", true);
                    }

                    // Resuming in the tutorial clears the hold at once, with no countdown.
                    WaitForIt = false;
                    gamePaused = false;
                }
            }
        }

    }

    void OnApplicationPause() {
        // Pauses on an application pause only outside a countdown and only when the back status is
        // 5.
        if (isCountingDown == false && PlayerPrefManager.GetBackStatus() == 5) {
            Time.timeScale = 0;
            pauseText.SetActive(true);
            backgroundMusic.volume = 0;
            autoSound.volume = 0;
            pause_resume.image.overrideSprite = resume;
            WaitForIt = true;
            gamePaused = true;
        }
    }

    /// <summary>
    /// Sets the restart status, which is a separate preference from the life-restart status read in
    /// Awake and Start.
    /// </summary>
    public void restartbutton() {
        PlayerPrefManager.SetRestartStatus(1);
    }

    public GameObject Road_tinFactory;

	[HideInInspector]
	public Vector3 tinFactoryPos;   

	[HideInInspector]
	public bool tinlocationRecieved;

	[HideInInspector]
	public bool tintriggered;

	[HideInInspector]
	public bool tincleared;

    [HideInInspector]
    public bool playerOnBridge;

    [HideInInspector]
    public bool ambulance_timeOver;

	[HideInInspector]
    public float ambulance_timeLeft;

    public int auto_score;
    public Text scoreText;

    public static int pedestrianSegment;
    public static int powerupSegment;
    public static int staticSegment;
    public static int vehicleSegment;
    public static int obstacleSegment;
    public static int roadSegment;
    public static Transform currentRoadChunk;
    public static Transform nextRoadChunk;
    public static int roadSubIndex;
    public static bool canTurn;
    public static bool isTurning;
    public static int sectionRegistry;

    /// <summary>
    /// Spends the price of a Revive good in currency 1, the gem balance, and then continues the
    /// run. If the balance is short, it shows the buy-more panel and sets back status 8.
    /// </summary>
    public void CheckLifeRequirement() {
        isCounting = false;
        var itemId = StoreInfo.Currencies[1].ItemId;
        int reviveCost = 0;
        string reviveId = string.Empty;
        foreach (VirtualGood goods in StoreInfo.Goods) {
            // If several goods are in the Revive category, the last one listed sets the cost and
            // the id.
            if (StoreInfo.GetCategoryForVirtualGood(goods.ItemId).Name == "Revive") {
                // A Revive good must be bought with a virtual item, or this cast throws
                // InvalidCastException.
                reviveCost = ((PurchaseWithVirtualItem)goods.PurchaseType).Amount;
                reviveId = goods.ItemId;
            }
        }
        if (StoreInventory.GetItemBalance(itemId) >= reviveCost) {
            StoreInventory.BuyItem(reviveId);
            gemCount.text = "<color=#00000000>:gem:</color>" + StoreInventory.GetItemBalance(itemId).ToString();
            ContinueGame(1);
        }
        else {
            buyTxt.text = "You do not have "+reviveCost.ToString()+"<color=#00000000>:gem:</color>. Buy more <color=#00000000>:gem:</color>?";
            PlayerPrefManager.SetBackStatus(8);
            buyLifePanel.SetActive(true);

        }
    }

    /// <summary>
    /// Choice 0 opens the store on economy panel 1; any other choice ends the run at the score
    /// screen.
    /// </summary>
    public void BuyMoreLife(int choice) {
        if (choice == 0) {
            resumePanel.SetActive(false);
            buyLifePanel.SetActive(false);
            OnStoreButton(1);
        }
        else {
            buyLifePanel.SetActive(false);
            GoToScore();
        }
    }

    /// <summary>
    /// callIndex 0 only hides the resume and currency panels; any other value charges lives
    /// instead. Both paths then save the snapshot and reload the scene.
    /// </summary>
    public void ContinueGame(int callIndex = 0) {
        if (callIndex == 0) {
            resumePanel.SetActive(false);
            currencyPanel.SetActive(false);
        }

        else {
            // The lives charged double with each revive: a life cost of 0 takes 1 life, then 2,
            // then 4, and the cost counter rises by one each time.
            int revivecost = (int)Mathf.Pow(2, PlayerPrefManager.GetLifeCost());
            PlayerPrefManager.SetLife(PlayerPrefManager.GetLife() - revivecost);
            PlayerPrefManager.SetLifeCost(PlayerPrefManager.GetLifeCost() + 1);
        }

        // Tags map to fixed indices. Because outData is static, a tag missing from the switch
        // leaves the value from an earlier save.
        switch (currentRoadChunk.tag) {
            case "Road_Left": outData.currentRoadChunkIndex = 2; break;
            case "Road_Right": outData.currentRoadChunkIndex = 3; break;
            case "Road_Tee": outData.currentRoadChunkIndex = 4; break;
            case "Road_Mix": outData.currentRoadChunkIndex = 1; break;
            case "Road_Com": outData.currentRoadChunkIndex = 5; break;
            case "Road_Int": outData.currentRoadChunkIndex = 6; break;
            case "Road_Int2": outData.currentRoadChunkIndex = 7; break;
            case "Road_Int3": outData.currentRoadChunkIndex = 8; break;
            case "Road_St": outData.currentRoadChunkIndex = 9; break;
            case "Road_Bridge": outData.currentRoadChunkIndex = 10; break;
            case "Road_Tunnel": outData.currentRoadChunkIndex = 11; break;
            case "Road": outData.currentRoadChunkIndex = 0; break;
        }

        switch (nextRoadChunk.tag) {
            case "Road_Left": outData.nextRoadChunkIndex = 2; break;
            case "Road_Right": outData.nextRoadChunkIndex = 3; break;
            case "Road_Tee": outData.nextRoadChunkIndex = 4; break;
            case "Road_Mix": outData.nextRoadChunkIndex = 1; break;
            case "Road_Com": outData.nextRoadChunkIndex = 5; break;
            case "Road_Int": outData.nextRoadChunkIndex = 6; break;
            case "Road_Int2": outData.nextRoadChunkIndex = 7; break;
            case "Road_Int3": outData.nextRoadChunkIndex = 8; break;
            case "Road_St": outData.nextRoadChunkIndex = 9; break;
            case "Road_Bridge": outData.nextRoadChunkIndex = 10; break;
            case "Road_Tunnel": outData.nextRoadChunkIndex = 11; break;
            case "Road": outData.nextRoadChunkIndex = 0; break;
        }
        outData.pedestrianSegment = pedestrianSegment;
        outData.powerupSegment = powerupSegment;
        outData.staticSegment = staticSegment;
        outData.vehicleSegment = vehicleSegment;
        outData.obstacleSegment = obstacleSegment;
        outData.roadSegment = roadSegment;
        outData.roadSubIndex = roadSubIndex;
        outData.coinCount = auto_score;
        outData.distanceTraveled = PM.distanceTravelled;

        // Saved before the reload, which restarts the scene with every component's Awake and Start
        // running again.
        string jsonData = JsonUtility.ToJson(outData);
        PlayerPrefManager.SaveForContinue(jsonData);


        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Ends the run: credits the run's coins as currency 0 once, shows the final score panels,
    /// starts PlayerMovement's score counting and sets back status 7.
    /// </summary>
    public void GoToScore() {
        isCounting = false;
        if (canAddGoldToWallet) {
            StoreInventory.GiveItem(StoreInfo.Currencies[0].ItemId, auto_finalScore);
            canAddGoldToWallet = false;
        }
        currencyPanel.SetActive(true);
        resumePanel.SetActive(false);
        PM.scoreBG.SetActive(true);
        PM.finalscorelabel.SetActive(true);
        PM.scoreCountIncrement = true;
        PlayerPrefManager.SetBackStatus(7);
    }

    /// <summary>
    /// Stores the chosen reward option before playing an incentivized ad, so that OnAdFinished can
    /// read it back afterwards.
    /// </summary>
    public void onAdShow(int i = 0) {
        var parameters = new Dictionary<string, object>();
        PlayerPrefManager.SetAdRewardOption(i);
        parameters["incentivized"] = true;
        Vungle.playAdWithOptions(parameters);

    }
    // The finished ad gives the reward chosen in onAdShow.
    void OnAdFinished() {
        UpdateCurrency(PlayerPrefManager.GetAdRewardOption());
        // This second call only refreshes both currency labels from the new balances.
        UpdateCurrency(2);
    }

    void OnDestroy() {
        Vungle.onAdFinishedEvent -= OnAdFinished;
    }

    // Update Currency Panel
    public void UpdateCurrency(int i = 0) {
        // Only options 0 and 2 have branches; any other value changes nothing.
        var itemId = string.Empty;
        if (i == 0) {
            // Option 0 grants 5 of currency 1 on the first claim of a UTC day and 100 of currency
            // 0 on any later claim that day. The day is compared as a short date string in the
            // current culture's format.
            string vclaimdate = System.DateTime.UtcNow.ToShortDateString();
            if (PlayerPrefManager.GetVungleDateValue() != vclaimdate) {
                PlayerPrefManager.SetVungleDateValue(vclaimdate);
                itemId = StoreInfo.Currencies[1].ItemId;
                StoreInventory.GiveItem(itemId, 5);
            } else {
                itemId = StoreInfo.Currencies[0].ItemId;
                StoreInventory.GiveItem(itemId, 100);
            }
        } else if (i == 2) {
            itemId = StoreInfo.Currencies[0].ItemId;
            goldCount.text = "<color=#00000000>:gold:</color>" + StoreInventory.GetItemBalance(itemId).ToString();
            itemId = StoreInfo.Currencies[1].ItemId;
            // Set Gem Count
            gemCount.text = "<color=#00000000>:gem:</color>" + StoreInventory.GetItemBalance(itemId).ToString();
        }
    }

    /// <summary>
    /// Ignored while paused; otherwise it flips the music between silent and full volume and stores
    /// the new preference.
    /// </summary>
    public void muteBackground() {
        if(!gamePaused) {
            if (backgroundMusic.volume == 0) {
            backgroundMusic.volume = 1f;
            mute_unmute.image.overrideSprite = mute;
            audioPref = 1;
            PlayerPrefManager.SetAudioPref(audioPref);
            }
            else {
                backgroundMusic.volume = 0;
                mute_unmute.image.overrideSprite = unmute;
                audioPref = 0;
                PlayerPrefManager.SetAudioPref(audioPref);
            }
        }
    }

    public void Movie() {
        Application.OpenURL("https://youtu.be/E4ueJhDxEvg");
    }


    /// <summary>
    /// Stores the distance only when it beats the best distance read in Awake, then clears the
    /// restart status before quitting.
    /// </summary>
    public void ExitGame() {
        if (PM.distanceTravelled > auto_highestDistance)
        {
            PlayerPrefManager.SetDistance(PM.distanceTravelled);
        }
        PlayerPrefManager.SetAudioPref(audioPref);
        PlayerPrefManager.SetRestartStatus(0);
        Application.Quit();
    }

    /// <summary>
    /// Also called from Start for statuses 1 and 2; either way, play begins through the countdown.
    /// </summary>
    public void onPlayButton() {
        playButtonPressed = true;
        gameStart = true;
        MainMenu.SetActive(false);
        // Statuses 1 and 2 start the powerup spawner themselves.
        if (PlayerPrefManager.GetLifeRestartStatus() == 0) {
            GetComponent<PowerupSpawner>().StartSpawn();
        }
        startCountDown();
    }

    /// <summary>
    /// Clears the life-restart status, scene status and life cost so the next run starts fresh,
    /// then loads scene 1 at normal time scale.
    /// </summary>
    public void onHomeButton() {
        PlayerPrefManager.SetLifeRestartStatus(0);
        PlayerPrefManager.SetSceneStatus(0);
        PlayerPrefManager.SetLifeCost(0);
        backgroundMusic.volume = 0;
        WaitForIt = true;
        PM._autoSound.Stop();
        // A paused non-tutorial game first goes through pauseGame's resume branch, which restores
        // audio and starts a countdown before the scene changes.
        if (Time.timeScale == 0 && PM.currentTutorialState == 0) {
            pauseGame();
        }
        PlayerPrefManager.SetAudioPref(audioPref);
        PlayerPrefManager.SetBackStatus(0);
        Time.timeScale = 1;
        isCountingDown = false;
        SceneManager.LoadScene(1);
    }

    public void DisableScoreCard() {
        upgradePanel.SetActive(false);
        scoreBGPanel.SetActive(false);
        buttonPanel.SetActive(false);
        ScoreLabel.SetActive(false);
        currencyPanel.SetActive(false);
    }

    /// <summary>
    /// Hides the score card, then opens the store window found by name and passes the panel index
    /// through.
    /// </summary>
    public void OnStoreButton(int i = 0) {
        DisableScoreCard();
        GameObject.Find("StoreCanvas").GetComponent<AutoGameStoreWindow>().showEconomyPanel(i);
    }

    /// <summary>
    /// Status 2 makes Start begin play at once, while Awake skips the saved snapshot, so the replay
    /// starts from zero distance.
    /// </summary>
    public void replayButton() {
        PlayerPrefManager.SetLifeCost(0);
        PlayerPrefManager.SetLifeRestartStatus(2);
        PlayerPrefManager.SetSceneStatus(0);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    void ResetValuesonLoadScene() {
        tinfactory = false;
        // Default position for the tin factory piece, used by loadTinFactory until tinFactoryPos
        // is changed.
        tinFactoryPos = new Vector3(0, 0, 500);
        tinlocationRecieved = false;
        tintriggered = false;
        tincleared = false;
        playerOnBridge = false;
        ambulance_timeOver = false;
    }

    private Text countdownText;
    private Animator countdownAnim;
    [HideInInspector]
    public static string gameMode;
    private ObjectPooler[] objpoolers;

    public GameObject Driver;
    private Vector3 driverStartPos;
    private Quaternion driverStartRot;

    public GameObject MainMenu;
    public GameObject pauseText;
    public GameObject countdown;
    public Button pause_resume;
    public Button mute_unmute;
    public Sprite pause, resume;
    public Sprite mute, unmute;

    public AudioSource backgroundMusic;
    public AudioSource autoSound;

    public GameObject resumePanel;
    public GameObject buyLifePanel;
    public GameObject upgradePanel;
    public GameObject buttonPanel;
    public GameObject scoreBGPanel;
    public GameObject currencyPanel;
    public GameObject ScoreLabel;

    // Animated Commuter images
    public GameObject groundElephant;
    public GameObject groundCow;

    GameObject player;

    Vector3 playerPos;

    PlayerMovement PM;

    public GameObject[] uiDisableList;

    [HideInInspector]
    public bool shuffle;

    // Labels
    public Text goldCount;
    public Text gemCount;
    public Text buyTxt;
}
