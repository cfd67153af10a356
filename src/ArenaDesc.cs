/*
 * Describes one arena and works out its playable area from a box collider. Awake turns the
 * collider's local box into world-space limits for bikes and a smaller inner area for pickups,
 * then disables the collider. IsBikeInBounds and the spawn-point methods read those limits, so
 * they depend on Awake having run first. Spawn points are drawn at random inside the inner area
 * and redrawn while they fall inside any listed obstacle.
 */
using UnityEngine;
using System;

[Serializable]
public class ArenaDesc : MonoBehaviour {
	public string arenaName;
	public string arenaDescription;
	public float arenaScreenRotation = 45.0f;
	public bool minimapTracking;
	
	public BoxCollider arenaBoundsCollider;
	public Collider[] inBoundsObstacles;
	public int initialNumberOfBitsCapsules;
	
	private Vector3 _lowerBikeBounds;
	private Vector3 _upperBikeBounds;
	       bool     boundsSet = false;
	
	private Vector3 _lowerBitsBounds;
	private Vector3 _upperBitsBounds;
	private Vector3	_sizeBitsBounds;
	private float bitsSpacer = 5.0f;

	// Use this for component initialization
	public void Awake () {
		if (arenaName.Length == 0)
			arenaName = this.name;
		
		boundsSet = false;
		
		// Falls back to a BoxCollider on the same object. With no collider at all, boundsSet stays
		// false and IsBikeInBounds treats every position as in bounds.
		if (arenaBoundsCollider == null)
			arenaBoundsCollider = GetComponent<BoxCollider>();
		if (arenaBoundsCollider != null) {
			float addOnDistance = Mathf.Max(BikeScript.bikeBoxSizeX, BikeScript.bikeBoxSizeZ);
			var arenaCenter = arenaBoundsCollider.center;
			Vector3 addOn = Vector3.zero;
			var arenaSize = arenaBoundsCollider.size;
			// Halving the size gives the half-extents. For example, center (0,0,0) and size
			// (100,10,60) give limits of ±(50,5,30).
			arenaSize.Scale(new Vector3(0.5f,0.5f,0.5f));


			var upperBounds = arenaCenter + arenaSize;
			var lowerBounds = arenaCenter - arenaSize;
			
			var thisTform = this.transform;
			_lowerBikeBounds = thisTform.TransformPoint(lowerBounds); 
			_upperBikeBounds = thisTform.TransformPoint(upperBounds);

			// Pulls the pickup area in by bitsSpacer on x and z only. In the example above, the
			// inner limits become ±(45,5,25).
			var bitsOnlySize = new Vector3(bitsSpacer, 0, bitsSpacer);

			var upper = arenaCenter + (arenaSize - bitsOnlySize);
			var lower = arenaCenter - (arenaSize - bitsOnlySize);
			_lowerBitsBounds = thisTform.TransformPoint(lower);
			_upperBitsBounds = thisTform.TransformPoint(upper);
			_sizeBitsBounds = _upperBitsBounds - _lowerBitsBounds;

			boundsSet = true;
			
			// Make sure colliders don't accidentally show up
			arenaBoundsCollider.enabled = false;
		}
	}
	
	// Use this for initialization
	void Start () {
		// Counts the objects tagged "Coin" already in the scene once everything has woken.
		initialNumberOfBitsCapsules = GameObject.FindGameObjectsWithTag("Coin").Length;
	}
	
	/// <summary>
	/// Checks only x and z, so a bike's height never takes it out of bounds.
	/// </summary>
	public bool IsBikeInBounds(Transform bikeTransform)
	{
		Vector3 bikePosition = bikeTransform.position;
		if (boundsSet) {
			return boundsSet &&
			bikePosition.x <= _upperBikeBounds.x &&
			bikePosition.z <= _upperBikeBounds.z &&
			bikePosition.x >= _lowerBikeBounds.x &&
			bikePosition.z >= _lowerBikeBounds.z;
		} else
			return true;
	}
	
	public Vector3 CalculateBitsSpawnPoint() {
		Vector3 position;
		
		// Keeps drawing until a point lies outside every obstacle's world-space bounding box.
		do {
			position = GenerateRandomInBoundsBitsPoint();
		} while (PointCollidesWithObstacles(ref position));
		return position;
	}
	
	public Vector3 CalculatePowerupSpawnPoint() {
		return CalculateBitsSpawnPoint();
	}
	
	Vector3 GenerateRandomInBoundsBitsPoint ()
	{
		float x, z;

		x = _lowerBitsBounds.x + UnityEngine.Random.value * _sizeBitsBounds.x;
		z = _lowerBitsBounds.z + UnityEngine.Random.value * _sizeBitsBounds.z;
		
		// Each point sits at a fixed height of 1, and only x and z are random.
		return new Vector3(x, 1, z);
	}
	
	private bool PointCollidesWithObstacles(ref Vector3 pt) {
		foreach (Collider obstacle in inBoundsObstacles) {
			if (obstacle.bounds.Contains(pt)) {
				return true;
			}
		}
		return false;
	}

}
