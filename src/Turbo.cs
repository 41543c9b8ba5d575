using UnityEngine;

public class Turbo : MonoBehaviour {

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
			PM.turboMode=true;
		}
	}
}
