using UnityEngine;
using System.Collections;

public class MovingWalls : MonoBehaviour, MovingObstaclesDetector.MovingObstacle {
	public bool moveWithWaypoints = false;		// Check if the gameobject should be moved using waypoints.
	public GameObject targetObject;				//For these bools, check if it's supposed to move or not moving walls but another object
 
	public float objectMoveSpeed = 10.0f;		// The moving speed between objects.
	public float objectRotationSpeed = 2.0f;    // The speed that the object rotates when it changeses course
	 
	private bool startMoving = false;			// A check to see if it's time to move the object
	private Vector3 startingLocation;			// When the game starts, it will remember the starting location to be the exit point for the object
	private Vector3 targetLocation;				// Where the game will move towards, depending on if it's moving to the target location or the previous location
	private float distanceFromTarget;			// Will be used in a Vector3.distance to see how far the object is away from the target.
	private bool changeTarget = true; 			// This bool is used to prevent the object from doing start over and over again if it's already coming back from the first run.
 
	public bool blockFalling;						// check if this object is a falling block that only falls and does not return to it's position
	private bool falling = true;				// checks if the object is supposed to fall or not
	
	public float getBackUpSpeed = 10.0f;

	public float fallSpeed = 10.0f;				// Speed that the object falls down
	
	[System.Serializable]
	public class RectBounds {
		public float upperXBound;
		public float lowerXBound;
		public float upperZBound;
		public float lowerZBound;
		public float zWidth;
		public float xWidth;
		public void Default() {
			upperXBound = 0;
			lowerXBound = 0;
			upperZBound = 0;
			lowerZBound = 0;
			zWidth = 1;
			xWidth = 1;
			
		}
	}
	
	RectBounds bounds;
	
	Vector3 upDirection;
	Vector3 downDirection;

	public bool randomDirection;
	public GameObject targetPivot;				//If you want to use Rotate Around, assign which object is the target of the rotation
	public bool rotateAround;					//Will the GameObject do a radial rotation around the target object?
	public bool childOfRotate;
	public GameObject[] multipleTargetObjects;

	public float rollSpeed = 1.0f;				// Speed at which the object will Roll
	public int rotationSpeed = 5;				// The speed at which the object will rotate around
 
	private Quaternion lookRotation;
	 
	// Use this for initialization
	void Start () {
		startingLocation = transform.position;
		//Affect the position of where the objects are suppose to end up at once the GameObject spawns into the level
		
		if (moveWithWaypoints) {
			if (multipleTargetObjects.Length == 0)
			{
				targetLocation = targetObject.transform.position;
			}
			else
			{
				targetLocation = multipleTargetObjects[0].transform.position;
			}

			lookRotation = Quaternion.LookRotation ((targetLocation - transform.position).normalized, transform.up);
			transform.rotation = lookRotation;
	 
			startMoving = true;
		}
		// Falling blocks get a kinematic rigidbody without gravity. Update treats having a
		// rigidbody as the sign to run FallingWalls, and the rigidbody is presumably what lets
		// OnTriggerEnter fire.
		if (blockFalling) {
			gameObject.AddComponent<Rigidbody>();
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
			
			if (AySingleton<MovingObstaclesDetector>.instance != null)
				AySingleton<MovingObstaclesDetector>.instance.AddObstacle(this);
			
			bounds = new RectBounds();
			
			// The danger footprint is a fixed 18 by 18 square centred on the start position,
			// whatever the block's actual size.
			bounds.zWidth = 18;
			bounds.xWidth = 18;
			
			var zBound = bounds.zWidth / 2.0f;
			var xBound = bounds.xWidth / 2.0f;
			
			var thisTform = transform;
			bounds.lowerXBound = thisTform.position.x - xBound;
			bounds.upperXBound = thisTform.position.x + xBound;
			bounds.lowerZBound = thisTform.position.z - zBound;
			bounds.upperZBound = thisTform.position.z + zBound;
			
			upDirection = thisTform.up;
			downDirection = -upDirection;	
		}
	}
	
	float Abs(float num)
	{
		if (num < 0)
			return -num;
		return num;
	}
	
