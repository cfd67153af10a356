/*
 * Manages challenge mode: a fixed list of levels made of rounds, the lives and the score and bits
 * gathered for the current level, and the highest unlocked level, which is kept in PlayerPrefs.
 * After each round, NormalGameRules calls CalculateOutcome, which spends a life on a loss, then
 * ProcessNewScore, then ProcessOutcome, which advances the round or unlocks a level, then
 * BonusRoundEarned, and finally ProcessHudSettings. ProcessHudSettings picks the results panel and
 * wires its buttons. Those button callbacks either keep the level state and restart the scene, or
 * reset it through SetCurrentLevel first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChallengeLevelProgression : LevelProgression {
	const string unlockedLevelKey = "ChallengeLastUnlockedLevel";
	/// <summary>
	/// Counts down on each lost round; it is reset to the level's startingLives by the constructor
	/// and SetCurrentLevel.
	/// </summary>
	protected int livesLeft;
	/// <summary>
	/// Defaults to 1 when nothing is saved, and only ever grows through ProcessOutcome.
	/// </summary>
	int lastUnlockedLevelIndex;
	/// <summary>
	/// Whole seconds of won rounds in this level; each match time is truncated before it is added.
	/// </summary>
	public int gameTime;

	//used for tracking progression trough the course the course
	int bitsEarnedForLevel;
	LevelScore levelScore;
	/// <summary>
	/// Set when a level win unlocks a new index and cleared by BonusRoundEarned, so replaying an
	/// already unlocked level never earns a bonus.
	/// </summary>
	bool justUnlockedLevel;

	ResultsScreenPanelManager panelManager;

	public ChallengeLevelProgression() : base() {
		lastUnlockedLevelIndex = PlayerPrefs.GetInt(unlockedLevelKey, 1);

		livesLeft = GetCurrentLevel().startingLives;
		levelScore = new LevelScore ();
	}

	/// <summary>
	/// Besides changing level, this clears lives, bits, score and time. NextLevel and RestartLevel
	/// rely on it to start a level fresh.
	/// </summary>
	public override void SetCurrentLevel(int number){
		base.SetCurrentLevel (number);
		livesLeft = GetCurrentLevel().startingLives;

		bitsEarnedForLevel = 0;
		levelScore.Reset ();

		gameTime = 0;
	}

	/// <summary>
	/// The list grows past its initial capacity of 8, because BuildCircuit adds nine levels. The
	/// highscore table is sized afterwards so that its indices match curLevelIndex; Initialize
	/// ignores later calls.
	/// </summary>
	protected override void BuildLevels() {
		levels = new List<Level> (8);
		BuildCircuit (AIPlayer.DifficultySetting.EASY, 0.47f);
		AySingleton<ChHighscores>.instance.Initialize (levels.Count);
	}

	void BuildLevelSeries(int stageIndex, AIPlayer.DifficultySetting difficulty) {

		Level level = null;
		// Builds three levels with starting lives of 3, 2 and 1 and round speeds of 0.4, 0.8 and
		// 1.2. Each level has three rounds numbered 1 to 3.
		for (int i = 1; i <= 3; i++) {
			//level
			level = new Level(stageIndex, 3);
			level.startingLives = 4 - i;

			//rounds
			for (int j = 1; j <= 3; j++) {
				level.rounds.Add(new Round(j, difficulty, 0.4f * i));
			}

			levels.Add(level);
		}
	}

	public override void ProcessNewScore(Outcome outcome, bool playerWon, RoundScore roundScore, int roundTotal) {

		//always put the bits in instantly
		bitsEarnedForLevel += roundScore.bitsEarned;


		if (playerWon) {
			levelScore.AddRound(roundScore);

			if (outcome == Outcome.LEVEL_WON || outcome == Outcome.GAME_WON) {
				AySingleton<ChHighscores>.instance.SubmitNewScore(curLevelIndex, levelScore.CalculateTotalScore());
			}
		}
	}

	/// <summary>
	/// The tutorial is a single round with 0 AI and 1 life. "level 1" has five lives and rounds of
	/// 1, 2 and 3 AI at EASY difficulty.
	/// </summary>
	void BuildCircuit(AIPlayer.DifficultySetting difficulty, float speed) {

		//set the tutorial level
		levels.Add(BuildCircuitLevel(5, 1, "tutorial", ArenaThumbnail.ArenaName.LEVEL1, difficulty, 0.47f, 0));

		//set the first Level (level 1) level
		levels.Add(BuildCircuitLevel(5, 5, "level 1", ArenaThumbnail.ArenaName.LEVEL1, difficulty, 0.47f, 1, 2, 3));

		// Every remaining level uses MEDIUM AI at this speed, with rounds of 1, 2 and 3 AI bikes
		// and three lives.
		float medSpeedd = 0.8f;

		levels.Add(BuildCircuitLevel(17, 3, "icy beach", ArenaThumbnail.ArenaName.ICY_BEACH, AIPlayer.DifficultySetting.MEDIUM, medSpeedd, 1, 2, 3));
		levels.Add(BuildCircuitLevel(0, 3, "the stomp", ArenaThumbnail.ArenaName.STOMP, AIPlayer.DifficultySetting.MEDIUM, medSpeedd, 1, 2, 3));
		levels.Add(BuildCircuitLevel(6, 3, "X", ArenaThumbnail.ArenaName.X, AIPlayer.DifficultySetting.MEDIUM, medSpeedd, 1, 2, 3));
		levels.Add(BuildCircuitLevel(7, 3, "Sandscape", ArenaThumbnail.ArenaName.SPIKE_PIT, AIPlayer.DifficultySetting.MEDIUM, medSpeedd, 1,2,3));
		levels.Add(BuildCircuitLevel(8, 3, "Tower", ArenaThumbnail.ArenaName.TOWER, AIPlayer.DifficultySetting.MEDIUM, medSpeedd, 1,2,3));
		levels.Add(BuildCircuitLevel(9, 3, "Gauntlet", ArenaThumbnail.ArenaName.GAUNTLET, AIPlayer.DifficultySetting.MEDIUM, medSpeedd, 1,2,3));
		levels.Add(BuildCircuitLevel(11, 3, "Jungle", ArenaThumbnail.ArenaName.TEMPLE, AIPlayer.DifficultySetting.MEDIUM, medSpeedd, 1,2,3));
	}

	/// <summary>
	/// Adds one round per entry in aiNumbers, in order, so the number of rounds equals the number
	/// of AI counts passed.
	/// </summary>
	Level BuildCircuitLevel(int stageIndex, int startingLives, string name, ArenaThumbnail.ArenaName image, AIPlayer.DifficultySetting difficulty, float speed, params int[] aiNumbers) {
		Level level = null;
		//level
		level = new Level(stageIndex, 3);
		level.startingLives = startingLives;
		level.name = name;
		level.arenaImageType = image;
		//rounds
		foreach (int numOfAI in aiNumbers) {
			level.rounds.Add(new Round(numOfAI, difficulty, speed));
		}
		return level;
	}

	public int NumOfLives () {
		return livesLeft;
	}

	public int GetLastUnlockedArenaIndex() {
		return lastUnlockedLevelIndex;
	}

	/// <summary>
	/// A lost round, or a win on the last level, changes nothing here. Unlocking example: winning
	/// index 3 while the last unlocked index is 3 saves 4 and sets the flag. Winning index 1 while
	/// 4 is unlocked does nothing.
	/// </summary>
	public override void ProcessOutcome(bool playerWon, Outcome roundOutcome){
		if (roundOutcome == Outcome.ROUND_WON) {
			curRoundIndex++;
			gameTime += (int)GameModerator.GetInstance().timeOfMatch;
		} else if (roundOutcome == Outcome.LEVEL_WON) {
			int next = curLevelIndex + 1;
			if (next > lastUnlockedLevelIndex) {
				lastUnlockedLevelIndex = next;
				justUnlockedLevel = true;
				//Save 
				PlayerPrefs.SetInt(unlockedLevelKey, lastUnlockedLevelIndex);
			}
		}
	}

	/// <summary>
	/// A bonus is earned only on a win that unlocked a level at an odd index. For example, index 1
	/// or 3 earns one and index 2 does not. A second call returns false because the flag is
	/// cleared.
	/// </summary>
	public override bool BonusRoundEarned(Outcome roundOutcome) {
		bool earned = false;
		if (roundOutcome == Outcome.LEVEL_WON && justUnlockedLevel) {
			justUnlockedLevel = false;

			earned = curLevelIndex % 2 == 1;
		}
		return earned;
	}

	/// <summary>
	/// A win on the last round gives LEVEL_WON, or GAME_WON on the last level; a win on any other
	/// round gives ROUND_WON. A loss spends a life: with 3 lives the losses give ROUND_LOST,
	/// ROUND_LOST and then GAME_LOST. With 1 life the first loss gives GAME_LOST. At 0 lives the
	/// count stays at 0.
	/// </summary>
	public override Outcome CalculateOutcome(bool playerWon) { 
		Outcome theOutcome = Outcome.GAME_LOST;

		Level curLevel = GetCurrentLevel();

		if (playerWon) {
			int lastRoundIndex = curLevel.rounds.Count - 1;
			//last round
			if (curRoundIndex == lastRoundIndex) {
				int lastLevelIndex = NumOfLevels() - 1;

				//last level
				if(curLevelIndex == lastLevelIndex) {
					theOutcome = Outcome.GAME_WON;
				}
				//more levels to go
				else {
					theOutcome = Outcome.LEVEL_WON;
				}
			}
			else {
				theOutcome = Outcome.ROUND_WON;
			}
		}
		else {
			if (livesLeft > 0) livesLeft--;

			//game over
			if( livesLeft == 0 ) {
				theOutcome = Outcome.GAME_LOST;
			}
			//one more chance
			else {
				theOutcome = Outcome.ROUND_LOST;
			}
		}
		

		return theOutcome;
	}


	public override void ProcessHudSettings(Outcome theOutcome) {
		
		// When a bonus round is queued, the bonus offer screen is shown whatever the outcome was,
		// and none of the outcome branches below run.
		bool bonusRoundNext = (AySingleton<GameMode>.instance as TelvetroGameMode).bonusRoundNext;
		


		panelManager = GameModerator.GetInstance().panelManager;
		GameObject challengeWinScreenObject = panelManager.FindPanelObject(ResultsScreenPanelManager.Panel.CHALLENGE_WIN_SCREEN);
		ChallengeWinScreen challengeWinScreen = challengeWinScreenObject.GetComponent<ChallengeWinScreen>();

		// One settings object is filled by whichever branch runs.
		ChallengeWinScreen.HUDSettings hudSettings = new ChallengeWinScreen.HUDSettings();
		
		if (bonusRoundNext) {
		

			//normal win screen
			LevelWinScreen levelWinScreen = panelManager.GetPanelScript<LevelWinScreen>(ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN);
			
			hudSettings.topGraphicButton.active = true;
			hudSettings.topGraphicButton.message = bitsEarnedForLevel.ToString();
			
			hudSettings.middleButton.active = true;
			hudSettings.middleButton.message = levelScore.CalculateTotalScore().ToString();
			
			hudSettings.livesText.active  = true;
			hudSettings.livesText.message =  livesLeft.ToString() + " OF " + GetCurrentLevel().startingLives.ToString();
			
			hudSettings.leftButton.active = true;
			hudSettings.leftButton.message = "get bonus";
			// Restarts the scene with the level state unchanged.
			hudSettings.leftButton.callback = AySingleton<LSApplication>.instance.RestartScene; 
			
			hudSettings.rightButton.active = false;
			LevelWinScreen.Settings settings = new LevelWinScreen.Settings();
			settings.title = "bonus round\nearned";
			
			levelWinScreen.ActivateScreen(hudSettings,settings);

			panelManager.SetPanel(ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN);

			return;
		}
		


		//gameover
		else if (theOutcome == Outcome.GAME_LOST) {
			
			GameObject go = panelManager.FindPanelObject(ResultsScreenPanelManager.Panel.GAME_OVER);
			GameOverScreen gameOverScreen = go.GetComponent<GameOverScreen>();
			
			hudSettings.topGraphicButton.active= true;
			hudSettings.topGraphicButton.message = bitsEarnedForLevel.ToString();
			
			hudSettings.middleButton.active = true;
			hudSettings.middleButton.message = levelScore.CalculateTotalScore().ToString();
			
			hudSettings.livesText.active = true;
			// Shows rounds won in this level, since ProcessOutcome increments curRoundIndex only
			// on ROUND_WON. Losing the third round after winning two shows "2 OF 3".
			hudSettings.livesText.message = curRoundIndex.ToString() + " OF " + GetCurrentLevel().rounds.Count.ToString();
			
			hudSettings.leftButton.active = true;
			hudSettings.leftButton.message = "main menu";
			// Both buttons clear the carried powerups and log the level as lost before leaving.
			hudSettings.leftButton.callback = () => { powerups.Clear();  
				
				AySingleton<LSAnalytics>.instance.LevelFinished(LSAnalytics.GameResult.LOSE);
				GotoMenu(); 
			};
			
			hudSettings.rightButton.active = true;
			hudSettings.rightButton.callback = () => { powerups.Clear(); 
				AySingleton<LSAnalytics>.instance.LevelFinished(LSAnalytics.GameResult.LOSE);
				RestartLevel(); 
			};
			hudSettings.rightButton.message = "Restart";
			
			
			LevelWinScreen.Settings leveWinSettings = new LevelWinScreen.Settings();
			leveWinSettings.title ="GAME\nOVER";
			leveWinSettings.info3Title = "ROUNDS COMPLETE";
			
			
			gameOverScreen.ActivateScreen(hudSettings, leveWinSettings);
			panelManager.SetPanel(ResultsScreenPanelManager.Panel.GAME_OVER);
			
		} 
		
		
		//is win screen for a level
		else if (theOutcome == Outcome.LEVEL_WON){
			
			
			GameObject go = panelManager.FindPanelObject(ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN);
			
			LevelWinScreen levelWinScreen = go.GetComponent<LevelWinScreen>();
			

			hudSettings.topGraphicButton.active = true;
			hudSettings.topGraphicButton.message = bitsEarnedForLevel.ToString();
			
			hudSettings.middleButton.active = true;
			hudSettings.middleButton.message = levelScore.CalculateTotalScore().ToString();
			
			hudSettings.livesText.active = true;
			hudSettings.livesText.message = livesLeft.ToString() + " OF " + GetCurrentLevel().startingLives.ToString();
			
			hudSettings.leftButton.active = true;
			hudSettings.leftButton.message = "main menu";
			hudSettings.leftButton.callback = GameModerator.GetInstance().LoadMenu;
			
			hudSettings.rightButton.active = true;
			hudSettings.rightButton.message = "Next level";
			hudSettings.rightButton.callback = NextLevel;
			
			
			// This branch passes no LevelWinScreen settings, unlike the other branches.
			levelWinScreen.ActivateScreen(hudSettings, null);
			panelManager.SetPanel(ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN);
			
			// Writes out the bits that NormalGameRules.OnGameOver added to purchases, which that
			// method does not save itself.
			AySingleton<LSApplication>.instance.purchases.Save ();
		}

		//game won!
		else if (theOutcome == Outcome.GAME_WON){
		
			
			GameObject go = panelManager.FindPanelObject(ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN);
			
			LevelWinScreen levelWinScreen = go.GetComponent<LevelWinScreen>();

			LevelWinScreen.Settings levelWinSettings = new LevelWinScreen.Settings();
			levelWinSettings.title ="Congratulations\nyou won";

			hudSettings.topGraphicButton.active = true;
			hudSettings.topGraphicButton.message = bitsEarnedForLevel.ToString();
			
			hudSettings.middleButton.active = true;
			hudSettings.middleButton.message = levelScore.CalculateTotalScore().ToString();
			
			hudSettings.livesText.active = true;
			hudSettings.livesText.message = livesLeft.ToString() + " OF " + GetCurrentLevel().startingLives.ToString();
			
			hudSettings.leftButton.active = true;
			hudSettings.leftButton.message = "main menu";
			hudSettings.leftButton.callback = GameModerator.GetInstance().LoadMenu;
			
			hudSettings.rightButton.active = false;
			
			levelWinScreen.ActivateScreen(hudSettings, levelWinSettings);
			panelManager.SetPanel(ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN);
			
			AySingleton<LSApplication>.instance.purchases.Save ();
		}
		
		else if (theOutcome == Outcome.ROUND_LOST) {
			
			RoundScreen roundScreen; 
			roundScreen = panelManager.GetPanelScript<RoundScreen>(ResultsScreenPanelManager.Panel.ROUND_LOSE_SCREEN);

			RoundScreen.Settings roundSet = new RoundScreen.Settings();
			roundSet.mainTitleText = "Digital\nDestruction";
			roundSet.livesText = livesLeft.ToString() + " lives left";
			roundSet.bitsText = bitsEarnedForLevel.ToString() + " bits earned"; 

			roundSet.middleButton.active = true;
			roundSet.middleButton.message = "TRY AGAIN";
			// Restarts without SetCurrentLevel, so the reduced lives, score, bits and round index
			// carry into the retry.
			roundSet.middleButton.callback = TryAgain;

			roundScreen.ActivateScreen(roundSet);
			panelManager.SetPanel(ResultsScreenPanelManager.Panel.ROUND_LOSE_SCREEN);
		}
		
		else if (theOutcome == Outcome.ROUND_WON) {
			
			RoundScreen winScreen =panelManager.GetPanelScript<RoundScreen>(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN);

			RoundScreen.Settings roundSet = new RoundScreen.Settings();
			roundSet.mainTitleText = "Round\nComplete";
			roundSet.livesText = string.Empty;
			roundSet.bitsText = bitsEarnedForLevel.ToString() + " bits earned"; 

			roundSet.middleButton.active = true;
			roundSet.middleButton.message = "Next Round";
			// The round index was already advanced in ProcessOutcome, so reloading the scene
			// starts the next round.
			roundSet.middleButton.callback = AySingleton<LSApplication>.instance.RestartScene;

			winScreen.ActivateScreen(roundSet);
			panelManager.SetPanel(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN);
		}

		else {
			Debug.LogError("DON'T KNOW HOW TO HANDLE: " + theOutcome.ToString());
		}
		
	}

	public Level GetLevelCurrent() {
		return GetCurrentLevel();
	}

	void GotoArenaScene() {
		AySingleton<LSApplication>.instance.GoBackToGUIPanel (MasterPanelManager.Panel.ARENA_SELECT);
	}
	
	void GotoMenu() {
		GameModerator.GetInstance().LoadMenu();
	}
	
	void NextLevel() {
		this.SetCurrentLevel (this.CurrentLevelNumber () + 1);
		AySingleton<LSApplication>.instance.RestartScene();
	}

	/// <summary>
	/// Reapplying the same level number refills lives and clears the score before restarting at
	/// powerups.
	/// </summary>
	public override void RestartLevel() {
		this.SetCurrentLevel (this.CurrentLevelNumber ());
		AySingleton<LSApplication>.instance.RestartSceneAtPowerups();
	}

	void TryAgain() {
		AySingleton<LSApplication>.instance.RestartScene();
	}

}
