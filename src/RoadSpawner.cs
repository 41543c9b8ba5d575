/*
 * Runs on each road chunk's trigger to keep the road endless. When the player leaves, it counts
 * finished chunks, raises speed at counts set in speedShiftCtrl, and takes the next road from the
 * pool. It records this chunk's type in sectionRegistry for turning and places the next chunk
 * right after this one. In tin factory mode, leaving instead computes the factory position once.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadSpawner : MonoBehaviour {
    GameObject RoadPool;
    ObjectPooler objectPooler;
    List<GameObject> road;
    float roadlength = 400f;
    int distfactor;
    Vector3 spawnLoc;
    GameManager GM;
    Vector3 _prevPos, _currentPos;
    PlayerMovement PM;

    void Start() {
        gameObject.SetActive(true);
        RoadPool = GameObject.FindWithTag("RoadPool");
        objectPooler = RoadPool.GetComponent<ObjectPooler>();
        distfactor = GameManager.totalroads - 1;
        GM = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        PM = GameObject.FindWithTag("Player").GetComponent<PlayerMovement>();
    }
    /// <summary>
    /// Allows a turn, tells whether the player is on a bridge (whose first six children mark its
    /// path), and dims the main light to 0.1 inside tunnels and restores it to 1 on any other section.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Player") {
            GameManager.canTurn = true;
            GM.playerOnBridge = gameObject.tag == "Road_Bridge";
            // Runs only on a bridge and copies one child per marker, so a bridge chunk needs at
            // least bridgeMarkers.Length children.
            for (int i = 0; GM.playerOnBridge && i < PM.bridgeMarkers.Length; i++) {
                PM.bridgeMarkers[i] = transform.GetChild(i).position;
            }
            if (gameObject.tag == "Road_Tunnel") {
                GameObject.FindGameObjectWithTag("MLight").GetComponent<Light>().intensity = 0.1f;
            } else {
                GameObject.FindGameObjectWithTag("MLight").GetComponent<Light>().intensity = 1f;
            }
        }
    }
    private void OnTriggerExit(Collider other) {
        if (other.gameObject.tag == "Player" && !GameManager.tinfactory) {
            // The count jumps from 0 to 2 on the first exit. Example: entries 5 then 8 with
            // lastSpeedIncChunkNumber at 0 give increases at counts 5 and 13.
            if(GameManager.roadChunkFinishedCount == 0)
                GameManager.roadChunkFinishedCount = 1;
            GameManager.roadChunkFinishedCount++;
                      
            if(GameManager.currentSpeedInc < GameManager.speedShiftCtrl.Count){
                if((GameManager.roadChunkFinishedCount - GameManager.lastSpeedIncChunkNumber) == GameManager.speedShiftCtrl[GameManager.currentSpeedInc]){
                    PM.forwardSpeed += 20f;
                    GameManager.lastSpeedIncChunkNumber = GameManager.roadChunkFinishedCount;
                    GameManager.currentSpeedInc++;
                }             
            }
            

            road = objectPooler.GetPooledObject(0, 0, 0, 0);
            road[0].transform.rotation = Quaternion.identity;
            // RotateWorld reads this code: 2 allows left turns, 3 right, 4 both.
            if (gameObject.tag == "Road_Left") {
                GameManager.sectionRegistry = 2;
            } else if (gameObject.tag == "Road_Right") {
                GameManager.sectionRegistry = 3;
            } else if (gameObject.tag == "Road_Tee") {
                GameManager.sectionRegistry = 4;
            } else if (gameObject.tag == "Road_Mix") {
                GameManager.sectionRegistry = 1;
            } else if (gameObject.tag == "Road_Com") {
                GameManager.sectionRegistry = 5;
            } else if (gameObject.tag == "Road_Int") {
                GameManager.sectionRegistry = 6;
            } else if (gameObject.tag == "Road_Int2") {
                GameManager.sectionRegistry = 7;
            } else if (gameObject.tag == "Road_Int3") {
                GameManager.sectionRegistry = 8;
            } else if (gameObject.tag == "Road_St") {
                GameManager.sectionRegistry = 9;
            } else if (gameObject.tag == "Road_Bridge") {
                GameManager.sectionRegistry = 10;
            }
            else if (gameObject.tag == "Road_Tunnel") {
                GameManager.sectionRegistry = 11;
            } else {
                GameManager.sectionRegistry = 0;
            }
            bool runOnce = false;
            // Read before currentRoadChunk is overwritten below, so it tests the previous chunk;
            // the stop is applied only after the next chunk is placed.
            if(PlayerPrefManager.GetTutorialActive(3)){ //To stop at the first left
                if(GameManager.currentRoadChunk.tag == "Road_Left"){
                    runOnce = true;
                }
            }
            GameManager.currentRoadChunk = gameObject.transform;
            GameManager.nextRoadChunk = road[0].transform;
            if (GameManager.nextRoadChunk.tag == "Road_Tunnel" && PM.flightMode) {
                PM.cancelFlight();
            }
            // The next chunk goes one length of this chunk ahead: 800 after a tunnel, 1600 after a
            // bridge, 400 otherwise. The value stays in the field for the tin factory branch.
            if (gameObject.tag == "Road_Tunnel") {
                roadlength = 800f;
            } else if (gameObject.tag == "Road_Bridge") {
                roadlength = 1600f;
            }
            else {
                roadlength = 400f;
            }
            spawnLoc = new Vector3(gameObject.transform.position.x + roadlength, 0f, 0f);
            road[0].transform.position = spawnLoc;
            // Makes ShuffleObstacles re-randomize obstacle z positions.
            GM.shuffle = true;
            if(runOnce)
                PM.StopForTut();
        }


        if (other.gameObject.tag == "Player" && GameManager.tinfactory && !GM.tinlocationRecieved) {
            // Uses the last roadlength set by an exit, 400 unless changed. Example: totalroads 5
            // gives distfactor 4 and a factory 1600 ahead. tinlocationRecieved limits this to
            // once.
            spawnLoc = new Vector3(gameObject.transform.position.x + distfactor * roadlength, 0f, 0f);
            GM.tinFactoryPos = spawnLoc;
            GM.tinlocationRecieved = true;
        }
    }
}
