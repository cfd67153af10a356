/*
 * Keeps this object on a target's position every frame, optionally matching its rotation as well.
 */
using UnityEngine;

public class AyFollower : MonoBehaviour {

	public bool followRotation = false;

	private Transform objTransform;
	private Transform myTransform;

	public GameObject following { set { objTransform = value.transform; } }

	void Start() {
		myTransform = transform;
	}

	void Update () {
		// Without a target, Update does nothing.
		if (objTransform != null) {
			myTransform.position = objTransform.position;
			if (followRotation) {
				myTransform.rotation = objTransform.rotation;
			}
		}
	}
}
