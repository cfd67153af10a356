/*
 * Destroys its own GameObject during Awake, as soon as the object loads.
 */
using UnityEngine;

[System.Serializable]
public class AutoDestroy : MonoBehaviour {
	
	public void Awake()
	{
		Destroy(this.gameObject);
	}
}
