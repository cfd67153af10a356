/*
 * Records which opponents' objects were close to the bike when it turned, and shares out blame for
 * its death. Each Update takes the nearest objects ahead and at each side from the
 * ObstacleDetector. A turn enqueues the players owning the front object and one side object into a
 * queue of five. OnDeath adds the last front object's owner twice. CauseOfDeath splits credit
 * equally over the queue entries, and a projectile or bike hit recorded by DeathCollision takes
 * full credit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KillTracker : MonoBehaviour
{
	public BikeScript bike;
	
	public string causeOfDeath;
	private Transform bikeTransform;
	private Queue lastWalls;
	private int queueCapacity = 5;
	
	private Quaternion prevRotation;
	private ObstacleDetector obstacleDetector;
	
	private GameObject prevLeftObject, prevRightObject;
	public GameObject prevFrontObject;
	
	private string powerupMurderer = string.Empty;
	
	public void OnDeath()
	{
		if (prevFrontObject != null)
		{
			string playerString = GameModerator.LayerNumberToPlayerString(prevFrontObject.layer);
			// Counted twice, so the object in front at death weighs double; objects of this bike
			// or of no player are ignored.
			if (playerString != "none" && playerString != bike.bikeName)
			{
				EnqueueColor(playerString);
				EnqueueColor(playerString);
			}
		}
		
		causeOfDeath = string.Empty;
		foreach (string wallColor in lastWalls)
		{
			causeOfDeath = causeOfDeath + wallColor + ", ";
		}
	}
	
	public void DeathCollision(Collider obj)
	{
		string objTag = obj.tag;
		if (objTag.Contains("Projectile"))
		{
			// Strips the "Projectile" suffix, so the tag "GreenProjectile" gives "Green".
			powerupMurderer = objTag.Substring(0, objTag.Length - "Projectile".Length);
		}
		else if (objTag == "Player")
		{
			powerupMurderer = obj.GetComponent<BikeScript>().bikeName;
		}
		Debug.Log("murder?: " + powerupMurderer);
	}
	
	public CauseOfDeath GenerateCauseOfDeath()
	{
		CauseOfDeath cause = new CauseOfDeath();
		cause.Populate(lastWalls);
		if (powerupMurderer != string.Empty)
		{
			cause.SetPowerupKill(powerupMurderer);
		}
		return cause;
	}
	
	public void UpdateCauseOfDeath(CauseOfDeath cause)
	{
		cause.Populate(lastWalls);
	}
	
	void Start()
	{
		lastWalls = new Queue(queueCapacity);
		bikeTransform = transform;
		obstacleDetector = GetComponent<ObstacleDetector>();
		bike = GetComponent<BikeScript>();
	}

	void Update()
	{
		// The turn is judged with the side objects from the previous frame, before this frame's
		// rays replace them.
		if (bikeTransform.rotation != prevRotation)
		{
			OnBikeTurn(prevRotation, bikeTransform.rotation);
			prevRotation = bikeTransform.rotation;
			// After a turn the front object is forgotten, so only something seen since the last
			// turn is counted.
			prevFrontObject = null;
		}
		
		GameObject frontObject = ExtractCloseGameObject(obstacleDetector.FrontObstacleRaycastHit());
		if (frontObject != null)
		{
			prevFrontObject = frontObject;
		}
		
		prevLeftObject = ExtractCloseGameObject(obstacleDetector.LeftObstacleRaycastHit());
		prevRightObject = ExtractCloseGameObject(obstacleDetector.RightObstacleRaycastHit());
	}
	
	private GameObject ExtractCloseGameObject(RaycastHit raycast)
	{
		return raycast.distance < 20f && raycast.collider != null ? raycast.collider.gameObject : null;
	}
	
	private void OnBikeTurn(Quaternion oldRotation, Quaternion newRotation)
	{
		float change = newRotation.eulerAngles.y - oldRotation.eulerAngles.y;
		
		// A positive change in yaw picks the left-side object; anything else picks the right.
		GameObject leftRightObject = change > 0f ? prevLeftObject : prevRightObject;
		
		DecypherAndRecordWallColor(prevFrontObject);
		DecypherAndRecordWallColor(leftRightObject);
	}
	
	private void DecypherAndRecordWallColor(GameObject wall)
	{
		
		if (wall == null) { return; }
		string playerString = GameModerator.LayerNumberToPlayerString(wall.layer);
		if (playerString != "none" && playerString != bike.bikeName)
		{
			EnqueueColor(playerString);
		}
	}
	
	private void EnqueueColor(string color)
	{
		// Keeps at most five entries and drops the oldest; repeats are kept, so a player met twice
		// gets two shares.
		if (lastWalls.Count == queueCapacity)
		{
			lastWalls.Dequeue();
		}
		lastWalls.Enqueue(color);
	}
	
	public class CauseOfDeath
	{
		private Dictionary<string, float> values;
		private string powerupKiller = string.Empty;
		
		public CauseOfDeath()
		{
			values = new Dictionary<string, float>(4);
			values["Pink"] = 0f;
			values["Green"] = 0f;
			values["Yellow"] = 0f;
			values["Blue"] = 0f;
		}
		
		public void Populate(ICollection impactingPlayers)
		{
			int playerCount = impactingPlayers.Count;
			foreach (string playerString in GameModerator.allPlayerStrings)
			{
				values[playerString] = 0f;
			}
			if (playerCount > 0)
			{
				// For example, entries Pink, Pink, Green give Pink 2/3 and Green 1/3, and an empty
				// queue leaves every score at 0. A name that is not among the keys throws
				// KeyNotFoundException.
				float share = 1f / playerCount;
				foreach (string impactingPlayer in impactingPlayers)
				{
					values[impactingPlayer] += share;
				}
			}
		}
		
		public void SetPowerupKill(string playerString)
		{
			powerupKiller = playerString;
		}
		
		public float GetScoreFor(string playerString)
		{
			if (playerString == powerupKiller)
			{
				return 1f;
			}
			float score = values[playerString];
			// With four players the threshold is 0.75, so 4 of 5 entries (0.8) counts as a full
			// kill, while 2 of 3 stays at 0.667.
			float fullScoreThreshold = (values.Count - 1f) / values.Count;
			return score >= fullScoreThreshold ? 1f : score;
		}
	}
}
