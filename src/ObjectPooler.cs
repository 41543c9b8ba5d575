using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool on a child of the GameManager object. The road pool (tag RoadPool) lays the chunks of the
/// endless road segment by segment; the powerup pool (tag PowerupPool) hands out powerups by kind.
/// A free copy lies more than one road length behind the player.
/// </summary>
public class ObjectPooler : MonoBehaviour {
    // One prefab per kind, in the order of the GameManager count list for this pool's tag.
    public GameObject[] pooledObjects;
    [HideInInspector]
    public float segmentTime;
    List<GameObject>[] pool;
    float roadlength = 400f;
    // The saved next chunk kind of a resumed run, until it is laid.
    int resumeKind = -1;
    GameManager GM;
    Transform player;

    public void setInitialConditions() {
        GM = transform.parent.GetComponent<GameManager>();
        player = GameObject.FindWithTag("Player").transform;
        List<int> counts = (gameObject.tag == "RoadPool") ? GameManager.roadchunkCounts : GameManager.powerupCounts;
        pool = new List<GameObject>[counts.Count];
        // Copies are parked behind the start, one bridge length apart.
        Vector3 parkPos = new Vector3(-3200f, 0f, 0f);
        for (int k = 0; k < counts.Count; k++) {
            pool[k] = new List<GameObject>();
            for (int i = 0; i < counts[k]; i++) {
                GameObject obj = Instantiate(pooledObjects[k], parkPos, Quaternion.identity);
                pool[k].Add(obj);
                parkPos.x -= 1600f;
                if (obj.tag == "Road_Bridge") {
                    GameManager.bridgeColliders.AddRange(obj.GetComponentsInChildren<BoxCollider>());
                } else if (obj.tag == "Road_Tunnel") {
                    GameManager.TunnelLoc.Add(obj.transform);
                }
            }
        }
        segmentTime = Time.time;
        if (gameObject.tag != "RoadPool") {
            return;
        }

        int currentKind = 0;
        // Status 1 resumes a revived run on the chunks and the segment it was saved with.
        if (PlayerPrefManager.GetLifeRestartStatus() == 1) {
            currentKind = GameManager.contData.currentRoadChunkIndex;
            resumeKind = GameManager.contData.nextRoadChunkIndex;
            GameManager.roadSegment = GameManager.contData.roadSegment;
            GameManager.roadSubIndex = GameManager.contData.roadSubIndex;
        } else {
            // Segment 0 is the tutorial's road.
            GameManager.roadSegment = PlayerPrefManager.GetTutorialActive(0) ? 0 : 1;
            GameManager.roadSubIndex = 0;
        }
        // Only the first chunk is laid; the player starts before its gate, which lays the next one
        // as every gate does.
        GameManager.currentRoadChunk = GameManager.nextRoadChunk = TakeChunk(currentKind).transform;
        GameManager.currentRoadChunk.position = Vector3.zero;
    }

    /// <summary>
    /// Road pool: element 0 is the next chunk. Other pools: as many free copies of each of the four
    /// kinds (LPG, Magnet, Flight, Super) as its argument asks.
    /// </summary>
    public List<GameObject> GetPooledObject(int lpg, int magnet, int flight, int super) {
        List<GameObject> objects = new List<GameObject>();
        if (gameObject.tag == "RoadPool") {
            // A resumed run lays its saved next chunk first.
            objects.Add(TakeChunk(resumeKind >= 0 ? resumeKind : NextRoadKind()));
            resumeKind = -1;
            return objects;
        }
        int[] asked = { lpg, magnet, flight, super };
        for (int k = 0; k < asked.Length; k++) {
            int given = 0;
            foreach (GameObject obj in pool[k]) {
                if (given < asked[k] && obj.transform.position.x < player.position.x - roadlength) {
                    objects.Add(obj);
                    given++;
                }
            }
        }
        return objects;
    }

    // The copy furthest behind is free whenever one is; the chunk the player is entering never is.
    GameObject TakeChunk(int kind) {
        GameObject chunk = null;
        foreach (GameObject obj in pool[kind]) {
            if (obj.transform != GameManager.nextRoadChunk && (chunk == null || obj.transform.position.x < chunk.transform.position.x)) {
                chunk = obj;
            }
        }
        return chunk;
    }

    // The road moves on to the next segment once its duration has passed since segmentTime,
    // wrapping past the last one back to 1 as PowerupSpawner does.
    int NextRoadKind() {
        PlaySegment[] segments = GM.inSegments.roadSegments;
        if (Time.time - segmentTime > segments[GameManager.roadSegment].segmentDuration) {
            GameManager.roadSegment++;
            if (GameManager.roadSegment == segments.Length) {
                GameManager.roadSegment = 1;
            }
            GameManager.roadSubIndex = 0;
            segmentTime = Time.time;
        }
        int[] kinds = segments[GameManager.roadSegment].activeLane;
        int kind = kinds[GameManager.roadSubIndex];
        GameManager.roadSubIndex = (GameManager.roadSubIndex + 1) % kinds.Length;
        return kind;
    }
}
