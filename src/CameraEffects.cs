using UnityEngine;

/// <summary>
/// Speed feedback on the player camera: the field of view widens as the bike speeds up and snaps back
/// when it stops or blows up. A star-streak particle emitter on the camera, if there is one, streams
/// faster with the speed.
/// </summary>
[System.Serializable]
public class CameraEffects : MonoBehaviour {
	public bool starStreaks = true;
	public int numStars = 50;
	// Degrees added to the camera's own field of view at fullEffectSpeed and above.
	public float maxExtraFOV = 25.0f;
	public float fullEffectSpeed = 100.0f;
	public float fovDamping = 5.0f;

	private bool initialized = false;
	private float baseFOV = 60.0f;
	private ParticleEmitter stars;

	// The camera's own field of view is the narrow end, read the first time it is needed.
	private void Initialize () {
		initialized = true;
		if (camera != null) {
			baseFOV = camera.fieldOfView;
		}
		stars = GetComponentInChildren<ParticleEmitter>();
	}

	public void SetFOV (float speed) {
		if (!initialized) {
			Initialize();
		}
		
		// 0 (the bike died) and 0.1 (blown up, or crawling) snap straight back to the normal view.
		bool stopped = speed <= 0.1f;
		float fraction = stopped ? 0.0f : Mathf.Clamp01(speed / fullEffectSpeed);
		
		if (camera != null) {
			float wanted = baseFOV + maxExtraFOV * fraction;
			camera.fieldOfView = stopped ? wanted : Mathf.Lerp(camera.fieldOfView, wanted, Time.deltaTime * fovDamping);
		}
		
		if (stars != null) {
			stars.emit = starStreaks && fraction > 0.0f;
			stars.maxEmission = numStars * fraction;
			stars.minEmission = stars.maxEmission * 0.6f;
		}
	}
}
