/*
 * Moves the object in a straight line from BeginProjectile until EndProjectile stops it.
 */
using UnityEngine;

/**
 * An AyProjectile is an object that moves in a straight line.
 * 
 */
public class AyProjectile : MonoBehaviour {

	private bool projectileEnabled = false;

	private Vector3 direction;
	private float speed;

	private Transform myTransform;
	protected virtual void Start() {
		myTransform = transform;
	}
	
	public virtual void Update () {
		if (projectileEnabled) {
			// Scaled by Time.deltaTime, so speed is units per second.
			myTransform.position += direction * speed * Time.deltaTime;
		}
	}

	public void BeginProjectile(Vector3 newDirection, float newSpeed) {
		direction = newDirection;
		// Normalizing means only newSpeed sets the pace; e.g. (3,4,0) becomes (0.6,0.8,0).
		direction.Normalize();
		speed = newSpeed;
		projectileEnabled = true;
	}

	public void EndProjectile() {
		projectileEnabled = false;
	}
}
