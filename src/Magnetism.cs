/*
 * Turns on the player's magnet mode when the player-tagged object enters this trigger collider;
 * nothing here turns it off.
 */
using UnityEngine;


public class Magnetism : MonoBehaviour
{

    GameObject player;

    PlayerMovement PM;


    // Use this for initialization
    void Start()
    {

        player = GameObject.FindWithTag("Player");
        PM = player.GetComponent<PlayerMovement>();

    }



    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            PM.magnetMode = true;
        }
    }


}
