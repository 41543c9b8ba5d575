/*
 * Handles the player hitting this object. In Auto mode, unless suddenDeath is set, it adds 10 to
 * auto_score; in Ambulance mode, unless superMode is set, it takes 3 from the indicator's
 * timeLeft. Either way it flags ScoreDisplay and moves this object to the origin.
 */
using UnityEngine;

public class ScoreKeeper : MonoBehaviour {
    GameManager GM;
    PlayerMovement PM;
    GameObject player;
    GameObject gameManager;
    ScoreDisplay SD;
    Quaternion rot;
    GameObject AmbulanceInd;
    AmbulanceIndicator AmbuInd;
    Vector3 tempPosition;

    // Use this for initialization
    void Start () {
        player = GameObject.FindWithTag("Player");
        AmbulanceInd = GameObject.FindWithTag("Indicator");
        if (AmbulanceInd != null)
            AmbuInd = AmbulanceInd.GetComponent<AmbulanceIndicator>();
        SD = player.GetComponent<ScoreDisplay>();
        PM = player.GetComponent<PlayerMovement>();
        gameManager = GameObject.FindWithTag("GameManager");
        GM = gameManager.GetComponent<GameManager>();
    }

    void OnCollisionEnter(Collision col) {
        if (col.gameObject.tag == "Player" && GameManager.gameMode == "Auto" && !PM.suddenDeath) {            
            GM.auto_score+=10;
            SD.scored = true;
            transform.position = new Vector3(0f,0f,0f);
        }
        if (col.gameObject.tag == "Player" && GameManager.gameMode == "Ambulance" && !PM.superMode) {            
            // GameManager receives the time left before the 3 is subtracted; this branch needs the
            // Indicator found in Start.
            GM.ambulance_timeLeft = AmbuInd.timeLeft;
            AmbuInd.timeLeft-=3;
            SD.scored = true;
            transform.position = new Vector3(0f,0f,0f);
        }
    }
}
