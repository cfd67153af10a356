/*
 * Serializable component whose public Main method has an empty body.
 */
using UnityEngine;

[System.Serializable]
public class ScreenCapture : MonoBehaviour {
	
	public void Main()
	{
	}
}
