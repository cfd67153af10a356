using UnityEngine;

/// <summary>
/// Chase camera of one human bike. It sits behind and above the target along the bike's heading and
/// eases after it; with no target (the bike blew up) it stays where it is.
/// </summary>
[System.Serializable]
public class CameraScript : MonoBehaviour {
	public GameObject target;
	public CameraEffects cameraEffects;
	public ScoreManager scoreManager;
	public bool isTwoPlayer = false;
	public bool isUpsideDown = false;
	// Set by the bike for a big jump or a flip; the camera plays one hop and clears it.
	public bool jumping = false;

	public float distance = 7.0f;
	public float height = 3.0f;
	public float lookAhead = 6.0f;
	public float lookHeight = 0.5f;
	public float positionDamping = 8.0f;
	public float rotationDamping = 6.0f;
	// Split screen halves the view's height, so the camera pulls back to keep the same room around the bike.
	public float twoPlayerZoomOut = 1.3f;
	public float hopHeight = 2.5f;
	public float hopDuration = 0.6f;

	private GameObject followed;
	private Quaternion viewRotation = Quaternion.identity;
	private float hopTime = -1.0f;

	public void Awake () {
		// The effects live on the camera object itself (or, failing that, below it).
		if (cameraEffects == null) {
			cameraEffects = GetComponentInChildren<CameraEffects>();
		}
	}

	public void Start () {
		if (target != null) {
			Follow(true);
		}
	}

	// After the bikes have moved this frame.
	public void LateUpdate () {
		if (jumping) {
			jumping = false;
			hopTime = 0.0f;
		}
		
		// Frozen: nothing to follow, so the last view stays.
		if (target == null) {
			return;
		}
		
		// A new target is picked up at once instead of swinging over from wherever the camera was.
		Follow(target != followed);
	}

	private void Follow (bool snap) {
		followed = target;
		Transform t = target.transform;
		
		// The heading on the floor; a flipped bike still points its forward axis along the floor.
		Vector3 heading = t.forward;
		heading.y = 0.0f;
		if (heading.sqrMagnitude < 0.0001f) {
			heading = Vector3.forward;
		}
		heading.Normalize();
		
		float zoom = isTwoPlayer ? twoPlayerZoomOut : 1.0f;
		float hop = 0.0f;
		if (hopTime >= 0.0f) {
			hopTime += Time.deltaTime;
			if (hopTime >= hopDuration) {
				hopTime = -1.0f;
			}
			else {
				// Up and down again over hopDuration, highest half way through.
				hop = Mathf.Sin(Mathf.PI * hopTime / hopDuration) * hopHeight;
			}
		}
		
		Vector3 wantedPosition = t.position - heading * (distance * zoom) + Vector3.up * (height * zoom + hop);
		Vector3 lookPoint = t.position + heading * lookAhead + Vector3.up * lookHeight;
		Vector3 lookDirection = lookPoint - wantedPosition;
		Quaternion wantedRotation = lookDirection.sqrMagnitude > 0.0001f ? Quaternion.LookRotation(lookDirection) : viewRotation;
		
		if (snap) {
			transform.position = wantedPosition;
			viewRotation = wantedRotation;
		}
		else {
			// deltaTime times the damping as the fraction eases the camera in like HoveringCamera does,
			// and a paused game (time scale 0) holds it still.
			transform.position = Vector3.Lerp(transform.position, wantedPosition, Time.deltaTime * positionDamping);
			viewRotation = Quaternion.Slerp(viewRotation, wantedRotation, Time.deltaTime * rotationDamping);
		}
		
		// The player on the other side of the device sees the view rolled half a turn.
		transform.rotation = isUpsideDown ? viewRotation * Quaternion.Euler(0, 0, 180.0f) : viewRotation;
	}
}
