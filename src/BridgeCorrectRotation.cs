/*
 * Caches the player's Rigidbody on start, while OnColliderEnter only prints a message.
 */
using UnityEngine;
using UnityEngine.UI;

public class BridgeCorrectRotation : MonoBehaviour
{
    Rigidbody _playerRigidbody;

    private void Start()
    {
        _playerRigidbody = GameObject.FindWithTag("Player").GetComponent<Rigidbody>();
    }

    void OnColliderEnter()
    {
        print("Start");
    }

}
