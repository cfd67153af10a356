/*
 * Shared tuning values: base speed, acceleration and jump speed, the bike colour names and the
 * number of starting lives.
 */
using UnityEngine;

[System.Serializable]
public class LSConstants {
	public const float baseMaximumSpeed = 55.5f;
	public const float baseAcceleration = 3.8f;
	public const float baseJumpSpeed = 27.2f;
	
	[System.NonSerialized]
	public static string[] allBikeColors = {"Pink", "Green", "Yellow", "Blue"};
	
	[System.NonSerialized]
	public static int NumOfStartingLives = 6;
}
