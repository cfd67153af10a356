using UnityEngine;

/// <summary>
/// "TV static" on this object's renderer for a while: the renderer flickers on and off every
/// flickerInterval seconds until the time runs out or StopStatic is called, then it is shown or hidden
/// as it was before. Without a renderer only the time counts down.
/// </summary>
[System.Serializable]
public class StaticAnimator : MonoBehaviour {
	public bool playing = false;
	public float staticTimeRemaining = 0.0f;
	public float flickerInterval = 0.05f;

	private Renderer target;
	private bool wasEnabled = true;
	private bool shown = true;
	private float elapsed;

	public void Awake () {
		// A copy of an object caught mid-static carries on, and ends visible.
		if (playing) {
			target = renderer;
			wasEnabled = true;
			shown = target != null && target.enabled;
		}
	}

	public void StartStatic (float seconds) {
		// Nothing left to play (e.g. a wall piece split off a wall without static).
		if (seconds <= 0.0f) {
			return;
		}
		if (!playing) {
			target = renderer;
			if (target != null) {
				wasEnabled = target.enabled;
				shown = wasEnabled;
			}
			elapsed = 0.0f;
			playing = true;
		}
		// A shorter request does not cut a longer static short (walls ask again every frame while they sink).
		staticTimeRemaining = Mathf.Max(staticTimeRemaining, seconds);
	}

	public void StopStatic () {
		if (playing && target != null) {
			target.enabled = wasEnabled;
		}
		playing = false;
		staticTimeRemaining = 0.0f;
	}

	public void Update () {
		if (!playing) {
			return;
		}
		
		staticTimeRemaining -= Time.deltaTime;
		if (staticTimeRemaining <= 0.0f) {
			StopStatic();
			return;
		}
		
		if (target == null) {
			return;
		}
		
		// Someone else showed or hid the renderer, or switched off the object this one hangs from
		// (a blown-up bike: Unity 3 keeps its children running): their say wins, so the static ends
		// and leaves the renderer alone.
		if (target.enabled != shown || !ParentsActive()) {
			playing = false;
			staticTimeRemaining = 0.0f;
			return;
		}
		
		elapsed += Time.deltaTime;
		// Hidden for the first interval, shown for the next, and so on.
		shown = Mathf.FloorToInt(elapsed / Mathf.Max(flickerInterval, 0.001f)) % 2 == 1;
		target.enabled = shown;
	}

	private bool ParentsActive () {
		for (Transform t = transform.parent; t != null; t = t.parent) {
			if (!t.gameObject.active) {
				return false;
			}
		}
		return true;
	}
}
