/*
 * Once startDriving is set, drives the ambulance toward local x 0 and ends the run through
 * PlayerMovement.
 */
using UnityEngine;

public class CutsceneAmbulance : MonoBehaviour {

	[HideInInspector]
	public bool startDriving;

	private Vector3 tempPos;
	private GameObject player;
	private PlayerMovement PM;

	// Use this for initialization
	void Start () {
		player = GameObject.FindWithTag ("Player");
		PM = player.GetComponent<PlayerMovement> ();
	}

	void FixedUpdate () {
		if (startDriving == true)
		{
			tempPos=this.transform.localPosition;
			// Closes twice the gap per second: at -10 with a 0.02 step, x becomes -9.6.
			tempPos.x += (0-tempPos.x)*2*Time.deltaTime;
			this.transform.localPosition=tempPos;

			if (tempPos.x >= -1)
			{
				PM.suddenDeath = true;
			}
		}
	}
}
