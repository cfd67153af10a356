using UnityEngine;

/// <summary>
/// Marks an area where RandomSpawnZone may not drop an obstacle: the bounds of this object's collider,
/// or just its position when it has none.
/// </summary>
[System.Serializable]
public class DoNotSpawnOnThis : MonoBehaviour {

	// False when a sphere of radius around position touches the area.
	public bool CanSpawnHere (Vector3 position, float radius) {
		radius = Mathf.Max(radius, 0.0f);
		Vector3 closest = transform.position;
		if (collider != null) {
			// The point of the box nearest the sphere's centre.
			Bounds bounds = collider.bounds;
			Vector3 min = bounds.min, max = bounds.max;
			closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x),
				Mathf.Clamp(position.y, min.y, max.y),
				Mathf.Clamp(position.z, min.z, max.z));
		}
		return (position - closest).sqrMagnitude > radius * radius;
	}
}
