using UnityEngine;

/// <summary>
/// Marks an object for the AI's rays: AIPlayer3 heads for an attracting beacon seen between
/// minAttractDistance and maxAttractDistance, and turns away from a repelling one closer than
/// startRepelDistance (a quarter of it on the sides).
/// </summary>
[System.Serializable]
public class Beacon : MonoBehaviour {
	public bool attractsAI = true;
	public bool repelsAI = false;
	public float minAttractDistance = 2.0f;
	public float maxAttractDistance = 30.0f;
	public float startRepelDistance = 10.0f;
}
