/*
 * Turns on PlayerMovement's flight mode when the Player-tagged object enters this trigger; nothing
 * here turns it off.
 */
using UnityEngine;

public class Flight : MonoBehaviour {

	private GameObject player;
	private PlayerMovement PM;

	// Use this for initialization
	void Start () {
		player = GameObject.FindWithTag ("Player");
		PM = player.GetComponent<PlayerMovement> (); 
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.tag == "Player") {
			PM.flightMode=true;
		}
	}
}