	/// <summary>
	/// Returns the distance at which the bike would hit this block, or float.MaxValue when there is
	/// no threat. Only headings within 0.1 of an axis are considered.
	/// </summary>
	public float FindIntersectingDistanceDetail(Vector3 bikeHeading, Vector3 bikePosition, float bikeSpeed)
	{
		float addOnDist = 2.5f;
		float marginError = 1.0f;
		float minDistance = float.MaxValue;
		
		bool headingInZ = Abs(bikeHeading.z) < 0.1;
		if (headingInZ && 
		    bounds.upperZBound + marginError > bikePosition.z && 
		    bounds.lowerZBound - marginError < bikePosition.z)
		{
			// Distance to the near face along the travel axis, less a 2.5 margin. A negative
			// result means the bike is already past or inside the face, and that counts as no
			// threat.
			minDistance = bikeHeading.x > 0 ? (bounds.lowerXBound - bikePosition.x) :
				(bikePosition.x - bounds.upperXBound);
			minDistance -= addOnDist;
		} else if (Abs(bikeHeading.x) < 0.1  && 
		    bounds.upperXBound + marginError > bikePosition.x && 
		    bounds.lowerXBound - marginError < bikePosition.x)
		{				
			minDistance = bikeHeading.z > 0 ? (bounds.lowerZBound - bikePosition.z) :
				(bikePosition.z - bounds.upperZBound);
			minDistance -= addOnDist;
		}
		
		if (minDistance == float.MaxValue || minDistance < 0)
			return float.MaxValue;
		
		float blockSize = headingInZ ? bounds.xWidth : bounds.zWidth;
		
		float timeForBikeToIntercept = minDistance/bikeSpeed;
		// The bike stays exposed from reaching the margin until it has covered the block width
		// plus both margins. For example, block 18 at speed 10 adds 2.3 seconds.
		float timeForBikeToStopIntercepting = timeForBikeToIntercept + (blockSize+addOnDist*2.0f)/bikeSpeed;
		
		// Timings assume a fall from local y 7.3 down to 5.9, with both speeds divided by 4 as
		// segment speeds.
		float fallFinishedY = 5.9f;
		
		float curY = transform.localPosition.y;
		float curYInit = fallFinishedY + 1.4f;
		float startToInitDist = curYInit - curY;
		float initToFinDist = curYInit - fallFinishedY;
		
		float timeUntilFallStarts;
		float timeUntilBlockIsSafe;
		float segmentSpeed = fallSpeed/4f;
		float backupSpeed = getBackUpSpeed/4f;
		
		if (falling){
			timeUntilFallStarts = -startToInitDist/segmentSpeed;
			if (timeUntilFallStarts < 0) timeUntilFallStarts = 0;
			float timeForInitToFinal = (timeUntilFallStarts > 0 ? initToFinDist : Abs(fallFinishedY-curY));
			timeUntilBlockIsSafe = timeUntilFallStarts + timeForInitToFinal/segmentSpeed + initToFinDist/backupSpeed;
		} else {
			timeUntilFallStarts = 0;
			timeUntilBlockIsSafe = (startToInitDist > 0 ? startToInitDist/backupSpeed : 0);
		}
		
		bool safe;
		// No danger if the bike arrives after the block is back up, or leaves before the fall
		// starts.
		safe = timeForBikeToIntercept > timeUntilBlockIsSafe ||
			timeUntilFallStarts > timeForBikeToStopIntercepting;
		
		return safe ? float.MaxValue : minDistance;
		
	}
	
	/// <summary>
	/// Any direction other than FRONT or LEFT is treated as right.
	/// </summary>
	public float FindIntersectionDistance(BikeScript bike, DangerDetector.Direction dir)
	{
		Vector3 bikeHeading;
		switch (dir)
		{
		case DangerDetector.Direction.FRONT: bikeHeading = bike.BikeForwardDirection(); break;
		case DangerDetector.Direction.LEFT: bikeHeading = bike.BikeLeftDirection(); break;
		default: bikeHeading = bike.BikeRightDirection(); break;			
		}
		Vector3 bikePosition = bike.transform.position;
		return FindIntersectingDistanceDetail(bikeHeading, bikePosition, bike.Speed());
	}
 
