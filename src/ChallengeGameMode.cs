/*
 * Sets up challenge mode: it supplies a ChallengeLevelProgression, sends bike selection on to
 * arena selection, and fills arena settings from that progression and saved highscores.
 */
using UnityEngine;

public class ChallengeGameMode : TelvetroGameMode
{
	protected override LevelProgression BuildLevelProgression()
	{
		return new ChallengeLevelProgression();
	}
	
	public override BikeSelectionPhase.Settings BuildBikeSelectionSettings()
	{
		return new BikeSelectionPhase.Settings(){
			nextPanel =  MasterPanelManager.Panel.ARENA_SELECT,
			nextButtonString = "Next"
		};
	}
	
	public override ArenaSelectionScreen.Settings BuildArenaSettings()
	{
		ArenaSelectionScreen.Settings settings = base.BuildArenaSettings();
		
		settings.lastUnlockedArenaIndex = challengeProgression.GetLastUnlockedArenaIndex();
		
		for(int i=0; i<settings.arenas.Count; i++)
		{
			// Highscores are looked up by list position, so arena i must match level i in
			// ChHighscores.
			settings.arenas[i].highscore = ChHighscores.instance.GetHighscoreForLevel(i);
		}
		
		return settings;
	}
	
	public override GameMode.Name GetGameModeName()
	{
		return GameMode.Name.CHALLENGE;
	}
	
	public ChallengeLevelProgression challengeProgression
	{
		// Yields null through the as-cast when progression is not a ChallengeLevelProgression.
		get{ return progression as ChallengeLevelProgression; }
	}
	
}
