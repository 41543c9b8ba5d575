/*
 * Places pooled powerups ahead of the player once per second, in timed segments read from the
 * GameManager's powerupSegments table. Start or StartSpawn loads a segment with UpdateSegmentInfo
 * and schedules Spawn. Each Spawn places powerups until the segment's frequencyMultiplier quota is
 * met, and moves to the next segment when its duration runs out. UpdateSegmentInfo also publishes
 * the segment index, spawn start and spawn area to GameManager statics, which Spawn reads back.
 * Spots on bridges are rejected, and for tags other than LPG and Magnet so are spots near tunnels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerupSpawner : MonoBehaviour{
    private GameObject player;
    private PlayerMovement PM;
    private Vector3 playerPos, spawnLoc;
    private GameObject powerupPool;
    private ObjectPooler objectPooler;
    /// <summary>
    /// rightSide picks the lane limits and facing, and flips after each placement only when
    /// currentSideSpawnChoice is 3. isUpdatingSegment makes Spawn skip its work during a segment
    /// change.
    /// </summary>
    private bool rightSide,isUpdatingSegment;

    private float segmentTime;
    /// <summary>
    /// Starts at -1 so the first UpdateSegmentInfo lands on 0; later passes cycle from 1 to the
    /// last index.
    /// </summary>
    private int segmentCounter;
    private float currentSegmentDuration, passedTime,bckSegmentDuration;
    private int[] currentActiveSide;
    private float currentLeftLowLimit,currentLeftUpperLimit;
    private float currentRightLowLimit,currentRightUpperLimit;
    private int currentSideSpawnChoice;
    private bool currentCanRoadCross;
    private int currentFrequencyMultiplier;
    /// <summary>
    /// Reset only by UpdateSegmentInfo, so frequencyMultiplier caps powerups per segment, not per
    /// Spawn call.
    /// </summary>
    private int currentPowerupCounter;
    

    // Start is called before the first frame update
    void Start(){
        
        player = GameObject.FindWithTag("Player");
        powerupPool = GameObject.FindWithTag("PowerupPool");
        objectPooler = powerupPool.GetComponent<ObjectPooler>();
        PM = player.GetComponent<PlayerMovement>();
        segmentCounter = -1; //first it will be 0 upon updating segments.
        
        // For any status other than 1 or 2, nothing is scheduled here until StartSpawn is called.
        if (PlayerPrefManager.GetLifeRestartStatus() == 1){ //Restarting after death
            segmentCounter = GameManager.contData.powerupSegment-1;     //Needs to be one smaller because we are going to increment later
        }

        if (PlayerPrefManager.GetLifeRestartStatus() == 1 || PlayerPrefManager.GetLifeRestartStatus() == 2){ //second time not restarting after death
            UpdateSegmentInfo();
            InvokeRepeating("Spawn", 1f, 1f);
        }

    }

    //Used by tutorial manager to start spawning after tutorial is completed
    public void StartSpawn(){
        UpdateSegmentInfo();
        InvokeRepeating("Spawn", 1f, 1f);
    }

    /// <summary>
    /// Advances to the next segment and loads it. Example with five segments: the counter runs 0,
    /// 1, 2, 3, 4, then 5 wraps to 1, so segment 0 is used only at the start. Resetting
    /// segmentTime, passedTime and the counter restarts the segment's clock and quota.
    /// </summary>
    private void UpdateSegmentInfo(){
        segmentCounter++;
        if(segmentCounter == gameObject.GetComponent<GameManager>().inSegments.powerupSegments.Length){ //If this is the last segment, reset counter
            segmentCounter = 1; //Count starting from 1 because there should be no powerups in tutorial
        }
        if (!PlayerPrefManager.GetTutorialActive(0) && segmentCounter == 0){//This means tutorial ended but segment is still zero
            segmentCounter = 1;//Reset to 1
        }
        GameManager.powerupSegment = segmentCounter;
        currentSegmentDuration = gameObject.GetComponent<GameManager>().inSegments.powerupSegments[segmentCounter].segmentDuration;
        if (gameObject.GetComponent<GameManager>().inSegments.powerupSegments[segmentCounter].roadCross > 0)
            currentCanRoadCross = true;
        else currentCanRoadCross = false;

        GameManager.powerupSpawnArea = gameObject.GetComponent<GameManager>().inSegments.powerupSegments[segmentCounter].spawnArea;
        GameManager.powerupSpawnStart = gameObject.GetComponent<GameManager>().inSegments.powerupSegments[segmentCounter].spawnStart;


        currentActiveSide = gameObject.GetComponent<GameManager>().inSegments.powerupSegments[segmentCounter].activeLane;
        currentFrequencyMultiplier = gameObject.GetComponent<GameManager>().inSegments.powerupSegments[segmentCounter].frequencyMultiplier;
        currentSideSpawnChoice = 0;
        segmentTime = Time.time;
        currentPowerupCounter = 0;
        passedTime = 0;

        bckSegmentDuration = currentSegmentDuration;

        isUpdatingSegment = false;
    }

    void Spawn(){
         // The countdown does not count against the segment: the duration shrinks by the time
         // already spent and the clock restarts. Example: 30 seconds with 12 passed becomes 18
         // from now. Zeroing passedTime stops later ticks from subtracting it again.
         if (GameManager.isCountingDown) { //while loading characters, update time...
            segmentTime = Time.time;
            currentSegmentDuration = bckSegmentDuration - passedTime;
            bckSegmentDuration = currentSegmentDuration;
            passedTime = 0f;
        }
        if (!GameManager.WaitForIt && !GameManager.gamePaused && !isUpdatingSegment ) {
            // A multiplier of 0 disables powerups for the segment, but its timer below still runs.
            if(currentFrequencyMultiplier != 0){
                playerPos = PM.transform.position;

                // Needs at least four activeLane entries, which are passed to the pooler to choose
                // the powerups.
                List<GameObject> powerups = objectPooler.GetPooledObject(currentActiveSide[0], currentActiveSide[1], currentActiveSide[2], currentActiveSide[3]);

                float xpos = 0f;
                float zpos = 0f;
                Quaternion rotation = Quaternion.Euler(0f,0f,0f);

                foreach (GameObject powerup in powerups) {
                    // Rejected powerups don't count, so later ones in the list get a chance.
                    // Example: quota 3, five returned, second rejected: the first, third and
                    // fourth are placed and the loop stops.
                    if(currentPowerupCounter < currentFrequencyMultiplier){
                        // Ahead of the player by spawnStart plus a random offset up to spawnArea.
                        xpos = playerPos.x + GameManager.powerupSpawnStart + Random.Range(0f,GameManager.powerupSpawnArea);
                        if(!rightSide){
                            zpos = Random.Range(currentLeftLowLimit,currentLeftUpperLimit);
                            rotation = Quaternion.Euler(0f,180f,0f);
                        }
                        if(rightSide){
                            zpos = Random.Range(currentRightLowLimit,currentRightUpperLimit);
                            rotation = Quaternion.Euler(0f,0f,0f);
                        }
                        spawnLoc = new Vector3(xpos,0f,zpos);
                        bool bridgeBreak = false;
                        for(int j=0;j<GameManager.bridgeColliders.Count;j++){
                            if(GameManager.bridgeColliders[j].bounds.Contains(spawnLoc)){
                                bridgeBreak = true;
                                break;
                            }
                        }
                        // LPG and Magnet are checked only against bridges; every other tag is also
                        // rejected within 800 units of any tunnel at x 0 or more.
                        if(powerup.tag.Contains("LPG")||powerup.tag.Contains("Magnet")){//LPG and Magnet
                            if(!bridgeBreak){
                                if(powerup.tag.Contains("LPG")||powerup.tag.Contains("Magnet")||powerup.tag.Contains("Flight")){
                                    // These tags float at height 2.5 with z anywhere from -8 to 8,
                                    // overriding the lane choice.
                                    spawnLoc.y = 2.5f;
                                    spawnLoc.z = Random.Range(-8f,8f);    
                                }
                                // In tin factory mode the powerup stays put but still counts
                                // toward the quota.
                                if(!GameManager.tinfactory){
                                    powerup.transform.position = spawnLoc;
                                    powerup.transform.rotation = rotation;
                                }                                                        
                                if(currentSideSpawnChoice == 3) //3 here is for MIXED
                                    rightSide = !rightSide;
                                currentPowerupCounter++;
                            }
                        }
                        else{                           
                            for(int j=0;j<GameManager.TunnelLoc.Count;j++){  //So that a powerup doesn't come in the middle of the tunnel.
                                if(GameManager.TunnelLoc[j].position.x >= 0 && Vector3.Distance(spawnLoc,GameManager.TunnelLoc[j].position)<=800f){                                    
                                    bridgeBreak = true;                                    
                                }
                            }
                            if(!bridgeBreak){
                                if(powerup.tag.Contains("LPG")||powerup.tag.Contains("Magnet")||powerup.tag.Contains("Flight")){
                                    spawnLoc.y = 2.5f;
                                    spawnLoc.z = Random.Range(-8f,8f);
                                }
                                if(!GameManager.tinfactory){
                                    powerup.transform.position = spawnLoc;
                                    powerup.transform.rotation = rotation;
                                }
                                if(currentSideSpawnChoice == 3) //3 here is for MIXED
                                    rightSide = !rightSide;
                                currentPowerupCounter++;
                            }
                        }
                    }  
                    else
                        break;          
                }
            }
            // Passing the duration loads the next segment within this same call.
            passedTime = Time.time - segmentTime;
            if (Time.time - segmentTime > currentSegmentDuration)
            {             
                isUpdatingSegment = true;
                UpdateSegmentInfo();
            }
        }
    }
}
