using UnityEngine;

/// <summary>
/// The electric arc between a bike's rear and a nearby wall that shows the wall-proximity acceleration
/// bonus. The bike sets target (a world point) and calls EnableLight or DisableLight every frame; the
/// bolt points itself from its own position at the target, stretched to reach it, and its brightness
/// is the intensity.
/// </summary>
[System.Serializable]
public class LightningBolt : MonoBehaviour {
	public Vector3 target;

	private bool colorRead = false;
	private Color fullColor = Color.white;

	// Hidden from the start: the bike turns it on once it finds a wall close enough.
	public void Awake () {
		if (renderer != null) {
			renderer.enabled = false;
		}
	}

	// intensity runs from 0 (no bonus, nothing to see) to 1 (touching the wall, full brightness).
	public void EnableLight (float intensity) {
		float brightness = Mathf.Clamp01(intensity);
		Renderer boltRenderer = renderer;
		if (boltRenderer == null) {
			return;
		}
		boltRenderer.enabled = brightness > 0.0f;
		if (!boltRenderer.enabled) {
			return;
		}
		
		Material material = boltRenderer.material;
		if (material != null) {
			// The material's own colour is the full brightness.
			if (!colorRead) {
				fullColor = material.HasProperty("_TintColor") ? material.GetColor("_TintColor") : material.color;
				// A tint never set reads as clear; a bolt that could never be seen is no use.
				if (fullColor == Color.clear) {
					fullColor = Color.white;
				}
				colorRead = true;
			}
			Color color = fullColor * brightness;
			if (material.HasProperty("_TintColor")) {
				material.SetColor("_TintColor", color);
			}
			else {
				material.color = color;
			}
		}
		
		Reach();
	}

	public void DisableLight () {
		if (renderer != null) {
			renderer.enabled = false;
		}
	}

	// Turns the bolt's forward axis at the target and scales it along that axis to the distance.
	private void Reach () {
		Vector3 toTarget = target - transform.position;
		float length = toTarget.magnitude;
		if (length < 0.001f) {
			return;
		}
		transform.rotation = Quaternion.LookRotation(toTarget);
		float parentScale = transform.parent != null ? transform.parent.lossyScale.z : 1.0f;
		if (Mathf.Abs(parentScale) < 0.0001f) {
			return;
		}
		Vector3 scale = transform.localScale;
		scale.z = length / parentScale;
		transform.localScale = scale;
	}
}
