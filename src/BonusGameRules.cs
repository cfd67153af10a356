/*
 * Runs a single-player bonus round. The round ends when the first player's bike dies or that bike
 * has collected as many bits as the arena started with. IsGameOver recomputes the cached bitsLeft
 * on each check, and OnGameOver reads that cached value for the analytics result, so IsGameOver
 * must have run first. On game over the round score is turned into bits, added to purchases and
 * saved. A round win screen is then shown, and its button advances the shared level progression
 * and restarts the scene.
 */
using UnityEngine;

public class BonusGameRules : TelvetroGameMode.GameRules {

	LevelProgression progression;

	int bitsLeft;

	public BonusGameRules(LevelProgression progression_) {
		progression = progression_;
	}

	public bool IsGameOver(GameModerator mod) {
		BikeScript first = mod.firstPlayerInfo.bikeScript;
		// Can go negative if more bits are collected than the arena started with, and the <= 0
		// test below still ends the round. Example: 20 capsules with 20 collected gives 0, which
		// ends it.
		bitsLeft = mod.arena.initialNumberOfBitsCapsules - first.numCoinsCollected;

		return !first.IsAlive() || bitsLeft <= 0;
	}

	public void OnGameOver(bool playerWon, BikeScript winningBike, out bool doPowerupsCarryOver, out bool bonusRoundEarned) {
		GameModerator mod = GameModerator.GetInstance();

		

		//build the score
		RoundScore rScore = RoundScore.BuildBonusScore(mod.timeOfMatch);
		rScore.bitsPickupsEarned = mod.firstPlayerInfo.bikeScript.numCoinsCollected;

		int roundTotal = rScore.CalculateTotal ();


		// One bit per thousand points. Mathf.RoundToInt sends .5 to the even integer, so a total
		// of 2499 gives 2, 2500 gives 2 and 3500 gives 4.
		int bonusRoundAmount = Mathf.RoundToInt (roundTotal / 1000f);
		AySingleton<LSApplication>.instance.purchases.bits.val += bonusRoundAmount;
		AySingleton<LSApplication>.instance.purchases.Save ();
		


		rScore.bitsEarned = bonusRoundAmount;

		//analytics
		LSAnalytics.GameResult analyticsGameResult = (bitsLeft <= 0) ? LSAnalytics.GameResult.WIN : LSAnalytics.GameResult.LOSE;
		// Uses the bitsLeft from the last IsGameOver call, so a bike that dies with bits still on
		// the field is reported as a loss.
		AySingleton<LSAnalytics>.instance.BonusRoundFinished(analyticsGameResult, rScore);

		// Powerups always carry over from a bonus round, and a bonus round never earns another
		// one.
		doPowerupsCarryOver = true;
		bonusRoundEarned = false;

		

		//show win screen
		ResultsScreenPanelManager panelManager = mod.panelManager;
		RoundScreen winScreen = panelManager.GetPanelScript<RoundScreen> (ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN);
		
		RoundScreen.Settings settings = new RoundScreen.Settings ();
		settings.mainTitleText = "Bonus Round\nComplete";
		
		settings.bitsText = bonusRoundAmount.ToString() + " bits earned";
		
		settings.middleButton.active = true;
		settings.middleButton.message = "NEXT LEVEL";
		// Runs only when the button is pressed: it moves the progression one level on, which
		// resets that level's state, and then reloads the scene.
		settings.middleButton.callback = () => {
			progression.SetCurrentLevel (progression.CurrentLevelNumber () + 1);
			AySingleton<LSApplication>.instance.RestartScene ();
		};
		
		winScreen.ActivateScreen (settings);
		panelManager.SetPanel(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN);
	}

	public Loader.Settings BuildLoaderSettings() {
		Loader.Settings settings = new Loader.Settings();

		settings.arenaPrefab = AySingleton<GameObjectFactory>.instance.newArenas[1];
		settings.numOfHumans = 1;
		settings.numOfAI = 1;
		settings.speedMultiplier = 0.6f;

		settings.isSpawningObstacles = false;
		settings.numOfSpawningObstacles = 0;
		
		settings.useNewAI = false; 
		
		settings.aiDifficulty = AIPlayer.DifficultySetting.MEDIUM;

		settings.createBitsFactory = false;
		
		settings.aiColorPreference.Enqueue("Pink");
		settings.aiColorPreference.Enqueue("Green");
		settings.aiColorPreference.Enqueue("Blue");
		settings.aiColorPreference.Enqueue("Yellow");

		return settings;
	}

	public TelvetroGameMode.GameRulesType GetRulesType() {
		return TelvetroGameMode.GameRulesType.BONUS;
	}

}
