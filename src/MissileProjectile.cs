/*
 * Projectile that destroys itself three seconds after Start or as soon as it enters any trigger
 * collider.
 */
using UnityEngine;

public class MissileProjectile : AyProjectile {
	private float timeLeft;
	
	protected override void Start() {
		base.Start();
		timeLeft = 3.0f;
	}
	
	// Update position and see if hit target
	public override void Update () {
		base.Update();
		
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0) {
			Destroy(gameObject);
		}
    }
	
	public void OnTriggerEnter(Collider obj) {
		Destroy(gameObject);
	}
}
