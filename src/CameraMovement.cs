/*
 * Keeps the camera at a fixed x and y offset from the Player-tagged object while leaving the
 * camera's z unchanged. The offset pair is chosen from the stored vehicle index. reposCam picks
 * the base pair and caches it. FixedUpdate scales it by 1.5 while PlayerMovement reports flight
 * mode, stops following once the player is dead, and pins VehicleDisplay to 57% of the screen
 * height on each step.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
	private Vector3 _playerPos;
	private Vector3 _cameraPos;
	private float xOffset;
	private float yOffset;
	private float cachedXoffset;
	private float cachedYoffset;
	private float auto_xOffset = 15f;
	private float auto_yOffset = -20f;
	private float ambulance_xOffset = 15f;
	private float ambulance_yOffset = -20f;
	private float elephant_xOffset = 15f;
	private float elephant_yOffset = -25f;
	private float tempo_xOffset = 15f;
	private float tempo_yOffset = -20f;
	private float bike_xOffset = 15f;
	private float bike_yOffset = -20f;
	private float cow_xOffset = 15f;
	private float cow_yOffset = -20f;
	
	private GameObject _player;
	private Transform _cameraTransform;
	private PlayerMovement PM;

	public GameObject VehicleDisplay;
	private void Awake()
	{
		_cameraTransform = GetComponent<Transform>();
		_player = GameObject.FindWithTag("Player");
		PM = _player.GetComponent<PlayerMovement>();
		_playerPos = _player.transform.position;
		_cameraPos = _cameraTransform.position;
		reposCam ();
	}

	/// <summary>
	/// Reads the vehicle index and copies the matching offset pair; indexes outside 0 to 5 leave
	/// the previous offsets as they are. The cached copies are the base that FixedUpdate scales, so
	/// the flight multiplier never compounds.
	/// </summary>
	public void reposCam()
	{
		if (PlayerPrefManager.GetVehicle() == 0) {
			xOffset = auto_xOffset;
			yOffset = auto_yOffset;
		}

		if (PlayerPrefManager.GetVehicle() == 1) {
			xOffset = ambulance_xOffset;
			yOffset = ambulance_yOffset;
		}

		if (PlayerPrefManager.GetVehicle() == 2) {
			xOffset = elephant_xOffset;
			yOffset = elephant_yOffset;
		}

		if (PlayerPrefManager.GetVehicle() == 3) {
			xOffset = tempo_xOffset;
			yOffset = tempo_yOffset;
		}

		if (PlayerPrefManager.GetVehicle() == 4) {
			xOffset = bike_xOffset;
			yOffset = bike_yOffset;
		}

		if (PlayerPrefManager.GetVehicle() == 5) {
			xOffset = cow_xOffset;
			yOffset = cow_yOffset;
		}

		cachedXoffset = xOffset;
		cachedYoffset = yOffset;
	}

	private void FixedUpdate()
	{
		_playerPos = _player.transform.position;
		_cameraPos = _cameraTransform.position;
		
		if (PM.flightMode)
		{
			xOffset = 1.5f*cachedXoffset;
			yOffset = 1.5f*cachedYoffset;
		}
		else
		{
			xOffset = cachedXoffset;
			yOffset = cachedYoffset;
		}

		if (!PM.playerDead) {
			// With the auto offsets 15 and -20, a player at x 100, y 2 puts the camera at 85, 22;
			// in flight it is 77.5, 32.
			_cameraPos.x = _playerPos.x - xOffset;
			_cameraPos.y = _playerPos.y - yOffset;
		}

		_cameraTransform.position = _cameraPos;
		// The round trip through screen space changes only the screen height; the screen x and
		// depth are kept.
		Vector3 VDpos = this.gameObject.GetComponent<Camera>().WorldToScreenPoint(VehicleDisplay.transform.position);
		VDpos.y=0.57f*Screen.height;
		VehicleDisplay.transform.position=this.gameObject.GetComponent<Camera>().ScreenToWorldPoint(VDpos);
	}
}
