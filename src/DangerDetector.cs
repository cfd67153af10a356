using UnityEngine;

/// <summary>
/// Combines static obstacle rays with the shared moving-obstacle analysis; call Update once per
/// frame before the query methods so the moving distances are current.
/// </summary>
public class DangerDetector {
	public enum Direction {LEFT, RIGHT, FRONT};

	private ObstacleDetector obstacles;
	private AIPlayer.DifficultyParameters diffParameters;
	private BikeScript bikeScript;

	private float lastLeftDistance, lastRightDistance;
	private MovingObstaclesDetector.Results curObstacleInfo;

	#region General functions

	internal DangerDetector(ObstacleDetector _obstacles, AIPlayer.DifficultyParameters _diffParams, BikeScript bike){
		diffParameters = _diffParams;
		obstacles = _obstacles;
		bikeScript = bike;
	}
	
	public ObstacleDetector GetObstacles() {
		return obstacles;
	}
	
	#region Distance to danger

	/// <summary>
	/// Gets the distance to the closest danger in a given direction.
	/// </summary>
	/// <param name="dir">Direction.</param>
	public float DistanceToDanger(Direction dir){
		float staticObstacleDistance = BasicObstacleDistance(dir);
		
		RaycastHit hit = new RaycastHit();
		GetRaycastHit(ref hit,dir);
		if(hit.collider != null){
			BikeScript bikeAtCollision = (BikeScript)hit.collider.GetComponent(typeof(BikeScript));
			if(bikeAtCollision != null && BikeHeadingTowardsMe(bikeAtCollision)){
				// An oncoming bike shortens the distance by one and a half frames of its travel
				// plus the front chicken distance, e.g. speed 20 at deltaTime 0.02 gives 0.6 plus
				// that margin.
				staticObstacleDistance -= 
						(bikeAtCollision.Speed() * Time.deltaTime * 1.5f + diffParameters.frontChickenDistance);
			}
		}

		// Holds the values from the last Update; before the first Update all three are zero, which
		// reads as danger right there.
		float movingObstacleDistance = curObstacleInfo.GetDistanceForDirection(dir);

		return Mathf.Min(staticObstacleDistance, movingObstacleDistance);
	}
	
	private float BasicObstacleDistance(Direction dir){
		switch(dir){
		case Direction.FRONT:
			return obstacles.FrontObstacleDistance();
		case Direction.LEFT:
			return obstacles.LeftObstacleDistance();
		case Direction.RIGHT:
			return obstacles.RightObstacleDistance();
		default:
			Debug.LogError("unknown direction");
			// Zero makes an unknown direction count as an immediate danger.
			return 0;
		}
	}
	
	/// <summary>
	/// Determines whether another moving bike is heading towards me.
	/// </summary>
	/// <returns><c>true</c> if the other bike is heading towards me; otherwise, <c>false</c>.</returns>
	/// <param name="collidingBikeScript">Colliding bike script.</param>
	private bool BikeHeadingTowardsMe(BikeScript collidingBikeScript) {
		// Every bike hit by the ray is treated as oncoming.
		return true;
	}
	
	private void GetRaycastHit(ref RaycastHit raycast, Direction dir){
		switch(dir){
		case Direction.FRONT:
			raycast = obstacles.FrontObstacleRaycastHit();
			break;
		case Direction.LEFT:
			raycast = obstacles.LeftObstacleRaycastHit();
			break;
		case Direction.RIGHT:
			raycast = obstacles.RightObstacleRaycastHit();
			break;
		default:
			Debug.LogError("unknown direction");
			break;
		}
	}
	#endregion

	#region Logic functions
	public bool SafeToTurnLeft() {
		// Both static and moving obstacles must clear one and a half times the side chicken
		// distance.
		float dist = Mathf.Min(obstacles.LeftObstacleDistance(), curObstacleInfo.leftDistance);
		return dist > diffParameters.sideChickenDistance * 1.5f;
	}
	
	public bool SafeToTurnRight() {
		float dist = Mathf.Min(obstacles.RightObstacleDistance(), curObstacleInfo.rightDistance);
		return dist > diffParameters.sideChickenDistance * 1.5f;
	}

	public bool SmallOpeningAhead() {
		// True only when both forward-diagonal rays are within the margin, so the gap ahead is
		// tight on both sides.
		return obstacles.ForwardLeftObstacleDistance() <= diffParameters.sideChickenDistance*1.5f &&
			   obstacles.ForwardRightObstacleDistance() <= diffParameters.sideChickenDistance*1.5f;
	}
	
	private float FlightDistance(float currentSpeed, float flightTime) {
		float drag = bikeScript.Drag();
		float timeConstant = 1f/drag;

		// Distance under drag proportional to speed squared: ln(1 + k*v*t)/k; for k = 0.1, v = 10,
		// t = 1 this is 10*ln 2, about 6.9.
		return timeConstant * Mathf.Log(drag * flightTime * currentSpeed + 1);
	}
	
	public bool SafeToJump() {
		RaycastHit front = obstacles.FrontObstacleRaycastHit();
		if(front.collider != null && front.collider.tag == "Arena Wall")
			return false;
		
		// Flight time is up and down at the jumping speed, so twice the rise time.
		float t = 2f*BikeScript.maxJumpHeight/bikeScript.JumpingSpeed(); //normally, but may change with power-ups
		float distanceTraveled = FlightDistance(bikeScript.Speed(), t);
		float extraDistance = FlightDistance(bikeScript.Speed(), 2*t);
		
		// The distance covered in two flight times, less the bike length, sets how far ahead
		// obstacles are looked for.
		float extraClearance = extraDistance-BikeScript.Length();
		if(extraClearance <= 0)
			return false; //Not enough clearance to jump (doesn't fit want I can just keep going straight)
		
		RaycastHit[] hits = obstacles.FrontRaycastHitBrochette(extraClearance);
		if(hits.Length == 0)
			return false; //Nothing in my way; why would I jump?
		
		foreach(RaycastHit rh in hits){
			if(rh.collider.tag == "Arena Wall")
				return false; //wall in the way
			// Gap between the landing point and the obstacle, measured from the bike's middle;
			// every hit must lie within three quarters of a bike length of it.
			float distance = Mathf.Abs(distanceTraveled - rh.distance - BikeScript.Length()/2f);
			//threshold where agent makes a close call distance. [0,1)
			if(distance > BikeScript.Length()*0.75f){
				return false; //It hits the ground before an obstacle
			}
		}
		
		return true;
	}
	
	#endregion
	#region running functions
	
	/// <summary>
	/// Currently updates all the real-time calculations done in this script.
	/// (e.g. finding the closest moving object). Should notbe called more
	/// than once per update, since it is relatively slow.
	/// </summary>
	public void Update(){
		lastLeftDistance = obstacles.LeftObstacleDistance();
		lastRightDistance = obstacles.RightObstacleDistance();
		// The singleton is fetched lazily and kept in a static shared by all detectors.
		if(movingObstaclesDetector == null){
			movingObstaclesDetector = AySingleton<MovingObstaclesDetector>.instance;
		}
		
		movingObstaclesDetector.BuildAnalysis(bikeScript, ref curObstacleInfo);
	}

	public	bool DangerInFront(){
		float distToDanger = DistanceToDanger(Direction.FRONT);
		
		//Just change the threshold
		return (distToDanger - 1.5f*Time.deltaTime*bikeScript.Speed() < diffParameters.frontChickenDistance);
	}	
	#endregion

	#endregion

	#region Moving obstacles detector singleton

	private static MovingObstaclesDetector movingObstaclesDetector;
	#endregion
}
