/*
 * Holds the camera's starting rotation fixed and, after the player's sudden death, slides the
 * camera along x.
 */
using UnityEngine;

public class FPCameraMovement : MonoBehaviour 
{
	private GameObject _player;
	private Transform _cameraTransform;
	private Vector3 _cameraPos;
	private float gameOverSpeed = 0.2f;
	private PlayerMovement PM;
	private Quaternion rot;
	// Use this for initialization
	void Start () 
	{
		_cameraTransform = GetComponent<Transform>();
		_player = GameObject.FindWithTag("Player");
		PM = _player.GetComponent<PlayerMovement>();
		rot = _cameraTransform.rotation;

	}

	void FixedUpdate () 
	{
		_cameraPos = this.gameObject.transform.position;

		if (PM.suddenDeath) 
		{
			_cameraPos.x = this.gameObject.transform.position.x;
			// Moves 0.2 units per fixed step, so the speed follows the physics step rate.
			_cameraPos.x += gameOverSpeed;
		}

		_cameraTransform.position = _cameraPos;
		_cameraTransform.rotation = rot;

	}
}
