/*
 * Drives an oncoming bike along the bridge while the player is on it, moving it toward negative x
 * at a random speed and swerving it sideways in bursts. Each time the bike covers triggerDist from
 * the last toggle point, the sine-based weave switches on or off. Sideways offset is clamped to
 * the road half-width, and leaving the bridge snaps the bike back to its start. A hit on the
 * player in no-contact mode stops the bike and ends the run.
 */
using UnityEngine;
using UnityEngine.UI;

public class BikeZigZag : MonoBehaviour
{
    Vector3 _tempPos, _initPos, _triggerPos;

    GameManager GM;

    float phaseDiff, amplitude, frequency, speed, roadWidth;
    float distanceTravelled, triggerDist, triggerTime;
    bool  zigzagTriggered;

    GameObject player;
    PlayerMovement PM;
    bool hasHitPlayer;

    void Start()
    {
        player = GameObject.FindWithTag("Player");
        PM = player.GetComponent<PlayerMovement>();
        GM = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();

        _initPos     = transform.localPosition;
        _triggerPos  = transform.localPosition;

        phaseDiff = Random.Range(45f, 135f);
        amplitude = Random.Range(15f, 20f);
        speed     = Random.Range(50f, 70f);
        frequency = Random.Range(0.1f, 0.3f);
        triggerDist = Random.Range(0.5f,1f);

        roadWidth = 15.0f;
        hasHitPlayer = false;
    }


    void FixedUpdate()
    {
        if (!GameManager.gamePaused && !hasHitPlayer)
        {
            if (GM.playerOnBridge)
            {
                _tempPos         = transform.localPosition;
                distanceTravelled = Vector3.Distance(_triggerPos, transform.localPosition);

                if (distanceTravelled > triggerDist)
                {
                    // Resetting the reference point and time restarts the sine at phaseDiff on
                    // every toggle.
                    zigzagTriggered = !zigzagTriggered;
                    _triggerPos     = transform.localPosition;
                    triggerTime     = Time.time;
                }

                if (zigzagTriggered) {
                    _tempPos.z += amplitude * Mathf.Sin(frequency * (Time.time - triggerTime) + phaseDiff) * Time.deltaTime;
                }


                _tempPos.x -= speed * Time.deltaTime;
                // For example, with roadWidth 15 a z of -16.2 becomes -15.
                if (Mathf.Abs(_tempPos.z) > roadWidth)
                {
                    _tempPos.z = Mathf.Sign(_tempPos.z) * roadWidth;
                }
                transform.localPosition = _tempPos;
            }
            else
            {
                transform.localPosition = _initPos;
            }
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Player" && GameManager.isNoContact && !PM.superMode)
        {
            // This flag halts all further movement in FixedUpdate.
            hasHitPlayer = true;
            PM._rb.constraints = RigidbodyConstraints.FreezeAll; // freeze position
            PM.suddenDeath = true;
            PM.HideDriver();
        }
    }
}