	// Update is called once per frame
	void Update () {
		if (moveWithWaypoints) {
			MovingWaypoints();
		} else if (gameObject.rigidbody != null) {				// If the object is a falling block that spawns then disappears, then use this function
			FallingWalls();
		}
 
		if (rotateAround) {										// Check if the object is rotating around the target, then do it
			RotateObjectAround();
		}
	}
 
	/// <summary>
	/// Any trigger contact reverses the block so it rises back up.
	/// </summary>
	void OnTriggerEnter(Collider col) {
		falling = false;
	}
 
	void FallingWalls() {										// The mathematics behind the falling walls objects
		var thisTransform = transform;
		
		Vector3 movement = default(Vector3);
		Vector3 newPos = thisTransform.position; 
		if (falling) {
			movement = downDirection * Time.deltaTime * fallSpeed;
			newPos += movement;
		}
		else
		{
			movement = upDirection * Time.deltaTime * getBackUpSpeed;
			newPos += movement;
		}
		
		thisTransform.position = newPos;
		
		if (!falling)
		{
			// On reaching the start height the block falls again, so it keeps cycling.
			if (newPos.y >= startingLocation.y)
				falling = true;
		}
	}
	
	void RotateObjectAround () {								// Rotating around an object is easier than I thought
		if (childOfRotate) {
			transform.RotateAround(targetPivot.transform.position, transform.right, rotationSpeed * Time.deltaTime);
		} else {
			transform.RotateAround(targetPivot.transform.position, transform.up, rotationSpeed * Time.deltaTime);
		}
	}
	
	void MovingWaypoints () {									// This is for billboard walls that move from the enter point to the exit point
		distanceFromTarget = Vector3.Distance (transform.position, targetLocation);
 
		// Moves until within 0.5 of the target, then turns in place to face the next target before
		// moving again.
		if (distanceFromTarget >= 0.5f && startMoving) {
			transform.position += (targetLocation - transform.position).normalized * Time.deltaTime * objectMoveSpeed;
		} else {
			// The flag keeps one target change from starting a coroutine every frame.
			if (changeTarget) {
				if (multipleTargetObjects.Length == 0)
				{
					StartCoroutine(ChangeTargets());
				}
				else 
				{
					StartCoroutine(ChangeMultipleTargets());
				}
				changeTarget = false;
			}
			
			Vector3 targetDir = (targetLocation - transform.position).normalized;
			Vector3 forward = transform.forward;
			if (Vector3.Angle(forward, targetDir) > 1) {
				transform.rotation = Quaternion.Lerp (transform.rotation, lookRotation, Time.deltaTime * objectRotationSpeed);
			} else {
				startMoving = true;
			}
		}
	}
 
 
	IEnumerator ChangeTargets () {							// will change the target of the moving walls
	startMoving = false;
	// Toggles between the single target object and the start position.
	if (targetLocation == targetObject.transform.position) {
		targetLocation = startingLocation;
	} else {
		targetLocation = targetObject.transform.position;
	}
	 
	lookRotation = Quaternion.LookRotation ((targetLocation - transform.position).normalized, transform.up);
	while (!startMoving) {
		yield return null;
	}
	changeTarget = true;
	
	yield return null;
	}
	
	IEnumerator ChangeMultipleTargets () {
		startMoving = false;
		// Advances to the next waypoint after the current one, or back to the start after the
		// last. From the start it goes to the first waypoint. Exact Vector3 equality is used, so
		// moved waypoints may not be recognised.
		for (int i = 0; i < multipleTargetObjects.Length; i++)
		{
			GameObject target = multipleTargetObjects[i];
			if (targetLocation == target.transform.position)
			{
				if (i == multipleTargetObjects.Length-1)
				{
					targetLocation = startingLocation;
				}
				else
				{
					targetLocation = multipleTargetObjects[i+1].transform.position;
				}
				
				break;
			}
			if (targetLocation == startingLocation)
			{
				targetLocation = multipleTargetObjects[i].transform.position;
				break;
			}
		}

		lookRotation = Quaternion.LookRotation ((targetLocation - transform.position).normalized, transform.up);
		// Waits until MovingWaypoints has finished turning and set startMoving, then allows
		// another target change.
		while (!startMoving) {
			yield return null;
		}
		changeTarget = true;
		
		yield return null;
	}
}
