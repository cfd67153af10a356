/*
 * On start, if the loaded level index equals Constants.ArenaScene or Constants.BikeScene, disables
 * every listed behaviour, renderer and audio source; in any other level they are left as they are.
 */
using UnityEngine;

[System.Serializable]
public class DisableInSelectionScreen : MonoBehaviour {
	//objects that get disabled in selection screen only
	public MonoBehaviour[] objs;
	public Renderer[] renderers;
	public AudioSource[] audiosrcs;
	
	public void Start()
	{
		if(Application.loadedLevel == Constants.ArenaScene || Application.loadedLevel == Constants.BikeScene)
		{
			for(int i = 0, length = objs.Length; i < length; i++)
			{
				objs[i].enabled = false;
			}
			
			for(int i = 0, length = renderers.Length; i < length; i++)
			{
				renderers[i].enabled = false;
			}
			
			for(int i = 0, length = audiosrcs.Length; i < length; i++)
			{
				audiosrcs[i].enabled = false;
			}
		}
	}
}
