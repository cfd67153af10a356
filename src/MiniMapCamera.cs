/*
 * Sets the screen rectangle and pose of a minimap camera. The view is either fixed, top-down or
 * isometric, over the world origin, or it follows a target object. Start picks the pixel rectangle
 * from the twoPlayer and top flags and places the camera. Update then re-places it every frame
 * from trackTarget and target, so the pose set in Start holds only until the first Update.
 */
using UnityEngine;

[System.Serializable]
public class MiniMapCamera : MonoBehaviour {
	public bool trackTarget = false;
	public GameObject target;
	public bool isometric = false;
	public int width = 160;
	public int height = 160;
	public bool twoPlayer = false;
	public bool top = true;

	// Use this for initialization
	public void Start () {
		// Two-player mode raises the top view by half the screen height and the bottom view by
		// half the height minus 214.12 pixels, and single-player adds nothing; with a 768-pixel
		// screen, top gives 384 and bottom 169.88.
		float offset = twoPlayer ? top ? Screen.height/2 : Screen.height/2 - 193 - 21.12f : 0;
		// Centres the rectangle horizontally; Screen.width/2 and width/2 are integer divisions, so
		// odd sizes lose half a pixel.
		camera.pixelRect = new Rect(Screen.width/2 - width/2, 42.24f + offset, width, height);
		if(isometric)
		{
			// The top and bottom isometric cameras sit on opposite sides of the z axis, and their
			// angles differ by 180 degrees in yaw and roll so that each tilts down toward the
			// origin from its own side.
			transform.position = new Vector3(-0.0557f,212.7975f,top ? 72.86291f : -72.86291f);
			Vector3 newEuler = top ? new Vector3(76.97168f,-180f,-180f) : new Vector3(76.97168f,0,0);
			Quaternion newRot = transform.rotation;
			newRot.eulerAngles = newEuler;
			transform.rotation = newRot;
		}
		else
		{
			transform.position = new Vector3(-0.0557f,10f,-2.34185f);
			Vector3 newEuler2 = new Vector3(90f,180f,0);
			Quaternion newRot2 = transform.rotation;
			newRot2.eulerAngles = newEuler2;
			transform.rotation = newRot2;
		}
	}
	
	// Update is called once per frame
	public void Update () {
		// Tracking needs both a target and the flag; otherwise the fixed pose is used with a wider
		// field of view, 65 instead of 55.
		if(target != null && trackTarget)
		{
			camera.fieldOfView = 55;
			if(isometric)
			{
				// Keeps the isometric angles but offsets the camera from the target, so the target
				// stays at the same place in the frame.
				transform.position = target.transform.position + new Vector3(-0.0557f,212.7975f,top ? 75.98367f : -75.98367f);
				Vector3 newEuler = top ? new Vector3(76.97168f,-180f,-180f) : new Vector3(76.97168f,0,0);
				Quaternion newRot = transform.rotation;
				newRot.eulerAngles = newEuler;
				transform.rotation = newRot;
			}
			else
			{
				// A pitch of 90 degrees looks straight down from 10 units above the target.
				transform.position = target.transform.position + new Vector3(-0.0557f,10f,-2.34185f);
				Vector3 newEuler2 = new Vector3(90f,180f,0);
				Quaternion newRot2 = transform.rotation;
				newRot2.eulerAngles = newEuler2;
				transform.rotation = newRot2;
			}
		}
		else
		{
			camera.fieldOfView = 65;
			if(isometric)
			{
				transform.position = new Vector3(-0.0557f,212.7975f,top ? 75.98367f : -75.98367f);
				Vector3 newEuler = top ? new Vector3(76.97168f,-180f,-180f) : new Vector3(76.97168f,0,0);
				Quaternion newRot = transform.rotation;
				newRot.eulerAngles = newEuler;
				transform.rotation = newRot;
			}
			else
			{
				transform.position = new Vector3(-0.0557f,10f,-2.34185f);
				Vector3 newEuler2 = new Vector3(90f,180f,0);
				Quaternion newRot2 = transform.rotation;
				newRot2.eulerAngles = newEuler2;
				transform.rotation = newRot2;
			}
		}
	}
}
