/*
 * Shows score feedback above the object it sits on. Each FixedUpdate projects that object's
 * position to the screen, moving the score container there and the Gold object 10% of the screen
 * height higher. ScoreKeeper sets scored, and the next FixedUpdate plays the matching sound and
 * animation and clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreDisplay : MonoBehaviour {
    public GameObject mainCamera;
    public GameObject ScoreDisplayContainer;
    RectTransform scoreTextTransform;
    AudioSource scoreAudio;
    AudioSource deathAudio;
    public AudioClip scoreSound;
    public AudioClip deathSound;
    Animator scoreAnim;
    Text scoreText;
    Vector2 _tempPos;

    public CrashCoinPopupManage coinParent;
    [HideInInspector]
    public bool scored = false;

    void Start() {
        scoreTextTransform = ScoreDisplayContainer.GetComponent<RectTransform>();
        scoreText = ScoreDisplayContainer.GetComponentInChildren<Text>();
        scoreAnim = ScoreDisplayContainer.GetComponentInChildren<Animator>();
        scoreAudio = AddAudio(scoreSound, false, false, 1f);
        deathAudio = AddAudio(deathSound, false, false, 1f);
    }
    private void FixedUpdate() {
        Vector3 _scoreWorldPoint = mainCamera.GetComponent<Camera>().WorldToScreenPoint(gameObject.transform.position);
        scoreTextTransform.position = new Vector2(_scoreWorldPoint.x, _scoreWorldPoint.y);
        _tempPos = scoreTextTransform.position;
        // Example: with a 1080 pixel screen, gold sits 108 pixels above.
        _tempPos.y += 0.1f * Screen.height;
        GameObject.FindGameObjectWithTag("Gold").GetComponent<Transform>().position = _tempPos;

        // Auto mode shows +10 with a coin burst; Ambulance mode shows a green -3. Stop before Play
        // restarts a clip still playing. In any other mode scored stays set.
        if (scored && GameManager.gameMode == "Auto") {
            GameObject.FindGameObjectWithTag("Gold").GetComponent<PlayGold>().index = 0;
            coinParent.GenerateCoin(_tempPos);
            scoreAudio.Stop();
            scoreAudio.Play();
            scoreText.text = "+10";
            scoreAnim.SetTrigger("Idle");
            scoreAnim.SetTrigger("Scored");
            scored = false;
        }

        if(scored && GameManager.gameMode == "Ambulance"){
            deathAudio.Stop();
            deathAudio.Play();
            scoreText.color = Color.green;
            scoreText.text = "-3";
            scoreAnim.SetTrigger("Idle");
            scoreAnim.SetTrigger("Scored");
            scored = false;
        }
    }




    /// <summary>
    /// Each call adds a new AudioSource component, so Start gives this object two separate sources.
    /// </summary>
    public AudioSource AddAudio(AudioClip clip, bool loop, bool playAwake, float vol) {
        AudioSource newAudio = gameObject.AddComponent<AudioSource>();
        newAudio.clip = clip;
        newAudio.loop = loop;
        newAudio.playOnAwake = playAwake;
        newAudio.volume = vol;
        return newAudio;
    }
}
