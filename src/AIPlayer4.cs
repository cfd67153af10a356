#define VISUAL_DEBUGGING_ENABLED

using UnityEngine;
using System.Collections;

public class AIPlayer4 : MonoBehaviour {
	GameObject playerGameObject;

	Vector3 playerFaceDir;
	Vector3 faceDirection; // Direction the AI is facing at the moment
	BikeScript playerBikeScript;
    BikeScript transformBikeScript;

	float reactionTurnDelaySeconds = 0.5f;
    Vector3 forwardDirectionVec;
    Vector3 rightDirectionVec;
    
    void Start(){

        playerGameObject = GameObject.FindGameObjectWithTag("Player");
        playerBikeScript = playerGameObject.GetComponent<BikeScript>();
        transformBikeScript = transform.GetComponent<BikeScript>();
        forwardDirectionVec = transform.forward;
        rightDirectionVec = transform.right;

        // Debug stuff for Dot behaviour
        Debug.Log(Vector3.Dot(transform.forward, (playerGameObject.transform.position - transform.position).normalized) + transform.name);
    }

    void Update() {
        
        TestCalculations();
    }

	float playerDot(){

		Vector3 playerDirection = (transform.position - playerGameObject.transform.position).normalized;
		playerDirection.z = 0;
		playerDirection.Normalize (); 
		float retValue = Vector3.Dot(playerGameObject.transform.forward, playerDirection);

		#if VISUAL_DEBUGGING_ENABLED
		Debug.DrawRay(transform.position, playerDirection*20, Color.white, 2);
		#endif

		return retValue;
    }

    // Debug calculations of the direction of the player
    // relative to this bike
    void TestCalculations() {

        Vector3 directionForwardTo = (playerGameObject.transform.position - transform.position).normalized;
        directionForwardTo.z = 0;
        directionForwardTo.Normalize();

        Vector3 directionRightTo = (playerGameObject.transform.position - transform.position).normalized;
        directionRightTo.x = 0;
        directionRightTo.Normalize();

        float distanceToPlayer = Vector3.Distance(transform.position, playerGameObject.transform.position);

        // Calculate forward distance
        float angleAxisCorrectionForward = Vector3.Angle(forwardDirectionVec, (playerGameObject.transform.position - transform.position).normalized);
        float fixedAngleAxisCF = 90 - angleAxisCorrectionForward;

        // Calculate Right Distance
        float angleAxisCorrectionRight = Vector3.Angle(rightDirectionVec, (playerGameObject.transform.position - transform.position).normalized);
        float fixedAngleAxisCR = 90 - angleAxisCorrectionRight;

        // Forward && Right Distance
        float fixedForward = distanceToPlayer * Mathf.Sin((fixedAngleAxisCF) * Mathf.Deg2Rad);
        float fixedRight = distanceToPlayer * Mathf.Sin((fixedAngleAxisCR) * Mathf.Deg2Rad);

        // Prominency Values
        float forwardProminenceValue = Vector3.Dot(forwardDirectionVec, (playerGameObject.transform.position - transform.position).normalized);
        float rightProminenceValue = Vector3.Dot(rightDirectionVec, (playerGameObject.transform.position - transform.position).normalized);


		#if VISUAL_DEBUGGING_ENABLED
		if(rightProminenceValue > 0)
        {
            Debug.DrawRay(transform.position, directionRightTo * fixedRight, Color.white);
        }
        else {
            Debug.DrawRay(transform.position, directionRightTo * fixedRight, Color.blue);
        }


        if (forwardProminenceValue > 0) {
            Debug.DrawRay(transform.position, directionForwardTo * fixedForward, Color.blue);
        }
        else {
            Debug.DrawRay(transform.position, directionForwardTo * fixedForward, Color.white);
        }
		#endif
    }

    IEnumerator PlayerEnteringCollisionZone(){
        yield return null;
    }

    IEnumerator ChooseNextDirection(){
        yield return null;
    }
    
    IEnumerator ChasePlayer() {
        yield return null;
    }

    IEnumerator AvoidObstacle(){
        yield return null;
    }

    IEnumerator AvoidWall(){
        yield return null;
    }

    IEnumerator Turn() {
        yield return null;
    }
}
