/*
 * Smoothly follows the Player-tagged object along z only, keeping the camera's own x and y.
 */
using UnityEngine;

public class CameraMovement_Lat : MonoBehaviour
{
	public float dampTime = 0.5f;
	private Vector3 velocity = Vector3.zero;

	[HideInInspector]
	public Transform target;

	private void Start()
	{
		target = GameObject.FindWithTag("Player").GetComponent<Transform>();
	}

	private void FixedUpdate()
	{
		if (target)
		{
			// point reduces to (0, 0, target z minus camera z), so delta has the target's z and
			// the camera's x and y.
			Vector3 point = target.position - new Vector3(target.position.x,target.position.y,transform.position.z);
			Vector3 delta = transform.position + point;
			transform.position = Vector3.SmoothDamp(transform.position, delta, ref velocity, dampTime);
		}
	}
}
