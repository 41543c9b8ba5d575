/*
 * When RoadSpawner sets GM.shuffle, moves every direct child to a new random z, keeping x and y,
 * then clears the flag so this happens once per request.
 */
using UnityEngine;

public class ShuffleObstacles : MonoBehaviour {
    GameManager GM;
    void Start() {
        GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }
    void Update() {
        if (GM.shuffle){
            foreach(Transform child in transform){
                Vector3 pos = child.transform.position;
                Vector3 newPos = new Vector3(pos.x,pos.y,Random.Range(30f,-15f));
                child.transform.position = newPos;
            }
            GM.shuffle = false;
        }               
    }
}
