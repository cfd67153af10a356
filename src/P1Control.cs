/*
 * Turns player-one buttons into BikeScript actions on every frame in which the game is not paused.
 * Start makes the camera that follows this bike render layer 15 and moves its effects object onto
 * that layer. Left, right and, on a flipped bike, jump and duck act once per press: a flag is set
 * on press and cleared on release, so holding a button does not repeat the action. On an unflipped
 * bike, jump is read as an axis instead.
 */
using UnityEngine;

[System.Serializable]
public class P1Control : MonoBehaviour {
	public BikeScript bikeScript;
	bool leftControl = false;
	bool rightControl = false;
	bool heightControl = false;
	public bool is_on_top = false;
	public bool two_player = false;
	// Use this for initialization
	public void Start () {
		bikeScript = GetComponent(typeof(BikeScript)) as BikeScript;
		CameraScript[] cameras = (CameraScript[])GameObject.FindObjectsOfType(typeof(CameraScript));
		foreach(CameraScript camscript in cameras)
		{
			if(camscript.target == bikeScript.gameObject)
			{
				// OR-ing in bit 15 adds layer 15 to the culling mask and keeps the layers already
				// shown.
				camscript.camera.cullingMask |= 1<<15;
				camscript.cameraEffects.gameObject.layer = 15;
			}
		}
	}
	public void ControlBike() {
		
		//turning controls
		
		if (leftControl) {
				if (Input.GetButtonUp("P1Left")) {
						leftControl = false;
				}
		}
		else {
				if (Input.GetButtonDown("P1Left")) {
						leftControl = true;
						bikeScript.TurnLeft();
				}
		}
		if (rightControl) {
				if (Input.GetButtonUp("P1Right")) {
						rightControl = false;
				}
		}
		else {
				if (Input.GetButtonDown("P1Right")) {
						rightControl = true;
						bikeScript.TurnRight();
				}
		}
		
		
		//height controls
		
		if (bikeScript.flipped) {
				// Jump and duck share one flag, so after either is pressed neither fires again
				// until one of the two is released.
				if (heightControl) {
						if (Input.GetButtonUp("P1Jump")) {
								heightControl = false;
						}
						if (Input.GetButtonUp("P1Duck")) {
								heightControl = false;
						}
				}
				else {
						if (Input.GetButtonDown("P1Jump")) {
								heightControl = true;
								bikeScript.Jump();
						}
						if (Input.GetButtonDown("P1Duck")) {
								heightControl = true;
								bikeScript.Duck();
						}
				}
		}
		else {
				// GetAxis stays nonzero while the input is held, so Jump can be called on many
				// frames in a row.
				if (Input.GetAxis("P1Jump") != 0) {
						bikeScript.Jump();
				}
		}
		
		if (Input.GetButtonDown("P1Fire")) {
				bikeScript.powerups.UseFirstPowerUp();
		}
	}

	// Update is called once per frame
	public void Update () {
		// A time scale of zero, as when paused, skips all input handling, including clearing the
		// press flags.
		if (Time.timeScale > 0) {
				ControlBike();
		}
	}
}
