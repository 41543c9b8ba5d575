/*
 * Turns the road rather than the player: on an allowed section, the current road chunk swings 90
 * degrees about a pivot 200 units to its right. FixedUpdate consumes GameManager.directionToTurn
 * and starts RotateToNew, which plays the turn animation and holds GameManager.isTurning while
 * rotating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotateWorld : MonoBehaviour{
    private GameObject player;
    private PlayerMovement PM;
    private Vector3 playerPos;
    private bool isRotating;
    private Animator groundAuto_Anim;
    private float roadlength = 400f;
    void Start(){
        isRotating = false;
        player = GameObject.FindWithTag("Player");
        PM = player.GetComponent<PlayerMovement>();
        groundAuto_Anim = player.GetComponentInChildren<Animator>();
    }

    void FixedUpdate()
    {
        if(GameManager.directionToTurn!=0 && !isRotating){
            isRotating = true;
            if(GameManager.directionToTurn == 1){
                // Direction 1 turns left only on section 2 or 4, direction 2 turns right only on 3
                // or 4, and both need canTurn.
                if(GameManager.sectionRegistry == 2 || GameManager.sectionRegistry == 4){ //Left or Tee
                    if(GameManager.canTurn) {                        
                        groundAuto_Anim.SetBool("Idle", false);
                        groundAuto_Anim.SetBool("Left", true);
                        Vector3 rotPoint = GameManager.currentRoadChunk.position;
                        rotPoint += GameManager.currentRoadChunk.right * 200;
                        StartCoroutine(RotateToNew(90f, rotPoint));
                    }
                }
            }
            if(GameManager.directionToTurn == 2){
                if(GameManager.sectionRegistry == 3||GameManager.sectionRegistry == 4){ //Right or Tee
                    if(GameManager.canTurn) {                        
                        groundAuto_Anim.SetBool("Idle", false);
                        groundAuto_Anim.SetBool("Right", true);
                        Vector3 rotPoint = GameManager.currentRoadChunk.position;
                        rotPoint += GameManager.currentRoadChunk.right * 200;
                        StartCoroutine(RotateToNew(-90f, rotPoint));
                    }
                }

            }
            // The request and canTurn are cleared even when no turn started, so a turn asked for
            // on the wrong section is dropped, not held.
            GameManager.canTurn = false;
            isRotating = false;
            GameManager.directionToTurn = 0;
        }

    }

    private IEnumerator RotateToNew(float finalAngle, Vector3 center)
    {
        GameManager.isTurning = true;
        // Snaps the player's x to the pivot's x.
        Vector3 tempPlayerLoc = player.transform.position;
        tempPlayerLoc.x = center.x;
        player.transform.position = tempPlayerLoc;

        float rotAngle = finalAngle;
        // Rotates 30 degrees per frame, so 90 takes three frames: 90, 60, 30, then 0 ends the
        // loop.
        while (Mathf.Abs(rotAngle) > 0.1f)
        {
            if (rotAngle > 0f)
            {
                GameManager.currentRoadChunk.RotateAround(center, Vector3.up, 30f);
                rotAngle -= 30;
            }

            else
            {
                GameManager.currentRoadChunk.RotateAround(center, Vector3.up, -30f);
                rotAngle += 30;
            }
            yield return null;
        }
        groundAuto_Anim.SetBool("Left", false);
        groundAuto_Anim.SetBool("Right", false);
        groundAuto_Anim.SetBool("Idle", true);
        GameManager.isTurning = false;
    }
}
