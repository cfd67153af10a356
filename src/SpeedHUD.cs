/*
 * Start waits one frame at a time until a moderator is assigned. It then tints both texts with the
 * first player's halved color and finds the bike through the first remaining human's camera
 * target. Update shows twice the bike speed, rounded, so a speed of 12.3 shows 25.
 */
using UnityEngine;
using System.Collections;

public class SpeedHUD : MonoBehaviour {	
	public SpriteText speedValue;
    public SpriteText speedValueStatic;
	
	private BikeScript bikeScript;
	public GameModerator moderator;
	private GameObject human;
	// Use this for initialization
	IEnumerator Start() {
		// If the component is disabled when Start runs, bikeScript stays null and Update never
		// writes the speed.
		if( this.enabled)
		{
			while ( moderator == null)
			{
				yield return null;
			}
            Color playerColor = (Color)GameModerator.colorMap[AySingleton<GameMode>.instance.firstPlayer.color];
            AyUtil.HalfColor(ref playerColor);

            speedValue.Color = playerColor;
            speedValueStatic.Color = playerColor;
			
			human = moderator.humansLeft[0].GetComponent<CameraScript>().target;
			bikeScript = human.GetComponent<BikeScript>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if ( bikeScript != null)
		{
			int speed = (int)(Mathf.Round(bikeScript.speed * 2));
			speedValue.Text = speed.ToString();
		}
	}
}
