/*
 * Handles player-two input the same way as player one, but reads the P2 buttons and gives the
 * camera that follows this bike layer 16. It has no fire or power-up input. Turn, jump and duck
 * presses act once until release, and an unflipped bike jumps on every frame the jump axis is
 * nonzero.
 */
using UnityEngine;

[System.Serializable]
public class P2Control : MonoBehaviour {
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
				// OR-ing in bit 16 adds layer 16 and keeps the existing layers.
				camscript.camera.cullingMask |= 1<<16;
				camscript.cameraEffects.gameObject.layer = 16;
			}
		}
	}
	public void ControlBike() {
		
		//turning controls
		
		if (leftControl) {
				if (Input.GetButtonUp("P2Left")) {
						leftControl = false;
				}
		}
		else {
				if (Input.GetButtonDown("P2Left")) {
						leftControl = true;
						bikeScript.TurnLeft();
				}
		}
		if (rightControl) {
				if (Input.GetButtonUp("P2Right")) {
						rightControl = false;
				}
		}
		else {
				if (Input.GetButtonDown("P2Right")) {
						rightControl = true;
						bikeScript.TurnRight();
				}
		}
		
		
		//height controls
		
		if (bikeScript.flipped) {
				// One flag covers both jump and duck, so either release re-arms both.
				if (heightControl) {
						if (Input.GetButtonUp("P2Jump")) {
								heightControl = false;
						}
						if (Input.GetButtonUp("P2Duck")) {
								heightControl = false;
						}
				}
				else {
						if (Input.GetButtonDown("P2Jump")) {
								heightControl = true;
								bikeScript.Jump();
						}
						if (Input.GetButtonDown("P2Duck")) {
								heightControl = true;
								bikeScript.Duck();
						}
				}
		}
		else {
				// Axis input repeats Jump on each frame it is held.
				if (Input.GetAxis("P2Jump") != 0) {
						bikeScript.Jump();
				}
		}
	}

	// Update is called once per frame
	public void Update () {
		// With timeScale at zero, no input is read or cleared.
		if (Time.timeScale > 0) {
				ControlBike();
		}
	}
}
