/*
 * Keeps a shared list of registered moving obstacles and, for one bike, reduces it to the nearest
 * intersection distance toward front, left and right. SingletonAwake creates the list before
 * AddObstacle can be used; BuildAnalysis asks every obstacle per direction and writes the minima
 * into a caller-owned Results. Loading a level empties the list, so obstacles must register again.
 */
using System.Collections.Generic;

using UnityEngine;

public class MovingObstaclesDetector : AySingleton<MovingObstaclesDetector> {
	public struct Results {
		public float leftDistance;
		public float frontDistance;
		public float rightDistance;

		public float GetDistanceForDirection(DangerDetector.Direction dir) {
			switch(dir){
			case DangerDetector.Direction.LEFT:
				return leftDistance;
			case DangerDetector.Direction.RIGHT:
				return rightDistance;
			default:
				// FRONT and any other value fall through to frontDistance.
				return frontDistance;
			}
		}
	}

	public interface MovingObstacle {
		float FindIntersectionDistance(BikeScript bike, DangerDetector.Direction dir);
	}

	/// <summary>
	/// Stands for no moving obstacle in a direction, so any real distance wins the minimum against
	/// it.
	/// </summary>
	private const float maxVal = float.MaxValue;

	private List<MovingObstacle> obstacles;

	#region interface

	protected override void SingletonAwake() {
		obstacles = new List<MovingObstacle>(6); //arbitrary, somewhat reasonable number. It's only an intial guess
	}

	public void AddObstacle(MovingObstacle obstacle) {
		obstacles.Add(obstacle);
	}

	/// <summary>
	/// Writes through ref into the caller's struct, which is reused each call rather than returned.
	/// </summary>
	public void BuildAnalysis(BikeScript bike, ref Results obstacleDistances) {
		obstacleDistances.frontDistance = FindDistanceForDirection(bike, DangerDetector.Direction.FRONT);
		obstacleDistances.leftDistance = FindDistanceForDirection(bike, DangerDetector.Direction.LEFT);
		obstacleDistances.rightDistance = FindDistanceForDirection(bike, DangerDetector.Direction.RIGHT);
	}


	private float FindDistanceForDirection(BikeScript bike, DangerDetector.Direction dir) {
		float min = maxVal;
		float distance;
		foreach(MovingObstacle obstacle in obstacles) {
			distance = obstacle.FindIntersectionDistance(bike, dir);
			// With no obstacles the loop is skipped and maxVal is returned; distances 8 and 3 give
			// 3.
			min = (min < distance) ? min : distance;
		}
		return min;
	}
	/// <summary>
	/// Raises the level was loaded event.
	/// </summary>
	void OnLevelWasLoaded() {
		if(obstacles != null) {
			obstacles.Clear();
		}
	}
	#endregion
}
