/*
 * Animates the driver's game-start walk along z to the player's vehicle, then switches to idle and
 * turns on engine sound and vehicle extras. After the player dies, the driver walks away and is
 * swapped for a dancing figure. State comes from PlayerMovement flags and GameManager statics, and
 * animtriggered and driverturned make the exit steps run once.
 */
using UnityEngine;
using UnityEngine.UI;

public class DriverEntry : MonoBehaviour {

	private GameObject player;
	private Animator _anim;
	private Transform _transform;
	private Vector3 _tempPos;
	private Vector3 _refPos;
	private int direction = 1;
	private PlayerMovement PM;
	private bool animtriggered;
	private bool driverturned;
	private Quaternion rot;
	public AudioSource autoAudio;
	public GameObject autoSmoke;

	public GameObject dancingDriver;
	public GameObject seatedDriver;
	public GameObject walkingDriver;
	public GameObject elephant;
	public GameObject bike;
	public GameObject cow;

	// Use this for initialization
	void Awake () 
	{
		_transform = GetComponent<Transform>();
		_anim = GetComponent<Animator> ();
		player = GameObject.FindWithTag("Player");
		PM = player.GetComponent<PlayerMovement>();
		autoAudio.volume = 0;
		animtriggered = false;
		driverturned = false;
	}
	
	public void ResetDriver()
	{
		dancingDriver.SetActive (false);
		walkingDriver.SetActive (true);
		seatedDriver.SetActive (true);
	}

	void FixedUpdate () 
	{
		if (!GameManager.gameStart)
			return;

		if (!PM.playerDead) 
		{	
			if (Mathf.Abs (_transform.position.z - player.transform.position.z) > 0.75f) {
				direction = 1;			
				_tempPos = _transform.position;
				// Speed grows with the gap: at 3 units apart the driver moves 5 units per second,
				// or 0.1 per 0.02 step, until the gap is within 0.75.
				_tempPos.z += direction * (2 + Mathf.Abs (_transform.position.z - player.transform.position.z)) * Time.deltaTime;
				this.gameObject.transform.position = _tempPos;
			} else {
				if (PlayerPrefManager.GetVehicle () == 2) {
					elephant.transform.GetChild(0).GetChild(0).gameObject.SetActive (true);
				}

				if (PlayerPrefManager.GetVehicle () == 4) {
					bike.transform.GetChild(0).GetChild(0).gameObject.SetActive (true);
				}

				if (PlayerPrefManager.GetVehicle () == 5) {
					cow.transform.GetChild(0).GetChild(0).gameObject.SetActive (true);
				}

				walkingDriver.SetActive (false);
				_anim.SetTrigger ("Idle");
				autoAudio.volume = 1;
				if(!autoAudio.isPlaying)
					autoAudio.Play ();

				// Smoke shows for every vehicle index except 2 and 5.
				if (PlayerPrefManager.GetVehicle () != 2 && PlayerPrefManager.GetVehicle () != 5) {
					autoSmoke.SetActive (true);
				}
				direction = 0;
			}
		}
		else if (PM.playerDead && PM.driverHideCompleted)
		{
			_tempPos = _transform.position;

			// Runs once after death: starts the walk and records where it began.
			if (!animtriggered) {
				walkingDriver.SetActive (true);
				_anim.SetTrigger ("Walk");
				animtriggered = true;
				direction = 1;
				_refPos = this.transform.position;

				if (GameManager.gameMode == "Auto") {
					seatedDriver.SetActive (false);
				}
			}

			// After 7 units the driver stops and faces the identity rotation, since Lerp with t of
			// 1 returns end. One second later the walking figure is swapped for the dancing one.
			if (Vector3.Distance(_refPos,_tempPos) > 7)
			{
				direction = 0;
				if (!driverturned) {
					_anim.SetTrigger("Idle");
					Quaternion start = this.transform.rotation;
					Quaternion end = Quaternion.Euler (0, 0, 0);
					this.transform.rotation = Quaternion.Lerp(start,end,1);
					Invoke ("switchCharacters",1);
					driverturned = true;
				}
			}
			// direction 0 holds the position once the walk ends.
			_tempPos.z += direction*6 * Time.deltaTime;
			this.transform.position = _tempPos;
		}
	}

	void switchCharacters()
	{
		walkingDriver.SetActive (false);
		dancingDriver.SetActive (true);
	}
}
