using UnityEngine;

/// <summary>
/// The Update body is empty, so this component has no effect.
/// </summary>
public class DupicateText : MonoBehaviour {
	//uses first spriteText in textPrefab to origin from
	public GameObject textPrefab;
	
    Vector3 gameObjectOrientation;

	// Update is called once per frame
	void Update () {
	

		
	}
}
