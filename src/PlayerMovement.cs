/*
 * Drives the player vehicle in an endless-runner scene. FixedUpdate moves it forward each physics
 * step, shifts it sideways while a finger is held on the left or right screen strip, turns it on a
 * horizontal swipe, follows bridge markers, and runs the crash and end-of-run score count-up.
 * Power-ups start when another script sets a public mode flag; each start schedules its own end
 * and a warning flicker with Invoke, and records its start time and duration so PauseAllPowerups
 * and UnpauseAllPowerups can reschedule them. ChangeVehicle swaps the chosen vehicle between its
 * ground and flying models. Update only handles the tutorial prompts that StopForTut raises by
 * freezing time, and static GameManager fields carry the shared run state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Soomla.Store;
using Soomla.Store.Example;

public class PlayerMovement : MonoBehaviour {
	public GameObject finalscorelabel;

	// Variables for Powerups
	private float boostfactor = 1.15f;

	/// <summary>
	/// Shown when the end-of-run count-up finishes; populateUpgrades fills its children with two
	/// random store goods.
	/// </summary>
	public GameObject upgradePanel;
	/// <summary>
	/// playerDead is set by Death, driverHideCompleted by the driver-hiding coroutine, and
	/// vehicleBringingDown makes FixedUpdate lower the vehicle until y drops below 0.5 or a bridge
	/// takes over.
	/// </summary>
	[HideInInspector]
	public bool
		playerDead,
		playerNormal,
		playerBoosted,
		driverHideCompleted,
		vehicleBringingDown;
	/// <summary>
	/// Setting a flag requests a power-up: the matching method called from FixedUpdate starts it
	/// once, and the matching timer method clears the flag when time runs out.
	/// </summary>
	[HideInInspector]
	public bool
		turboMode,
		superMode,
		magnetMode,
		flightMode;
	/// <summary>
	/// Crash request read by Death; while superMode is on, Death clears it instead of ending the
	/// run.
	/// </summary>
	[HideInInspector]
	public bool suddenDeath;
	/// <summary>
	/// Straight-line distance from initPos divided by 1000, recomputed every step while the run is
	/// live; Death adds GameManager.old_distance to it.
	/// </summary>
	[HideInInspector]
	public float distanceTravelled;
	[HideInInspector]
	public Vector3 initPos;
	/// <summary>
	/// Cruise speed and sideways speed, set in Start from gameMode; Ambulance uses 1.5 times the
	/// Auto values.
	/// </summary>
	[HideInInspector]
	public float forwardSpeed, moveSpeed;
	/// <summary>
	/// Current forward speed: it starts at 0, ramps toward forwardSpeed, and each step advances x
	/// by autoSpeed * deltaTime * 1.2.
	/// </summary>
	public float
		autoSpeed;
	/// <summary>
	/// autoAcceleration also serves as the climb rate in flight and autoDeceleration as the descent
	/// rate; maxLatDist bounds |z|.
	/// </summary>
	private float
		autoAcceleration = 20.0f,
		autoDeceleration = 30.0f,
		maxLatDist;
	/// <summary>
	/// isAccelerated allows the ramp up to forwardSpeed; isDecelerated allows the ramp back down
	/// after a boost and is cleared whenever a boost starts.
	/// </summary>
	private bool
		isAccelerated,
		isDecelerated = false;
	/// <summary>
	/// Latches showing a boost has already started, so its start branch runs once; each also blocks
	/// the other from starting.
	/// </summary>
	private bool
		turbospeed = false,
		superspeed = false;
	/// <summary>
	/// flightspeed blocks turbo and super while flying; flying latches the flight start and selects
	/// climbing over descending in FixedUpdate.
	/// </summary>
	private bool
		flightspeed,
		magnetized,
		flying,
		brakeSoundPlayed;
	/// <summary>
	/// Each flicker flag is set warningtime seconds before its power-up ends; FixedUpdate then
	/// toggles that particle object every step, using the one shared flickerSwitch.
	/// </summary>
	private bool
		superFlicker,
		turboFlicker,
		magnetFlicker,
		flightFlicker,
		flickerSwitch;
	private float
		brakefactor = 2f;
	/// <summary>
	/// Roll in degrees applied while steering in flightMode; ground models use animator bools
	/// instead.
	/// </summary>
	private float
		rollAngle = 15.0f;
	/// <summary>
	/// Engine pitch range: idle at zero speed, run at forwardSpeed and max at full boost.
	/// </summary>
	private float
		idlePitch = 0.5f,
		runPitch = 2.0f,
		maxPitch = 3.0f;

	private Transform _transform;
	private Vector3 _tempPos;
	private Quaternion _tempRot;
	/// <summary>
	/// Animator of the active ground model, reassigned by ChangeVehicle(0) for every vehicle type;
	/// it receives the Idle, Left, Right and Dead bools.
	/// </summary>
	private Animator groundAuto_Anim;

	/// <summary>
	/// touchStart is the position at the start of the current gesture and touchEnd the latest
	/// accepted sample.
	/// </summary>
	private Vector2
		touchStart,
		touchEnd,
		oldTouchEnd;
	/// <summary>
	/// Set to 1 when a sample lands 0.4 screen widths or more from the previous one; the gesture is
	/// then ended later in the same step.
	/// </summary>
	private int
		touchFingerID;
	/// <summary>
	/// Divisor for the tap zones; 2 splits the screen into halves.
	/// </summary>
	private int
		frac = 2;

	/// <summary>
	/// Ground and flying model pairs for each vehicle, plus particle objects that ChangeVehicle
	/// repositions per model.
	/// </summary>
	public GameObject
		exhaustParticles,
		turboParticles,
		superParticles,
		magnetParticles,
		flightParticles,
		flyingAuto,
		groundAuto,
		flyingAmbulance,
		groundAmbulance,
		flyingElephant,
		groundElephant,
		flyingTempo,
		groundTempo,
		groundBike,
		flyingBike,
		groundCow,
		flyingCow,
		brakeparticles;
	/// <summary>
	/// Engine sound on this object; ChangeVehicle picks its clip from vehicleSound and Death
	/// replaces it with the crash clip.
	/// </summary>
	[HideInInspector]
	public AudioSource _autoSound;
	public AudioClip
		autoCrashClip,
		turboSoundClip,
		brakeClip,
		magnetismClip,
		flightClip;

	/// <summary>
	/// Indexed by the vehicle number from PlayerPrefManager, so it needs an entry for every vehicle
	/// index in use.
	/// </summary>
	public AudioClip[] vehicleSound;

	/// <summary>
	/// Power-up durations and warning lead in seconds, set in ResetValuesonLoadScene.
	/// </summary>
	private float
		turbotime,
		supertime,
		magnettime,
		warningtime,
		flyingtime;
	private float
		ambulanceFactor = 1.5f;

	public Rigidbody _rb;
	/// <summary>
	/// Separate AudioSources that Start adds with AddAudio, so power-up and brake sounds play
	/// alongside the engine.
	/// </summary>
	private AudioSource
		turboSound,
		magnetismSound,
		brakeSound,
		flightSound;
	
	/// <summary>
	/// Local Euler angles of every transform under the ground model, in GetComponentsInChildren
	/// order, captured by ChangeVehicle(0); flight writes them back by index, so the child count
	/// and order must not change in between.
	/// </summary>
	private List<Vector3> childRotations = new List<Vector3>();

	// Variables for UI
	public GameObject endscreenshade;
	/// <summary>
	/// Played on BackgroundMusicSource by Death while the score counts up.
	/// </summary>
	public AudioClip scorecounter;
	public Text 
		finalscorecount,
		coinCount,
		distanceCount,
		highScore;
	public GameObject replayButton;
	public GameObject scoreBG;
	public AudioSource BackgroundMusicSource;
	public GameObject explosion;

	//increase and display score
	public bool scoreCountIncrement;
	/// <summary>
	/// Displayed values that climb toward the final values while scoreCountIncrement is true.
	/// </summary>
	private float tempscore, tempcoin, tempdist;

	// Touch position
	private float fracScreenWidth, widthMinusFrac;
	private Vector2 touchCache;
	private int screenWidth;
	private Vector3 touchPositionStore;
	/// <summary>
	/// Set when a held touch drifts sideways; on release the sign of swipeAmount picks the turn
	/// direction.
	/// </summary>
	private bool didSwipeToTurn;

	// Speed value
	public Text speedValue;

	// Finger Swipe Amount for turning
	private float swipeAmount;

	// Game Manager
	private GameManager GM;

	// For Continue button
	public GameObject resumePanel;
	public GameObject currencyPanel;

	public Text lifeShow, lifeCost;

	// Final score calculations
	private float finalScore;

	//Bridge
	private bool playerMotionStarted;
	/// <summary>
	/// Start allocates six zero points; while GM.playerOnBridge, FixedUpdate reads them in order as
	/// a polyline for height and heading.
	/// </summary>
	public Vector3[] bridgeMarkers;
	/// <summary>
	/// Indices of the bridge segment being followed; -1 means no bridge path is active.
	/// </summary>
	private int originMarker, nextMarker;
	private float vehicleHeight;

	//Powerup UI
	public GameObject powerupInfo;
	public Text powerupText;
	/// <summary>
	/// Index 0 is flight, 1 turbo, 2 super, 3 magnet; the end array holds a duration, not an
	/// absolute time.
	/// </summary>
	private float[] powerupStartTime, powerupEndTime;
	private float powerupPausedTime;

	//Tutorial UI
	public Text tutorialText;
	/// <summary>
	/// 0 is no tutorial, 1 the tap step, 2 the swipe step and 3 the pickup step.
	/// </summary>
	public int currentTutorialState;

	// Use this for initialization
	void Start () {
		// Values are reset before components are cached, and the bridge arrays are replaced with
		// fresh zeroed ones.
		currentTutorialState = 0;

		powerupStartTime = new float[4];
		powerupEndTime = new float[4];
		powerupPausedTime = 0f;

		// Replaces any array assigned in the inspector with six zero vectors.
		bridgeMarkers = new Vector3[6];
		playerMotionStarted = false;
		ResetValuesonLoadScene ();

		_transform = GetComponent<Transform> ();
		_autoSound = GetComponent<AudioSource> ();
		_rb = GetComponent<Rigidbody> ();

		// Temporary animator choice; ChangeVehicle on the next line replaces it with the animator
		// of the selected ground model.
		groundAuto_Anim = GetComponentInChildren<Animator> ();
		ChangeVehicle ();
		populateUpgrades ();
	
		// For any other gameMode, both speeds keep their default of 0.
		if (GameManager.gameMode == "Auto") {
			forwardSpeed = GameManager.autoForwardSpeed;
			moveSpeed = GameManager.autoSideSpeed;
		}

		if (GameManager.gameMode == "Ambulance") {
			forwardSpeed = ambulanceFactor * GameManager.autoForwardSpeed;
			moveSpeed = ambulanceFactor * GameManager.autoSideSpeed;
		}

		initPos = _transform.position;

		screenWidth = Screen.width;
		// Integer division: a 1081-pixel screen gives 540, so the left zone is x <= 540 and the
		// right zone x >= 541.
		fracScreenWidth = screenWidth / frac;
		widthMinusFrac = screenWidth - fracScreenWidth;
		turboSound = AddAudio (turboSoundClip, false, false, 1f);
		magnetismSound = AddAudio (magnetismClip, false, false, 1f);
		flightSound = AddAudio (flightClip, false, false, 1f);
		brakeSound = AddAudio (brakeClip, false, false, 0.5f);

		touchStart = Vector2.zero;
		touchEnd = Vector2.zero;
		oldTouchEnd = Vector2.zero;
		touchFingerID = 0;

		// Requires an object tagged GameManager in the scene; populateUpgrades runs before this
		// line, but its button delegates read GM only when clicked.
		GM = GameObject.FindWithTag ("GameManager").GetComponent<GameManager> ();

		// -1 makes the bridge code start again from the first segment the next time the player is
		// on a bridge.
		originMarker = nextMarker = -1;
	}

	/// <summary>
	/// Mode 0 shows the ground model of the stored vehicle and re-captures its child rotations; any
	/// other mode shows the flying model and leaves the animator and captured rotations alone. An
	/// index outside 0 to 5 only changes the engine clip.
	/// </summary>
	public void ChangeVehicle(int mode = 0){
		int currentVehicle = PlayerPrefManager.GetVehicle ();
		Vector3 localExhaustPosition = Vector3.zero;

		GetComponent<AudioSource> ().clip = vehicleSound [currentVehicle];

		switch (currentVehicle) {
		case 0:
			if (mode == 0) {
				groundAuto.SetActive (true);
				flyingAuto.SetActive (false);

				groundAuto_Anim = groundAuto.GetComponent<Animator> ();

				// Cleared before capture so indices match the transform array that flight
				// rebuilds.
				childRotations.Clear ();
				Transform[] t = groundAuto_Anim.gameObject.transform.GetComponentsInChildren<Transform> (true);

				foreach (Transform tt in t) {
					childRotations.Add (tt.localEulerAngles);
				}
			} else {
				flyingAuto.SetActive (true);
				groundAuto.SetActive (false);
			}

			// Particle offsets are local to this object and differ by model size; elephant and cow
			// keep the exhaust where the previous vehicle left it.
			turboParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			superParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			magnetParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			// The auto's flight particles are child 0 of its flying model, while the other
			// vehicles use child 1.
			flightParticles = flyingAuto.transform.GetChild (0).gameObject;
			exhaustParticles.transform.localPosition = new Vector3 (131.67f, 19f, -1f);

			break;
		case 1:
			if (mode == 0) {
				groundAmbulance.SetActive (true);
				flyingAmbulance.SetActive (false);

				groundAuto_Anim = groundAmbulance.GetComponent<Animator> ();

				childRotations.Clear ();
				Transform[] t = groundAuto_Anim.gameObject.transform.GetComponentsInChildren<Transform> (true);

				foreach (Transform tt in t) {
					childRotations.Add (tt.localEulerAngles);
				}
			} else {
				flyingAmbulance.SetActive (true);
				groundAmbulance.SetActive (false);
			}

			turboParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			superParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			magnetParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			flightParticles = flyingAmbulance.transform.GetChild (1).gameObject;
			exhaustParticles.transform.localPosition = new Vector3 (178.8f, 19f, -1f);

			break;
		case 2:
			if (mode == 0) {
				groundElephant.SetActive (true);
				flyingElephant.SetActive (false);

				groundAuto_Anim = groundElephant.GetComponent<Animator> ();

				childRotations.Clear ();
				Transform[] t = groundAuto_Anim.gameObject.transform.GetComponentsInChildren<Transform> (true);

				foreach (Transform tt in t) {
					childRotations.Add (tt.localEulerAngles);
				}
			} else {
				flyingElephant.SetActive (true);
				groundElephant.SetActive (false);
			}

			turboParticles.transform.localPosition = new Vector3 (107f, 149f, 0f);
			superParticles.transform.localPosition = new Vector3 (107f, 149f, 0f);
			magnetParticles.transform.localPosition = new Vector3 (107f, 149f, 0f);
			flightParticles = flyingElephant.transform.GetChild (1).gameObject;

			break;
		case 3:
			if (mode == 0) {
				groundTempo.SetActive (true);
				flyingTempo.SetActive (false);

				groundAuto_Anim = groundTempo.GetComponent<Animator> ();

				childRotations.Clear ();
				Transform[] t = groundAuto_Anim.gameObject.transform.GetComponentsInChildren<Transform> (true);

				foreach (Transform tt in t) {
					childRotations.Add (tt.localEulerAngles);
				}
			} else {
				flyingTempo.SetActive (true);
				groundTempo.SetActive (false);
			}

			turboParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			superParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			magnetParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			flightParticles = flyingTempo.transform.GetChild (1).gameObject;
			exhaustParticles.transform.localPosition = new Vector3 (192.5f, 19f, -1f);

			break;
		case 4:
			if (mode == 0) {
				groundBike.SetActive (true);
				flyingBike.SetActive (false);

				groundAuto_Anim = groundBike.GetComponent<Animator> ();

				childRotations.Clear ();
				Transform[] t = groundAuto_Anim.gameObject.transform.GetComponentsInChildren<Transform> (true);

				foreach (Transform tt in t) {
					childRotations.Add (tt.localEulerAngles);
				}
			} else {
				flyingBike.SetActive (true);
				groundBike.SetActive (false);
			}

			turboParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			superParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			magnetParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			flightParticles = flyingBike.transform.GetChild (1).gameObject;
			exhaustParticles.transform.localPosition = new Vector3 (103.55f, 50.5f, -1f);

			break;
		case 5:
			if (mode == 0) {
				groundCow.SetActive (true);
				flyingCow.SetActive (false);

				groundAuto_Anim = groundCow.GetComponent<Animator> ();

				childRotations.Clear ();
				Transform[] t = groundAuto_Anim.gameObject.transform.GetComponentsInChildren<Transform> (true);

				foreach (Transform tt in t) {
					childRotations.Add (tt.localEulerAngles);
				}
			} else {
				flyingCow.SetActive (true);
				groundCow.SetActive (false);
			}

			turboParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			superParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			magnetParticles.transform.localPosition = new Vector3 (36f, 87f, 0f);
			flightParticles = flyingCow.transform.GetChild (1).gameObject;

			break;
		}
	}

	public void HideDriver(){

		// All pending power-up timers and coroutines are stopped first. The active power-ups are
		// then ended directly so their visuals and speed flags are restored.
		CancelInvoke ();
		StopAllCoroutines ();

		for (int i = 0; i < powerupInfo.transform.childCount; i++) {
			powerupInfo.transform.GetChild (i).gameObject.SetActive (false);
		}

		powerupText.text = string.Empty;

		// Every active power-up is ended: flight, magnet, turbo and super.
		if (flying) {
			flightTimer ();
			// Set after flightTimer has switched back to the ground model, so FixedUpdate lowers
			// it while the coroutine below waits.
			vehicleBringingDown = true;
		}
		if (magnetized) {
			magnetismTimer ();
		}
		if (turboMode) {
			turboBoostTimer ();
		}
		if (superMode) {
			SuperPowerTimer ();
		}

		StartCoroutine (CompleteVehicleBringingDownAndHidingDriver ());
	}

	/// <summary>
	/// Waits until FixedUpdate has finished lowering the vehicle, then hides the driver child of
	/// whichever model is active; the child paths differ per model, and vehicle 1 has no branch.
	/// </summary>
	private IEnumerator CompleteVehicleBringingDownAndHidingDriver(){
		while (vehicleBringingDown) {
			yield return null;
		}

		int currentVehicle = PlayerPrefManager.GetVehicle ();

		switch (currentVehicle) {
		case 0:
			if (groundAuto.activeInHierarchy) {
				groundAuto.transform.GetChild (1).gameObject.SetActive (false);
			}

			break;
		case 2:
			if (groundElephant.activeInHierarchy) {
				groundElephant.transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
				// Elephant and cow also get the Dead animator state on the ground model.
				groundAuto_Anim.SetBool ("Dead", true);
			}

			if (flyingElephant.activeInHierarchy) {
				flyingElephant.transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
			}

			break;
		case 3:
			if (groundTempo.activeInHierarchy) {
				groundTempo.transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
			}

			break;
		case 4:
			if (groundBike.activeInHierarchy) {
				groundBike.transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
			}

			if (flyingBike.activeInHierarchy) {
				flyingBike.transform.GetChild (0).GetChild (1).gameObject.SetActive (false);
			}

			break;
		case 5:
			if (groundCow.activeInHierarchy) {
				groundCow.transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
				groundAuto_Anim.SetBool ("Dead", true);
			}
			if (flyingCow.activeInHierarchy) {
				flyingCow.transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
			}

			break;
		}

		// Read by other code to know the driver is hidden.
		driverHideCompleted = true;
	}

	/// <summary>
	/// Freezes play with timeScale 0 and isCountingDown, which makes FixedUpdate return at once;
	/// Update keeps running so it can catch the input that resumes play. The lowest tutorial step
	/// still active is chosen, and if none is, the previous state is kept.
	/// </summary>
	public void StopForTut(){
		GameManager.isCountingDown = true;
		Time.timeScale = 0f;

		if (PlayerPrefManager.GetTutorialActive (1)) {
			currentTutorialState = 1;
		} else if (PlayerPrefManager.GetTutorialActive (2)) {
			currentTutorialState = 2;
		} else if (PlayerPrefManager.GetTutorialActive (3)) {
			currentTutorialState = 3;
		}

		if (currentTutorialState == 1) {
			tutorialText.text = "TAP LEFT OR RIGHT TO MOVE";
		}

		if (currentTutorialState == 2) {
			tutorialText.text = "SWIPE TO TURN";
		}

		if (currentTutorialState == 3) {
			tutorialText.text = "PICK UP PEDESTRIANS TO EARN GOLD";
		}
	}

	/// <summary>
	/// While a tutorial is shown, only input that lands below the top 15 percent of the screen
	/// counts: on a 1920-pixel-high screen y must be under 1632.
	/// </summary>
	void Update () {
		if (GameManager.gamePaused) {
			return;
		}

		if (currentTutorialState == 1) {
			if (Input.touchCount > 0 || Input.GetMouseButtonDown (0)) {
				// The mouse position is used for touches too, so a touch is judged by where the
				// pointer last was.
				Vector3 touched = Input.mousePosition;
				if ((touched.y / Screen.height) < 0.85f) {
					tutorialText.text = string.Empty;
					PlayerPrefManager.SetTutorialActive (false, 1);
					Time.timeScale = 1f;
					GameManager.isCountingDown = false;
					currentTutorialState = 0;
				}
			}

		}

		// The swipe step only accepts a single-finger leftward swipe longer than 0.4 screen
		// widths: more than 432 pixels on a 1080-pixel screen, which also sets turn direction 1.
		if (currentTutorialState == 2) {
			if (Input.touchCount > 0) {
				if (Input.touchCount == 1) {
					if (Input.touches [0].phase == TouchPhase.Moved || Input.touches [0].phase == TouchPhase.Stationary) {
						if (!playerMotionStarted) {
							touchStart = Input.touches [0].position;
							touchEnd = Input.touches [0].position;
							oldTouchEnd = touchEnd;
							playerMotionStarted = true;
						}
					}

					if (Input.touches [0].phase == TouchPhase.Moved || Input.touches [0].phase == TouchPhase.Stationary) {
						if (playerMotionStarted) {
							touchEnd = Input.touches [0].position;
							oldTouchEnd = touchEnd;
						}
					}

					// Gesture state resets on release whether or not the swipe qualified.
					if (Input.touches [0].phase == TouchPhase.Ended && playerMotionStarted) {
						if ((Mathf.Abs (touchStart.x - touchEnd.x) > 0.4f * Screen.width) && (touchStart.x > touchEnd.x)) {
							touchCache = touchEnd;
							if ((touchCache.y / Screen.height) < 0.85f) {

								tutorialText.text = string.Empty;
								PlayerPrefManager.SetTutorialActive (false, 2);
								GameManager.directionToTurn = 1;
								Time.timeScale = 1f;
								GameManager.isCountingDown = false;
								currentTutorialState = 0;
							}
						}
						playerMotionStarted = false;
						touchStart = touchEnd = Vector2.zero;
						oldTouchEnd = touchEnd;
					}
				}

				// A second finger cancels the gesture in progress.
				if (Input.touchCount != 1 && playerMotionStarted) {
					playerMotionStarted = false;
					touchStart = touchEnd = Vector2.zero;
					oldTouchEnd = touchEnd;
				}
			}
		}

		if (currentTutorialState == 3) {
			if (Input.touchCount > 0 || Input.GetMouseButtonDown (0)) {
				Vector3 touched = Input.mousePosition;
				if ((touched.y / Screen.height) < 0.85f) {
					tutorialText.text = string.Empty;
					PlayerPrefManager.SetTutorialActive (false, 3);
					// Finishing the pickup step also clears tutorial flag 0.
					PlayerPrefManager.SetTutorialActive (false, 0);
					Time.timeScale = 1f;
					GameManager.isCountingDown = false;
					currentTutorialState = 0;
				}
			}
		}
	}

	/// <summary>
	/// Runs the live run only while GameManager.WaitForIt is false; Death sets it, so the crash
	/// branch runs once. The score count-up, speed display and flicker run every step regardless.
	/// </summary>
	void FixedUpdate () {
		if (GameManager.isCountingDown) {
			return;
		}

		// The tap tutorial is raised when autoSpeed is within 0.01 of 50.
		if (PlayerPrefManager.GetTutorialActive (1) && (Mathf.Abs (autoSpeed - 50.0f) < 0.01f)) {
			StopForTut ();
		}

		if (GM.tintriggered) {
			maxLatDist = 15f;
		} else {
			maxLatDist = 15f;
		}

		// On a bridge, lowering stops at once because the bridge code sets the height; otherwise y
		// drops at autoDeceleration per second until below 0.5.
		if (vehicleBringingDown) {
			if (GM.playerOnBridge) {
				vehicleBringingDown = false;
			} else {
				_tempPos = _transform.position;
				if (_tempPos.y >= 0.5f) {
					_tempPos.y -= autoDeceleration * Time.deltaTime;
				} else {
					vehicleBringingDown = false;
				}
				_transform.position = _tempPos;
			}
		}

		if (!GameManager.WaitForIt) {
			if (!suddenDeath) {
				// Distance Travelled
				distanceTravelled = Vector3.Distance (initPos, _transform.position) / 1000f;

				_tempPos = _transform.position;

				// Works on a copy of the position; the copy is written back only at the end of the
				// step, unless a turn or crash is in progress.
				_tempPos.x += autoSpeed * Time.deltaTime * 1.2f;

				//update for better vehicle sound pitch
				if (autoSpeed < forwardSpeed && isAccelerated) {
					autoSpeed += autoAcceleration * Time.deltaTime;
					//set sound accelerations here
					if (PlayerPrefManager.GetVehicle () != 1 && PlayerPrefManager.GetVehicle () != 2 && PlayerPrefManager.GetVehicle () != 5) {
						_autoSound.pitch = idlePitch + (autoSpeed / forwardSpeed) * (runPitch - idlePitch);
					}
					if (autoSpeed > forwardSpeed) {
						autoSpeed = forwardSpeed;
					}

				}
				// After a boost, pitch falls toward runPitch: autoSpeed 46 and forwardSpeed 40
				// give 3 - (40 / 46) * 1, about 2.13.
				if (autoSpeed > forwardSpeed && isDecelerated) {
					autoSpeed -= autoDeceleration * Time.deltaTime;
					//set sound decelerations here
					if (PlayerPrefManager.GetVehicle () != 1 && PlayerPrefManager.GetVehicle () != 2 && PlayerPrefManager.GetVehicle () != 5) {
						_autoSound.pitch = maxPitch - (forwardSpeed / autoSpeed) * (maxPitch - runPitch);
					}
					if (autoSpeed < forwardSpeed) {
						autoSpeed = forwardSpeed;
					}
				}

				// Off a bridge, flight climbs until y passes 15 and ground driving sinks until y
				// drops below 0.5, each possibly overshooting by one step.
				if (!GM.playerOnBridge) {
					if (flying && (_tempPos.y <= 15.0f)) {
						_tempPos.y += autoAcceleration * Time.deltaTime;
					}
					if (!flying && (_tempPos.y >= 0.5f)) {
						_tempPos.y -= autoDeceleration * Time.deltaTime;
					}
				}

				if (GM.playerOnBridge) {
					if (originMarker < 0) {
						originMarker = 0;
						nextMarker = 1;
						vehicleHeight = 0.5f;
					}

					// The next position is projected one step ahead at bridge height to decide
					// which segment applies.
					Vector3 _curPos = _transform.position;
					_curPos.y = vehicleHeight;
					_curPos.x += autoSpeed * Time.deltaTime * 1.2f;

					//NextMarker!
					if (((Vector3.Distance (_curPos, bridgeMarkers [originMarker])) > (Vector3.Distance (bridgeMarkers [nextMarker], bridgeMarkers [originMarker])))) {
						originMarker++;
						nextMarker++;
					}
					//Interpolate
					if (originMarker < (bridgeMarkers.Length - 1)) {
						Vector3 line = bridgeMarkers [nextMarker] - bridgeMarkers [originMarker];
						Vector3 dir = line.normalized;
						// t is the distance along the segment direction that reaches the projected
						// x. For markers (0,0,0) and (10,2,0) and an x of 5, t is about 5.1 and
						// newY about 1.0, so y becomes 0.5 + 1.0 = 1.5.
						float t = (_curPos.x - bridgeMarkers [originMarker].x) / dir.x;
						float newY = (bridgeMarkers [originMarker].y + t * dir.y);
						if (Mathf.Abs (newY) < 0.01f) {
							_tempPos.y = vehicleHeight + bridgeMarkers [originMarker].y;
						} else if (newY > 0) {
							_tempPos.y = vehicleHeight + newY;
						} else {
							_tempPos.y = vehicleHeight + (bridgeMarkers [originMarker].y + newY);
						}
						// Points the local x axis along the segment, then flips to face 180 on y
						// and mirrors z so the model tilts with the slope.
						_transform.right = bridgeMarkers [nextMarker] - bridgeMarkers [originMarker];

						Vector3 visualRotation = _transform.eulerAngles;
						visualRotation.y = 180f;
						visualRotation.z = 360 - visualRotation.z;
						_transform.eulerAngles = visualRotation;
					}
					//End of Bridge
					else {
						// Past the last segment the path resets, and the next bridge step starts
						// again from marker 0.
						nextMarker = originMarker = -1;
					}
				}

				// A held touch steers and a drifting touch becomes a swipe; a sample more than 0.4
				// screen widths from the last one is treated as a new finger instead.
				if (Input.touchCount == 1) {
					if (Input.touches [0].phase == TouchPhase.Moved || Input.touches [0].phase == TouchPhase.Stationary) {
						if (!playerMotionStarted) {
							touchFingerID = 0;
							touchStart = Input.touches [0].position;
							touchEnd = Input.touches [0].position;
							oldTouchEnd = touchEnd;
							playerMotionStarted = true;
						}
					}

					if (Input.touches [0].phase == TouchPhase.Moved || Input.touches [0].phase == TouchPhase.Stationary) {
						if (playerMotionStarted && (Vector2.Distance (touchEnd, Input.touches [0].position)) < (0.4f * Screen.width)) {
							touchEnd = Input.touches [0].position;
							oldTouchEnd = touchEnd;

							// A drift under 5 percent of the width still counts as a hold: 54
							// pixels on a 1080-pixel screen. Holding in the left zone raises z and
							// in the right zone lowers it; with frac 2 a touch exactly at the
							// midpoint matches both zones.
							if (Mathf.Abs (touchStart.x - touchEnd.x) < 0.05f * Screen.width) {
								touchCache = touchEnd;
								if ((touchCache.y / Screen.height) < 0.85f) {
									if (touchCache.x <= fracScreenWidth) {
										_tempPos.z += moveSpeed * Time.deltaTime;
										if (flightMode) {
											_tempRot = Quaternion.Euler (-rollAngle, 180f, 0f);
											_transform.rotation = _tempRot;
										} else {
											groundAuto_Anim.SetBool ("Idle", false);
											groundAuto_Anim.SetBool ("Left", true);
											groundAuto_Anim.SetBool ("Right", false);
										}
									}
									if (touchCache.x >= widthMinusFrac) {
										_tempPos.z -= moveSpeed * Time.deltaTime;
										if (flightMode) {
											_tempRot = Quaternion.Euler (rollAngle, 180f, 0f);
											_transform.rotation = _tempRot;
										} else {
											groundAuto_Anim.SetBool ("Idle", false);
											groundAuto_Anim.SetBool ("Right", true);
											groundAuto_Anim.SetBool ("Left", false);
										}
									}
								}
							} else {
								// Adds the whole current offset from touchStart every step, not
								// the change since the last step; only its sign is used on
								// release.
								swipeAmount += touchEnd.x - touchStart.x;
								didSwipeToTurn = true;
								if (flightMode) {
									_tempRot = Quaternion.Euler (0f, 180f, 0f);
									_transform.rotation = _tempRot;
								} else {
									groundAuto_Anim.SetBool ("Left", false);
									groundAuto_Anim.SetBool ("Right", false);
									groundAuto_Anim.SetBool ("Idle", true);
								}
							}
						}
					}

					if (Input.touches [0].phase == TouchPhase.Moved || Input.touches [0].phase == TouchPhase.Stationary) {
						if (playerMotionStarted && (Vector2.Distance (touchEnd, Input.touches [0].position)) >= (0.4f * Screen.width)) {
							touchFingerID = 1;
						}
					}
				}

				// Ends the gesture when there is not exactly one touch, or when a jump was
				// flagged; in that case tracking restarts from the current finger. A leftward
				// swipe gives turn direction 1 and a rightward one 2.
				if ((Input.touchCount != 1) || ((Input.touchCount == 1) && (touchFingerID == 1))) {
					if (playerMotionStarted) {
						playerMotionStarted = false;
						if (Input.touchCount == 1) {
							touchStart = touchEnd = Input.touches [0].position;
							touchFingerID = 0;
						} else {
							touchStart = touchEnd = Vector2.zero;	
						}
						oldTouchEnd = touchEnd;
						if (didSwipeToTurn) {
							GameManager.directionToTurn = (swipeAmount < 0) ? 1 : 2;
							didSwipeToTurn = false;
							swipeAmount = 0f;
						}
						if (flightMode) {
							_tempRot = Quaternion.Euler (0f, 180f, 0f);
							_transform.rotation = _tempRot;
						} else {
							groundAuto_Anim.SetBool ("Left", false);
							groundAuto_Anim.SetBool ("Right", false);
							groundAuto_Anim.SetBool ("Idle", true);
						}
					}
				}

				// Rigid body constraints
				if (Mathf.Abs (_tempPos.z) > maxLatDist) {
					_tempPos.z = Mathf.Sign (_tempPos.z) * maxLatDist;
				}

				if (!GameManager.isTurning && !suddenDeath) {
					_transform.position = _tempPos;
				}

				// Super is checked before turbo, so if both flags are set in the same step super
				// starts and turbo is blocked by superspeed; flight starts regardless of the other
				// two.
				superPowered ();
				turboBoosted ();
				magnetised ();
				flight ();
			}
			Death ();
		}

		// In Auto each shown value grows by its final value per second, so all three arrive after
		// about one second; the clamps make the exact equality test succeed. In Ambulance the time
		// left takes about three seconds, and only it ends the count.
		if (scoreCountIncrement) {
			if (GameManager.gameMode == "Auto") {
				highScore.text = string.Empty;
				tempscore += (finalScore / 1f) * Time.deltaTime;
				tempcoin += (GameManager.auto_finalScore / 1f) * Time.deltaTime;
				tempdist += (distanceTravelled / 1f) * Time.deltaTime;
				if (tempscore > finalScore) {
					tempscore = finalScore;
				}
				if (tempdist > distanceTravelled) {
					tempdist = distanceTravelled;
				}
				if (tempcoin > GameManager.auto_finalScore) {
					tempcoin = GameManager.auto_finalScore;
				}
				if ((tempscore == finalScore) && (tempdist == distanceTravelled) && (tempcoin == GameManager.auto_finalScore)) {
					scoreCountIncrement = false;
					//Add Score here.
					if (Leaderboard.canReportScore && GameObject.FindGameObjectWithTag ("GPVObj") != null) {
						GameObject.FindGameObjectWithTag ("GPVObj").GetComponent<Leaderboard> ().AddScore (System.Convert.ToInt64 (finalScore), false);
					}

					Leaderboard.canReportScore = false;
					replayButton.SetActive (true);
					upgradePanel.SetActive (true);

					if (distanceTravelled > GameManager.auto_highestDistance) {
						PlayerPrefManager.SetDistance (distanceTravelled);
					}
					if (PlayerPrefManager.GetScore () < finalScore) {
						PlayerPrefManager.SetScore ((int)finalScore);
					}
					highScore.text = PlayerPrefManager.GetScore ().ToString ();
					finalscorelabel.transform.GetChild (2).gameObject.SetActive (true);
					PlayerPrefManager.SetAudioPref (GameManager.audioPref);
				}
			}
			if (GameManager.gameMode == "Ambulance") {
				tempscore += (GameManager.ambulance_finalTimeLeft / 3f) * Time.deltaTime;
				tempdist += (0.1f);
				if (tempscore > GameManager.ambulance_finalTimeLeft) {
					tempscore = GameManager.ambulance_finalTimeLeft;
				}
				if (tempdist > distanceTravelled) {
					tempdist = distanceTravelled;
				}
				if (tempscore == GameManager.ambulance_finalTimeLeft) {
					scoreCountIncrement = false;
					replayButton.SetActive (true);
					upgradePanel.SetActive (true);
					scoreBG.SetActive (true);
					PlayerPrefManager.SetAudioPref (GameManager.audioPref);
				}
			}

			// Score is shown truncated, coins with no decimals and distance with two.
			finalscorecount.text = ((int)tempscore).ToString ();
			coinCount.text = tempcoin.ToString ("f0");
			distanceCount.text = tempdist.ToString ("f2");

		}

		speedValue.text = autoSpeed.ToString ("F0");

		// Each flickering object toggles once per physics step; all flickers share flickerSwitch,
		// so two active at once alternate between them.
		if (superFlicker) {
			superParticles.SetActive (flickerSwitch);
			flickerSwitch = !flickerSwitch;
		}
		if (turboFlicker) {
			turboParticles.SetActive (flickerSwitch);
			flickerSwitch = !flickerSwitch;
		}
		if (magnetFlicker) {
			magnetParticles.SetActive (flickerSwitch);
			flickerSwitch = !flickerSwitch;
		}
		if (flightFlicker) {
			flightParticles.SetActive (flickerSwitch);
			flickerSwitch = !flickerSwitch;	  
		}
	}

	/// <summary>
	/// Index selects the row: 0 flight, 1 turbo, 2 super, 3 magnet time, 4 magnet range. The panel
	/// bottom is raised 40 units for each row not yet shown (one visible row gives 120), counted
	/// before this row is activated. The row shows the charge count, then one less after 0.2
	/// seconds, and is hidden 2 seconds later.
	/// </summary>
	private IEnumerator UpdatePowerupInfo(int index, int noLeft){
		int activeTxt = 0;
		for (int i = 0; i < powerupInfo.transform.childCount; i++) {
			if (powerupInfo.transform.GetChild (i).gameObject.activeSelf) {
				activeTxt++;
			}
		}

		powerupInfo.GetComponent<RectTransform> ().offsetMin = new Vector2 (0, 40f * (4 - activeTxt));

		powerupInfo.transform.GetChild (index).GetChild(1).gameObject.GetComponent<Text> ().text = noLeft.ToString();
		powerupInfo.transform.GetChild (index).gameObject.SetActive (true);

		yield return new WaitForSeconds (0.2f);

		powerupInfo.transform.GetChild (index).GetChild(1).gameObject.GetComponent<Text> ().text = (noLeft - 1).ToString();

		yield return new WaitForSeconds (2.0f);

		powerupInfo.transform.GetChild (index).gameObject.SetActive (false);
	}

	/// <summary>
	/// Each power-up start runs its own copy, so an earlier copy can clear a later label early.
	/// </summary>
	private IEnumerator DisappearPowerupText(){
		yield return new WaitForSeconds (2.0f);
		powerupText.text = string.Empty;
	}

	/// <summary>
	/// CancelInvoke with no argument drops every pending end and flicker timer on this component;
	/// only the pause moment is kept.
	/// </summary>
	public void PauseAllPowerups(){
		CancelInvoke ();
		powerupPausedTime = Time.time;
	}

	/// <summary>
	/// Remaining time is duration minus time elapsed before the pause: duration 5, started at 10,
	/// paused at 13 leaves 3. That remainder becomes the new duration with a fresh start time, so
	/// later pauses keep working. Flicker is scheduled warningtime earlier, but not before 0.
	/// </summary>
	public void UnpauseAllPowerups(){
		float tempTime = 0f;

		if (flying) {
			tempTime = (powerupEndTime [0] - (powerupPausedTime - powerupStartTime[0]));
			powerupEndTime [0] = tempTime;
			powerupStartTime [0] = Time.time;
			Invoke ("flightTimer", tempTime);
			Invoke ("flightFlickerEnable", (tempTime - warningtime < 0f ? 0 : tempTime - warningtime));
		}
		if (magnetized) {
			tempTime = (powerupEndTime [3] - (powerupPausedTime - powerupStartTime[3]));
			powerupEndTime [3] = tempTime;
			powerupStartTime [3] = Time.time;
			Invoke ("magnetismTimer", tempTime);
			Invoke ("magnetFlickerEnable", (tempTime - warningtime < 0f ? 0 : tempTime - warningtime));
		}
		if (superMode) {
			tempTime = (powerupEndTime [2] - (powerupPausedTime - powerupStartTime[2]));
			powerupEndTime [2] = tempTime;
			powerupStartTime [2] = Time.time;
			Invoke ("SuperPowerTimer", tempTime);
			Invoke ("superFlickerEnable", (tempTime - warningtime < 0f ? 0 : tempTime - warningtime));
		}
		if (turboMode) {
			tempTime = (powerupEndTime [1] - (powerupPausedTime - powerupStartTime[1]));
			powerupEndTime [1] = tempTime;
			powerupStartTime [1] = Time.time;
			Invoke ("turboBoostTimer", tempTime);
			Invoke ("turboFlickerEnable", (tempTime - warningtime < 0f ? 0 : tempTime - warningtime));
		}
	}

	/// <summary>
	/// Shows the flying model, then writes the captured rotations back onto the ground model, whose
	/// animator groundAuto_Anim still holds, so it returns in its rest pose.
	/// </summary>
	private void flight(){
		if (flightMode && (!flying)) {
			ChangeVehicle (1);
			//reset sub-object rotations
			Transform[] t = groundAuto_Anim.gameObject.transform.GetComponentsInChildren<Transform> (true);
			for (int i = 0; i < t.Length; i++) {
				t[i].localEulerAngles = childRotations [i];
			}

			autoSpeed = boostfactor * forwardSpeed;
			isDecelerated = false;
			flightParticles.SetActive (true);
			flightspeed = true;
			flightSound.Stop ();
			flightSound.Play ();
			flying = true;
			float factor = 1f;
			powerupText.text = "FLIGHT";
			StartCoroutine (DisappearPowerupText ());
			// With the upgrade key present, a positive charge count uses up one charge and updates
			// the store counter; with no charges left the stored factor resets to 1. The factor
			// stretches the duration: 5 seconds times 1.5 ends flight after 7.5 seconds, with
			// flicker from 6.5.
			if (PlayerPrefs.HasKey ("flight_timeFactor")) {
				if (PlayerPrefs.GetInt ("flight_timeActiv") > 0) {
					StartCoroutine (UpdatePowerupInfo (0,PlayerPrefs.GetInt ("flight_timeActiv")));
					PlayerPrefs.SetInt ("flight_timeActiv", (PlayerPrefs.GetInt ("flight_timeActiv") - 1));
					GameObject.FindGameObjectWithTag ("StoreObject").GetComponent<AutoGameStoreWindow> ().updateCounter ("flight_time", PlayerPrefs.GetInt ("flight_timeActiv"));
				} else {
					PlayerPrefs.SetFloat ("flight_timeFactor", 1);
				}
				if (PlayerPrefs.GetInt ("flight_timeActiv") == 0) {
					GameObject.FindGameObjectWithTag ("StoreObject").GetComponent<AutoGameStoreWindow> ().turnOnItem ("flight_time");
				}
				factor = PlayerPrefs.GetFloat ("flight_timeFactor");
			}

			powerupStartTime [0] = Time.time;
			powerupEndTime [0] = flyingtime * factor;
			// Invoke finds these methods by name, so renaming flightTimer or flightFlickerEnable
			// silently stops flight from ending.
			Invoke ("flightTimer", flyingtime * factor);
			Invoke ("flightFlickerEnable", (flyingtime * factor - warningtime));
		}
	}

	/// <summary>
	/// Drops the pending end and flicker timers, ends flight now and lowers the vehicle.
	/// </summary>
	public void cancelFlight(){
		if (flying) {
			CancelInvoke ("flightTimer");
			CancelInvoke ("flightFlickerEnable");
			flightTimer ();
			vehicleBringingDown = true;
		}
	}

	private void magnetised(){
		if (magnetMode && (!magnetized)) {
			magnetParticles.SetActive (true);
			magnetismSound.Stop ();
			magnetismSound.Play ();
			magnetized = true;
			float factor = 1f;
			powerupText.text = "MAGNET";
			StartCoroutine (DisappearPowerupText ());
			// Range resets to 1 on each activation, then the separate range upgrade may raise it;
			// it uses info row 4 and its own charge count.
			GameManager.magnetRangeFactor = 1f;
			if (PlayerPrefs.HasKey ("magnet_timeFactor")) {
				if (PlayerPrefs.GetInt ("magnet_timeActiv") > 0) {
					StartCoroutine (UpdatePowerupInfo (3,PlayerPrefs.GetInt ("magnet_timeActiv")));
					PlayerPrefs.SetInt ("magnet_timeActiv", (PlayerPrefs.GetInt ("magnet_timeActiv") - 1));
					GameObject.FindGameObjectWithTag ("StoreObject").GetComponent<AutoGameStoreWindow> ().updateCounter ("magnet_time", PlayerPrefs.GetInt ("magnet_timeActiv"));
				} else {
					PlayerPrefs.SetFloat ("magnet_timeFactor", 1f);
				}
				if (PlayerPrefs.GetInt ("magnet_timeActiv") == 0) {
					GameObject.FindGameObjectWithTag ("StoreObject").GetComponent<AutoGameStoreWindow> ().turnOnItem ("magnet_time");
				}
				factor = PlayerPrefs.GetFloat ("magnet_timeFactor");
			}

			if (PlayerPrefs.HasKey ("magnet_rangeFactor")) {
				if (PlayerPrefs.GetInt ("magnet_rangeActiv") > 0) {
					StartCoroutine (UpdatePowerupInfo (4,PlayerPrefs.GetInt ("magnet_rangeActiv")));
					PlayerPrefs.SetInt ("magnet_rangeActiv", (PlayerPrefs.GetInt ("magnet_rangeActiv") - 1));
					GameObject.FindGameObjectWithTag ("StoreObject").GetComponent<AutoGameStoreWindow> ().updateCounter ("magnet_range", PlayerPrefs.GetInt ("magnet_rangeActiv"));
				} else {
					PlayerPrefs.SetFloat ("magnet_rangeFactor", 1f);
				}
				if (PlayerPrefs.GetInt ("magnet_rangeActiv") == 0) {
					GameObject.FindGameObjectWithTag ("StoreObject").GetComponent<AutoGameStoreWindow> ().turnOnItem ("magnet_range");
				}
				GameManager.magnetRangeFactor = PlayerPrefs.GetFloat ("magnet_rangeFactor");
			}

			powerupStartTime [3] = Time.time;
			powerupEndTime [3] = magnettime * factor;
			Invoke ("magnetismTimer", magnettime * factor);
			Invoke ("magnetFlickerEnable", (magnettime * factor) - warningtime);
		}
	}

	/// <summary>
	/// Won't start while turbo or flight is active. Death ignores a crash while superMode is set,
	/// which is why its label reads as a shield.
	/// </summary>
	private void superPowered()
	{
		if (superMode && !superspeed && !turbospeed && !flightspeed) { 
			_rb.constraints = RigidbodyConstraints.FreezeAll;
			superParticles.SetActive (true);
			autoSpeed = boostfactor * forwardSpeed;
			isDecelerated = false;
			turboSound.Stop ();
			turboSound.Play ();
			if (PlayerPrefManager.GetVehicle () != 1 && PlayerPrefManager.GetVehicle () != 2 && PlayerPrefManager.GetVehicle () != 5) {
				_autoSound.pitch = maxPitch;
			}
			superspeed = true;
			powerupText.text = "TURBO SHIELD";
			StartCoroutine (DisappearPowerupText ());
			float factor = 1f;
			if (PlayerPrefs.HasKey ("super_timeFactor")) {
				if (PlayerPrefs.GetInt ("super_timeActiv") > 0) {
					StartCoroutine (UpdatePowerupInfo (2,PlayerPrefs.GetInt ("super_timeActiv")));
					PlayerPrefs.SetInt ("super_timeActiv", (PlayerPrefs.GetInt ("super_timeActiv") - 1));
					GameObject.FindGameObjectWithTag ("StoreObject").GetComponent<AutoGameStoreWindow> ().updateCounter ("super_time", PlayerPrefs.GetInt ("super_timeActiv"));
				} else {
					PlayerPrefs.SetFloat ("super_timeFactor", 1);
				}
				if (PlayerPrefs.GetInt ("super_timeActiv") == 0) {
					GameObject.FindGameObjectWithTag ("StoreObject").GetComponent<AutoGameStoreWindow> ().turnOnItem ("super_time");
				}
				factor = PlayerPrefs.GetFloat ("super_timeFactor");
			}

			powerupStartTime [2] = Time.time;
			powerupEndTime [2] = supertime * factor;
			Invoke ("SuperPowerTimer", supertime * factor);
			Invoke ("superFlickerEnable", (supertime * factor - warningtime));
		}
	}

	/// <summary>
	/// Won't start while super or flight is active; otherwise it follows the same charge and timing
	/// steps as superPowered.
	/// </summary>
	private void turboBoosted(){
		if (turboMode && !turbospeed && !superspeed && !flightspeed) {
			turboParticles.SetActive (true);
			autoSpeed = boostfactor * forwardSpeed;
			isDecelerated = false;
			turboSound.Stop ();
			turboSound.Play ();
			if (PlayerPrefManager.GetVehicle () != 1 && PlayerPrefManager.GetVehicle () != 2 && PlayerPrefManager.GetVehicle () != 5) {
				_autoSound.pitch = maxPitch;
			}
			turbospeed = true;
			powerupText.text = "TURBO";
			StartCoroutine (DisappearPowerupText ());
			float factor = 1f;
			if (PlayerPrefs.HasKey ("turbo_timeFactor")) {
				if (PlayerPrefs.GetInt ("turbo_timeActiv") > 0) {
					StartCoroutine (UpdatePowerupInfo (1,PlayerPrefs.GetInt ("turbo_timeActiv")));
					PlayerPrefs.SetInt ("turbo_timeActiv", (PlayerPrefs.GetInt ("turbo_timeActiv") - 1));
					GameObject.FindGameObjectWithTag ("StoreObject").GetComponent<AutoGameStoreWindow> ().updateCounter ("turbo_time", PlayerPrefs.GetInt ("turbo_timeActiv"));
				} else {
					PlayerPrefs.SetFloat ("turbo_timeFactor", 1);
				}
				if (PlayerPrefs.GetInt ("turbo_timeActiv") == 0) {
					GameObject.FindGameObjectWithTag ("StoreObject").GetComponent<AutoGameStoreWindow> ().turnOnItem ("turbo_time");
				}
				factor = PlayerPrefs.GetFloat ("turbo_timeFactor");
			}

			powerupStartTime [1] = Time.time;
			powerupEndTime [1] = turbotime * factor;
			Invoke ("turboBoostTimer", turbotime * factor);
			Invoke ("turboFlickerEnable", (turbotime * factor - warningtime));
		}
	}

	/// <summary>
	/// Invoke target. Clearing the latch and setting isDecelerated lets FixedUpdate ease autoSpeed
	/// back down to forwardSpeed.
	/// </summary>
	private void turboBoostTimer(){
		turboMode = false;
		isDecelerated = true;
		turbospeed = false;
		turboFlicker = false;
		turboParticles.SetActive (false);	
	}

	private void SuperPowerTimer(){
		superMode = false;
		_rb.constraints = RigidbodyConstraints.FreezeAll;
		isDecelerated = true;
		superspeed = false;
		superFlicker = false;
		superParticles.SetActive (false);
	}

	/// <summary>
	/// Invoke target; magnet does not change speed, so only its flags and particles are reset.
	/// </summary>
	private void magnetismTimer(){
		magnetMode = false;
		magnetized = false;
		magnetFlicker = false;
		magnetParticles.SetActive (false);
	}

	/// <summary>
	/// Returns to the ground model facing 180 degrees on y and sets elephant and cow animators to
	/// Idle. It does not lower the vehicle itself: with flying false, FixedUpdate descends off a
	/// bridge, and callers may also set vehicleBringingDown.
	/// </summary>
	private void flightTimer(){
		isDecelerated = true;
		flightspeed = false;
		transform.rotation = Quaternion.AngleAxis (180f, new Vector3(0f,1f,0f));
		ChangeVehicle (0);
		int currentVehicle = PlayerPrefManager.GetVehicle ();
		if (currentVehicle == 2) {
			groundElephant.GetComponent<Animator> ().SetBool ("Left", false);
			groundElephant.GetComponent<Animator> ().SetBool ("Right", false);
			groundElephant.GetComponent<Animator> ().SetBool ("Idle", true);
		} else if (currentVehicle == 5) {
			groundCow.GetComponent<Animator> ().SetBool ("Left", false);
			groundCow.GetComponent<Animator> ().SetBool ("Right", false);
			groundCow.GetComponent<Animator> ().SetBool ("Idle", true);
		}
		flightMode = false;
		flying = false;
		flightFlicker = false;
		flightParticles.SetActive (false);
	}

	/// <summary>
	/// Invoke targets called warningtime before each power-up ends; they must keep these names.
	/// </summary>
	private void turboFlickerEnable(){
		turboFlicker = true;
	}

	private void superFlickerEnable(){
		superFlicker = true;
	}

	private void magnetFlickerEnable(){
		magnetFlicker = true;
	}

	private void flightFlickerEnable(){
		flightFlicker = true;
	}

	/// <summary>
	/// Plays the brake sound at most once, until ResetValuesonLoadScene clears the latch.
	/// </summary>
	void brakeSoundPlayer(){
		if (!brakeSoundPlayed) {
			brakeSound.Stop ();
			brakeSound.Play();
			brakeSoundPlayed = true;
		} 
	}

	/// <summary>
	/// Called every live step. A crash during superMode is dropped; otherwise it stops the run,
	/// plays the crash, hides the run UI, starts the score count-up music and opens the resume
	/// panel.
	/// </summary>
	void Death()
	{	
		if (suddenDeath && !superMode) {
			distanceTravelled += GameManager.old_distance;
			autoSpeed = 0;
			playerDead = true;
			BackgroundMusicSource.Stop ();
			_autoSound.Stop ();
			_autoSound.clip = autoCrashClip;
			_autoSound.loop = false;
			_autoSound.Play ();
			explosion.SetActive (true);
			// Stops FixedUpdate from moving the player or calling Death again.
			GameManager.WaitForIt = true;
			endscreenshade.SetActive (true);
			brakeparticles.SetActive (false);
			turboParticles.SetActive (false);
			flightParticles.SetActive (false);

			for (int i = 0; i < GM.uiDisableList.Length; i++) {
				GM.uiDisableList [i].SetActive (false);
			}

			PlayerPrefManager.SetSceneStatus (1);
			PlayerPrefManager.SetBackStatus (6);
			BackgroundMusicSource.clip = scorecounter;
			BackgroundMusicSource.volume = 0.5f;
			BackgroundMusicSource.loop = false;

			BackgroundMusicSource.Play ();

		// Example: 57 coins and 1.234 distance give floor(57 + 100 * 1.234) = 180.
		finalScore = Mathf.Floor (GameManager.auto_finalScore + 100 * distanceTravelled);

		lifeShow.text = "LIVES  : " + PlayerPrefManager.GetLife().ToString ();
		// Each revive good costs 2 raised to the stored life-cost value: 3 gives 8.
		foreach (VirtualGood vg in StoreInfo.Goods) {
			if (StoreInfo.GetCategoryForVirtualGood (vg.ItemId).Name == "Revive")
			{
				((PurchaseWithVirtualItem)vg.PurchaseType).Amount = (int)Mathf.Pow (2, PlayerPrefManager.GetLifeCost());
				lifeCost.text = "RESUME  : " + ((PurchaseWithVirtualItem)vg.PurchaseType).Amount.ToString () + "<color=#00000000>:gem:</color>" ;
			}
		}
		currencyPanel.SetActive (true);
		resumePanel.SetActive (true);
		GameManager.isCounting = true;
		} else {
			suddenDeath = false;
		}

	}


	/// <summary>
	/// Picks two different random goods in the General category and fills matching children of
	/// upgradePanel. There are two picks, so the panel should have at most two children. Each call
	/// adds another click listener to each button.
	/// </summary>
	void populateUpgrades(){
		int[] randoms = new int[2] {0,0};
		do {
			// These loops never end if no "General" good exists.
			randoms [0] = Random.Range (0, StoreInfo.Goods.Count);
		} while (StoreInfo.GetCategoryForVirtualGood (StoreInfo.Goods [randoms [0]].ItemId).Name != "General");
		do {
			randoms [1] = Random.Range (0, StoreInfo.Goods.Count);	
		} while (StoreInfo.GetCategoryForVirtualGood (StoreInfo.Goods [randoms [1]].ItemId).Name != "General");

		// Draws again until the second pick differs from the first and is also General.
		while (randoms[0] == randoms[1] || StoreInfo.GetCategoryForVirtualGood(StoreInfo.Goods[randoms[1]].ItemId).Name != "General") {
			randoms [1] = Random.Range (0, StoreInfo.Goods.Count);
		}
		for (int i = 0; i < upgradePanel.transform.childCount; i++) {
			VirtualGood vg = StoreInfo.Goods [randoms [i]];
			upgradePanel.transform.GetChild (i).FindChild ("Button").GetComponent<Button> ().onClick.AddListener (delegate { GM.OnStoreButton (0); });
			// The icon is loaded from Resources under the good's ItemId, so a sprite with that
			// exact name must exist.
			upgradePanel.transform.GetChild (i).Find ("PowUp").GetComponent<Image> ().sprite = Resources.Load<Sprite>(vg.ItemId);
			upgradePanel.transform.GetChild (i).Find ("Title").GetComponent<Text> ().text = vg.Name.ToUpper();
			upgradePanel.transform.GetChild (i).Find ("Desc").GetComponent<Text> ().text = vg.Description;
		}
	
	}

	/// <summary>
	/// Each call adds a new AudioSource component to this object, so it belongs in one-time setup
	/// such as Start.
	/// </summary>
	private AudioSource AddAudio (AudioClip clip, bool loop, bool playAwake, float vol)
	{
		var newAudio = gameObject.AddComponent<AudioSource> ();
		newAudio.clip = clip;
		newAudio.loop = loop;
		newAudio.playOnAwake = playAwake;
		newAudio.volume = vol;
		return newAudio;
	}

	/// <summary>
	/// Called at the start of Start. maxLatDist is set to 30 here, but FixedUpdate sets it to 15
	/// every step. Every power-up lasts 5 seconds with a 1-second warning, and flickerSwitch starts
	/// true so the first flicker step shows the particles.
	/// </summary>
	void ResetValuesonLoadScene ()
	{
		vehicleBringingDown = false;
		driverHideCompleted = false;
		playerDead = false;
		playerNormal = true;
		playerBoosted = false;
		turboMode = false;
		suddenDeath = false;
		superMode = false;
		distanceTravelled = 0f;
		boostfactor = 1.15f;
		autoSpeed = 0f;
		autoAcceleration = 20f;
		autoDeceleration = 30f;
		maxLatDist = 30f;
		isAccelerated = true;
		isDecelerated = false;
		turbospeed = false;
		superspeed = false;
		superFlicker = false;
		turboFlicker = false;
		flickerSwitch = true;
		turbotime = 5f;
		supertime = 5f;
		warningtime = 1f;
		magnetMode = false;
		magnetMode = false;
		magnetized = false;
		magnettime = 5f;
		brakeSoundPlayed = false;

		flightMode = false;
		flying = false;
		flightFlicker = false;
		flyingtime = 5f;
	}
}
