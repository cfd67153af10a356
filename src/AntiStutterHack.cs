using UnityEngine;

//this script is used simply to play sound on every level
[System.Serializable]
public class AntiStutterHack : MonoBehaviour {
	public AudioClip[] soundsToPlayOnLoad;
	
	public void Start()
	{
		// Each clip is played once on start through the object's AudioSource.
		for(int i = 0, length = soundsToPlayOnLoad.Length; i < length; i++)
		{
			audio.PlayOneShot(soundsToPlayOnLoad[i]);
		}
	}
}
