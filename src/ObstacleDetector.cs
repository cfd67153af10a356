/*
 * Measures, once per frame, how far the bike is from obstacles ahead and to each side, from arena
 * bounds and lava, and from up to three other bikes, and stores the distances and hits for the
 * getters. Each distance comes from a raycast against a layer mask, and a ray that misses leaves
 * distance 0. The front ray switches between the bike's centre line and a random point across its
 * front edge, and keeps the random origin while that ray sees something nearer than the centre
 * ray. The floor and multi-hit front rays are cast only when asked for.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObstacleDetector : MonoBehaviour
{
	public BikeScript bikeScript;
	private float frontObstacleDistance;
	private RaycastHit frontObstacleRaycastHit;
	private float frontArenaBoundsDistance;
	private float frontLavaDistance;
	private float leftObstacleDistance;
	private RaycastHit leftObstacleRaycastHit;
	private float leftLavaDistance;
	private float rightObstacleDistance;
	private RaycastHit rightObstacleRaycastHit;
	private float rightLavaDistance;
	private float[] playerDistances = new float[3];
	private RaycastHit forwardLeftObstacleRaycastHit;
	private float forwardLeftObstacleDistance;
	private RaycastHit forwardRightObstacleRaycastHit;
	private float forwardRightObstacleDistance;
	/// <summary>
	/// Obstacle rays see layers 0, 8 to 12 and 22; in RandomFrontPoll, ghosted or juggernaut bikes
	/// use layer 0 alone.
	/// </summary>
	private int obstacleLayerMask = (1 << 0) | (1 << 8) | (1 << 9) | (1 << 10) | (1 << 11) | (1 << 12) | (1 << 22);
	private int ghostedLayerMask = (1 << 0);
	private int arenaBoundsMask = (1 << 22);
	private int lavaBoundsMask = (1 << 17);
	
	// added for RandomFrontPoll
	
	private bool lastRandomPollSuccesful                = false;
	private Vector3 lastRandomPollOrigin                = new Vector3();
	[System.NonSerialized]
	private static float smallError = 0.1f;
	private void RandomFrontPoll()
	{
		// A bike-local point on the front edge, spread across the bike's width by Random.value: 0
		// gives one corner, 0.5 the middle and 1 the other corner.
		lastRandomPollOrigin = (BikeScript.forwardVector * (BikeScript.bikeBoxSizeZ / 2f)) + 
				Vector3.Lerp(-BikeScript.rightVector * (BikeScript.bikeBoxSizeX / 2f), BikeScript.rightVector * (BikeScript.bikeBoxSizeX / 2f), Random.value);
		
		Vector3 position = transform.TransformPoint(lastRandomPollOrigin);
		Vector3 forward = bikeScript.BikeForwardDirection();
		
		RaycastHit raycastHit = new RaycastHit();
		UsesPowerups powerups = bikeScript.powerups;
		Physics.Raycast(position, forward, out raycastHit, Mathf.Infinity, 
			(!powerups.IsGhosted() && !powerups.IsJuggernaut()) ? obstacleLayerMask : ghostedLayerMask);
		
		// A ray that misses has distance 0, so only a hit is compared.
		if (raycastHit.collider != null && raycastHit.distance + smallError < frontObstacleDistance)
		{
			// The hit must be more than smallError nearer: with the centre ray at 12, a random hit
			// at 11.95 is rejected and one at 11.8 is accepted.
			lastRandomPollSuccesful = true;
			frontObstacleRaycastHit = raycastHit;
			frontObstacleDistance = raycastHit.distance;
		}
		
		else
		{
			lastRandomPollSuccesful = false;
		}		
	}
		
	// end random front poll code
	public void Update()
	{
		Vector3 forward = bikeScript.BikeForwardDirection();
		Vector3 position = bikeScript.BikeFrontFloor();
		// frontObstacleRaycastHit is used as scratch for the bounds and lava rays; the obstacle
		// ray below overwrites it before Update ends.
		Physics.Raycast(position, forward, out frontObstacleRaycastHit, Mathf.Infinity, arenaBoundsMask);
		frontArenaBoundsDistance = frontObstacleRaycastHit.distance;
		Physics.Raycast(position, forward, out frontObstacleRaycastHit, Mathf.Infinity, lavaBoundsMask);
		frontLavaDistance = frontObstacleRaycastHit.distance;
		
		if (lastRandomPollSuccesful)
		{
			// Repeats the cast from last frame's random origin, transformed with the bike's
			// current position and rotation.
			position = transform.TransformPoint(lastRandomPollOrigin);
			Physics.Raycast(position, forward, out frontObstacleRaycastHit, Mathf.Infinity, obstacleLayerMask);
			Debug.DrawLine(position, frontObstacleRaycastHit.point, Color.red);
			frontObstacleDistance = frontObstacleRaycastHit.distance;
			
			position = bikeScript.BikeFrontFloor();
			RaycastHit raycastHit = new RaycastHit();
			Physics.Raycast(position, forward, out raycastHit, Mathf.Infinity, obstacleLayerMask);
			// A miss (distance 0) of the centre ray is not nearer; a miss of the reused one is farther.
			if (raycastHit.collider != null && (raycastHit.distance < frontObstacleDistance || frontObstacleRaycastHit.collider == null))
			{
				// Falling back to the centre ray here makes the next frame try a new random poll.
				lastRandomPollSuccesful = false;
				Debug.Log("Random Poll failed");
				frontObstacleRaycastHit = raycastHit;
				frontObstacleDistance = raycastHit.distance;
			}
		}
		
		else
		{
			Physics.Raycast(position, forward, out frontObstacleRaycastHit, Mathf.Infinity, obstacleLayerMask);
			Debug.DrawLine(position, frontObstacleRaycastHit.point, Color.red);
			frontObstacleDistance = frontObstacleRaycastHit.distance;
			// Runs after the centre ray, so it has a frontObstacleDistance to beat.
			RandomFrontPoll();									// now test it
		}

        position = bikeScript.BikeLeftRearFloor();
        forward = bikeScript.BikeLeftDirection();
        RaycastHit leftLavaRaycastHit = new RaycastHit();
        Physics.Raycast(position, forward, out leftObstacleRaycastHit, Mathf.Infinity, obstacleLayerMask);
        leftObstacleDistance = leftObstacleRaycastHit.distance;
        Physics.Raycast(position, forward, out leftLavaRaycastHit, Mathf.Infinity, lavaBoundsMask);
        leftLavaDistance = leftLavaRaycastHit.distance;
        Debug.DrawLine(position, leftObstacleRaycastHit.point, Color.red);
        
        // The forward-left ray starts at BikeForwardPoint but still points in the left direction
        // set above.
        position = bikeScript.BikeForwardPoint();
        Physics.Raycast(position, forward, out forwardLeftObstacleRaycastHit, Mathf.Infinity, obstacleLayerMask);
        forwardLeftObstacleDistance = forwardLeftObstacleRaycastHit.distance;
        
        position = bikeScript.BikeRightRearFloor();
        forward = bikeScript.BikeRightDirection();
        Physics.Raycast(position, forward, out rightObstacleRaycastHit, Mathf.Infinity, obstacleLayerMask);
        rightObstacleDistance = rightObstacleRaycastHit.distance;
        RaycastHit rightLavaRaycastHit = new RaycastHit();
        Physics.Raycast(position, forward, out rightLavaRaycastHit, Mathf.Infinity, lavaBoundsMask);
        rightLavaDistance = rightLavaRaycastHit.distance;
        Debug.DrawLine(position, rightObstacleRaycastHit.point, Color.red);
        
        // Uses the same start point as the forward-left ray, now cast to the right.
        position = bikeScript.BikeForwardPoint();
        Physics.Raycast(position, forward, out forwardRightObstacleRaycastHit, Mathf.Infinity, obstacleLayerMask);
        forwardRightObstacleDistance = forwardRightObstacleRaycastHit.distance;
        List<BikeScript> bikesLeft = GameModerator.GetInstance().bikesLeft;
        GameObject bike;
        Vector3 pos = transform.position;
        int index = 0;
        for (int i = 0; i < playerDistances.Length; i++)
            playerDistances[i] = float.MaxValue;
        foreach (BikeScript otherBike in bikesLeft)
        {
            bike = otherBike.gameObject;
            
            if (bike != gameObject)
            {
                // Fills up to three slots with distances to the other remaining bikes. Every slot
                // is reset to MaxValue first, so slots left unfilled this frame read as far away.
                playerDistances[index] = (pos - bike.transform.position).magnitude;
                index += 1;
                if (index >= 3)
                {
                    break;
                }
            }
        }
    }
	
	public float[] PlayerDistances()
	{
		// Returns the internal array itself, so its contents change on the next Update.
		return playerDistances;
	}
	
	public float NearestPlayerDistance()
	{
		// With no other bikes every slot is float.MaxValue, so that is the result.
		return Mathf.Min(playerDistances);
	}
	
	public float FrontObstacleDistance()
	{
		return frontObstacleDistance;
	}
	
	public float FrontArenaBoundsDistance()
	{
		return frontArenaBoundsDistance;
	}
	
	public float FrontLavaDistance()
	{
		return frontLavaDistance;
	}
	
	public float LeftObstacleDistance()
	{
		return leftObstacleDistance;
	}
	
	public float LeftLavaDistance()
	{
		return leftLavaDistance;
	}
	
	public float RightObstacleDistance()
	{
		return rightObstacleDistance;
	}
	
	public float RightLavaDistance()
	{
		return rightLavaDistance;
	}
	
	public float ForwardLeftObstacleDistance()
	{
		return forwardLeftObstacleDistance;
	}
	
	public float ForwardRightObstacleDistance()
	{
		return forwardRightObstacleDistance;
	}
	
	public RaycastHit FrontObstacleRaycastHit()
	{
		return frontObstacleRaycastHit;
	}
	
	public RaycastHit LeftObstacleRaycastHit()
	{
		return leftObstacleRaycastHit;
	}
	
	public RaycastHit RightObstacleRaycastHit()
	{
		return rightObstacleRaycastHit;
	}
	
	public RaycastHit ForwardLeftObstacleRaycastHit()
	{
		return forwardLeftObstacleRaycastHit;
	}
	
	public RaycastHit ForwardRightObstacleRaycastHit()
	{
		return forwardRightObstacleRaycastHit;
	}
	
	public RaycastHit FloorRaycastHit()
	{
		// Cast on every call rather than cached; a miss returns a hit with no collider.
		Vector3 position = bikeScript.RotationFixedPoint();
		Vector3 direction = transform.TransformDirection(-BikeScript.upVector);
		RaycastHit raycastHit = new RaycastHit();
		Physics.Raycast(position, direction, out raycastHit, Mathf.Infinity, obstacleLayerMask);
		return raycastHit;
	}
	
	public RaycastHit[] FrontRaycastHitBrochette(float distance)
	{
		Vector3 position = bikeScript.BikeFront();
		Vector3 forward = bikeScript.BikeForwardDirection();
		// Returns every hit along the front ray within distance, not just the first.
		return Physics.RaycastAll(position, forward, distance, obstacleLayerMask);
	}
}
