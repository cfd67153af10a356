/*
 * Orbits the camera around the vertical axis at a fixed height and turns it gradually toward a
 * point supplied by the scene's GameModerator. Start sets the first orbit position and aim. Update
 * then advances the orbit angle and eases the rotation toward that point every frame.
 */
using UnityEngine;

[System.Serializable]
public class HoveringCamera : MonoBehaviour {
	public float radius = 30;
	public float rotationSpeed = 0.5f;
	public float altitude = 10;

	// Use this for initialization
	public void Start () {
		// Puts the camera on the diagonal where x equals z, so its horizontal distance from the
		// origin equals radius; with radius 30 both x and z are about 21.21.
		transform.position = new Vector3(radius * Mathf.Sqrt(.5f), altitude, radius * Mathf.Sqrt(.5f));
		transform.LookAt(new Vector3());
	}
	
	// Update is called once per frame
	public void Update () {
		float x = this.transform.position.x;
		float z = this.transform.position.z;
		// Rotates (x, z) about the y axis by deltaTime * rotationSpeed radians, which keeps the
		// horizontal distance from the origin; at speed 0.5 and 60 fps each step is about 0.0083
		// rad.
		float newx = Mathf.Cos (Time.deltaTime  * rotationSpeed) * x 
			- Mathf.Sin (Time.deltaTime * rotationSpeed) * z;
		float newz = Mathf.Sin (Time.deltaTime  * rotationSpeed) * x 
			+ Mathf.Cos (Time.deltaTime * rotationSpeed) * z;
		this.transform.position = new Vector3 (newx, this.transform.position.y, this.transform.position.z);
		this.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y, newz);
		// Looks up the object named Moderator on every frame.
		GameModerator gameMod = GameObject.Find ("Moderator").GetComponent (typeof(GameModerator)) as GameModerator;
		Vector3 towardsCenterOfRace = gameMod.CenterOfAttention () - this.transform.position;
		Quaternion towardsCenterOfRace_rot = Quaternion.LookRotation (towardsCenterOfRace);
		Quaternion curr_rot = this.transform.rotation;
		// A slerp factor of deltaTime covers only a small fraction of the remaining turn each
		// frame (about 1/60 at 60 fps), so the view eases toward the target instead of snapping.
		this.transform.rotation = Quaternion.Slerp (curr_rot, towardsCenterOfRace_rot, Time.deltaTime);
	}

}
