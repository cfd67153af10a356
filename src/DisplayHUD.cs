/*
 * Sets up the in-game HUD for a match: Initialize hands the moderator to the time display, lines
 * the kills and time readouts up on the left screen edge, links the powerup indicator to the first
 * player's powerups when there is one, and removes the survival display in challenge mode.
 */
using UnityEngine;

public class DisplayHUD : MonoBehaviour 
{
	public KillsHUD killsHud;
	public TimeHUD timeHud;
	public SurvivalModeHUD survivalHud;
	public PowerupIndicator powerupIndicator;
	public TutorialMessageBox tutorialBox;
	
	public void Initialize(GameModerator moderator, GameMode gameMode)
	{
		// Either argument being null logs an error and leaves every HUD piece unconfigured.
		if(moderator == null || gameMode == null)
		{
			Debug.LogError("displayHUD not initialized properly");
			return;
		}

		AyEZGUI ezGui = AySingleton<AyEZGUI>.instance;

		timeHud.moderator = moderator;

		GameMode.Name gameModeName = gameMode.GetGameModeName();

		ezGui.PositionEdgeItem(killsHud.transform, AyEZGUI.Side.LEFT, 1.5f);
		ezGui.PositionEdgeItem(timeHud.transform, AyEZGUI.Side.LEFT, 1.5f);

		// Online, the players' bikes come after the loader's packet, so there is no first player yet.
		if (moderator.firstPlayerInfo != null)
			powerupIndicator.SetPlayerPowerups(moderator.firstPlayerInfo.bikeScript.gameObject.GetComponent<UsesPowerups>());
		

		if (gameModeName == GameMode.Name.CHALLENGE) {
			survivalHud.DestroyObject();
		}
	}
	
	/// <summary>
	/// Shows or hides only the score and time text renderers; the other HUD parts keep their state.
	/// </summary>
	public void ItemsRenderer(bool visible) {
		killsHud.scoreText.renderer.enabled = visible;		
		timeHud.timeText.renderer.enabled = visible;
	}
}
