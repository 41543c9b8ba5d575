/*
 * Calls PlayerPrefManager.GenerateCoinLife once when the start screen starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartScreenManager : MonoBehaviour {
    void Awake(){
    }
    // Use this for initialization
    void Start () {     
        PlayerPrefManager.GenerateCoinLife();
    }
}
