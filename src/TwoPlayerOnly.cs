using UnityEngine;

// Script to destroy itself if we're only in single player mode.
[System.Serializable]
public class TwoPlayerOnly : MonoBehaviour {

	public void Start()
	{
		// With no GameMode instance the object is kept.
		if(GameMode.instance != null)
		{
			if(!GameMode.instance.settings.isTwoPlayer)
			{
				//if we're not two player, we destroy it
				Destroy(this.gameObject);
			}
		}		
	}
}
