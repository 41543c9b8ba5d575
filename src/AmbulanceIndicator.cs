/*
 * Each physics step, mirrors the player's travelled distance on a slider and counts down a
 * 90-second limit while the player is alive. Remaining time and a time-over flag go to
 * GameManager, and at zero the player gets sudden death. Reaching the target distance with time
 * left schedules the cutscene's camera swap.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmbulanceIndicator : MonoBehaviour
{
    GameObject player;
    PlayerMovement PM;
    Slider distSlider;
    GameManager GM;
    /// <summary>
    /// Goal distance, also used as the slider's maximum so a full bar means the goal is reached.
    /// </summary>
    float targetDist = 7.5f;

    public AudioClip checkpointSound;
    public GameObject chaseCamera, cutsceneCamera, cutsceneAmbulance;
    [HideInInspector] public float timeLeft;
    public Text timeLefttext;

    void Start()
    {
        GM = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        player = GameObject.FindWithTag("Player");
        PM = player.GetComponent<PlayerMovement>();
        distSlider = gameObject.GetComponent<Slider>();
        distSlider.value = 0f;
        distSlider.maxValue = targetDist;
        timeLeft = 90f;
    }

    void FixedUpdate()
    {
        distSlider.value = PM.distanceTravelled;

        //track time
        if (!PM.playerDead) { timeLeft -= Time.deltaTime; } //if player is not dead

        //when player run out of time
        if (timeLeft <= 0f)
        {
            // Clamped so the display and GameManager never see negative time.
            timeLeft = 0f;
            GM.ambulance_timeOver = true;
            PM.suddenDeath = true;
        }

        // "f0" rounds to whole seconds, so 12.6 shows as 13.
        timeLefttext.text = timeLeft.ToString("f0");
        GM.ambulance_timeLeft = timeLeft;

        //if time not run out and reached target dist
        if (PM.distanceTravelled >= targetDist && timeLeft > 0f)
        {
            Invoke("AmbulanceVictory_Cutscene", 0.05f);
            print("reached");
        }
    }

    /// <summary>
    /// Each call adds another AudioSource to this object, set up from the arguments.
    /// </summary>
    public AudioSource AddAudio(AudioClip clip, bool loop, bool playAwake, float vol)
    {
        AudioSource newAudio = gameObject.AddComponent<AudioSource>();
        newAudio.clip = clip;
        newAudio.loop = loop;
        newAudio.playOnAwake = playAwake;
        newAudio.volume = vol;
        return newAudio;
    }

    void AmbulanceVictory_Cutscene()
    {
        chaseCamera.SetActive(false);
        cutsceneCamera.SetActive(true);
        cutsceneAmbulance.GetComponent<CutsceneAmbulance>().startDriving = true;
    }
}
