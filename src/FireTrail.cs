using UnityEngine;

/// <summary>
/// Coloured smoke/fire particles. BeginTrail either streams them behind a bike for a number of seconds
/// (the smoke power-up) or lets off one puff where this object stands (a wall breaking); afterwards the
/// object waits for its last particles to burn out and destroys itself.
/// </summary>
[System.Serializable]
public class FireTrail : MonoBehaviour {
	// Seconds the object stays after the trail when it has no emitter to ask how long particles live.
	public float fadeTime = 1.0f;

	private BikeScript bike;
	private bool following;
	private bool running = false;
	private bool burst;
	private bool burstPending;
	private float timeLeft;
	private float toEmit;

	public void BeginTrail (BikeScript bike, float length, Color color, bool burst) {
		this.bike = bike;
		following = !burst && bike != null;
		this.burst = burst;
		burstPending = burst;
		timeLeft = length;
		toEmit = 0.0f;
		running = true;
		
		if (renderer != null && renderer.material != null) {
			Material material = renderer.material;
			// Particle shaders take their colour as _TintColor.
			if (material.HasProperty("_Color") && !material.HasProperty("_TintColor")) {
				material.color = color;
			}
			else {
				material.SetColor("_TintColor", color);
			}
		}
		
		// Particles are let off by hand below, so their number follows this script's clock.
		if (particleEmitter != null) {
			particleEmitter.emit = false;
		}
		
		if (following) {
			transform.position = bike.transform.position;
		}
	}

	// After the bikes have moved this frame.
	public void LateUpdate () {
		if (!running) {
			return;
		}
		ParticleEmitter emitter = particleEmitter;
		
		if (burstPending) {
			// The caller places the object (and tunes the emitter) after BeginTrail, so the puff goes off
			// on the first frame, where the object then is.
			burstPending = false;
			if (emitter != null) {
				emitter.Emit(Mathf.RoundToInt(emitter.maxEmission));
			}
		}
		else if (!burst) {
			if (following) {
				// The bike blew up or is gone: nothing left to trail behind.
				if (bike == null || !bike.gameObject.active) {
					Finish();
					return;
				}
				transform.position = bike.transform.position;
			}
			if (emitter != null) {
				// Emission is particles per second, halfway between the emitter's two settings.
				toEmit += (emitter.minEmission + emitter.maxEmission) * 0.5f * Time.deltaTime;
				int count = Mathf.FloorToInt(toEmit);
				toEmit -= count;
				emitter.Emit(count);
			}
		}
		
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0.0f) {
			Finish();
		}
	}

	private void Finish () {
		running = false;
		ParticleEmitter emitter = particleEmitter;
		Destroy(gameObject, emitter != null ? emitter.maxEnergy : fadeTime);
	}
}
