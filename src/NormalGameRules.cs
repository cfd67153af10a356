/*
 * Runs the standard rounds of a level progression. A round ends when at most one bike remains or
 * no human is left. OnGameOver works through the progression in a fixed order: the outcome is
 * computed first, then the score and bits, analytics, ProcessOutcome, the bonus check, and finally
 * the results screen. BuildLoaderSettings takes the arena, AI count, speed and difficulty from the
 * progression's current round.
 */
using UnityEngine;

public class NormalGameRules : TelvetroGameMode.GameRules {

	LevelProgression progression;

	public NormalGameRules(LevelProgression progression_) {
		progression = progression_;
	}

	public bool IsGameOver(GameModerator mod) {
		//return game over if one or less players left
		return mod.bikesLeft.Count <= 1 || mod.humansLeft.Length == 0;
	}

	public void OnGameOver(bool playerWon, BikeScript winningBike, out bool doPowerupsCarryOver, out bool bonusLevelEarned) {
	
		GameModerator mod = GameModerator.GetInstance();
		// Must come first: it spends a life on a loss, and the outcome feeds ProcessNewScore,
		// analytics and ProcessOutcome. The lives read below already reflect that loss.
		LevelProgression.Outcome roundOutcome = progression.CalculateOutcome(playerWon); 
		GameMode mode = AySingleton<GameMode>.instance;


		
		//build the score
		float matchTime = mod.timeOfMatch;
		float killScore = mod.CalculateKillScoreForBike(mode.firstPlayer.color);
		int livesLeft = mode.GetGameModeName() == GameMode.Name.CHALLENGE ? (mode as ChallengeGameMode).challengeProgression.NumOfLives() : 0;
		RoundScore rScore = RoundScore.BuildScore(matchTime, killScore, playerWon, livesLeft);
		rScore.bitsPickupsEarned = mod.firstPlayerInfo.bikeScript.numCoinsCollected;

		int roundTotal = rScore.CalculateTotal();


		// Same conversion as the bonus round, one bit per thousand points. The purchases are not
		// saved here; the challenge level-win screens save them.
		int bonusRoundAmount = Mathf.RoundToInt (roundTotal / 1000f);
		AySingleton<LSApplication>.instance.purchases.bits.val += bonusRoundAmount;


		rScore.bitsEarned = bonusRoundAmount;

		//process round in the progression
		progression.ProcessNewScore(roundOutcome, playerWon, rScore, roundTotal);


		//analytics
		int roundNumber = progression.CurrentRoundNumber() - 1;
		// The round number is read before ProcessOutcome changes the round index.
		LSAnalytics.GameResult analyticsGameResult = playerWon ? LSAnalytics.GameResult.WIN : LSAnalytics.GameResult.LOSE;
		AySingleton<LSAnalytics>.instance.RoundFinished(analyticsGameResult, roundNumber, rScore);
		
		if (roundOutcome == LevelProgression.Outcome.LEVEL_WON || roundOutcome == LevelProgression.Outcome.GAME_WON) {
			AySingleton<LSAnalytics>.instance.LevelFinished(analyticsGameResult);
		}


		//processes the outcome -> this increments the round index currently
		doPowerupsCarryOver = true;
		// Must run before BonusRoundEarned, which uses the unlock flag this sets, and before
		// ProcessHudSettings, which shows the advanced round index.
		progression.ProcessOutcome(playerWon, roundOutcome);

		bonusLevelEarned = progression.BonusRoundEarned(roundOutcome);
		
		//show round screen - i.e. hud-type-screen
		progression.ProcessHudSettings(roundOutcome);
	
	}

	public Loader.Settings BuildLoaderSettings() {
		Loader.Settings settings = new Loader.Settings();
		
		LevelProgression.RoundSettings roundSettings;
		progression.AssignRoundSettings(out roundSettings);

		settings.arenaPrefab = roundSettings.arenaPrefab;
		settings.numOfHumans = 1;
		settings.numOfAI = roundSettings.numOfAiBikes;
		settings.speedMultiplier = roundSettings.speedMultiplier;
		
     
		settings.isSpawningObstacles = false;
		settings.numOfSpawningObstacles = 0;
		
		settings.useNewAI = false; 
		
		settings.aiDifficulty = roundSettings.aiDifficulty;
		

		settings.aiColorPreference.Enqueue("Pink");
		settings.aiColorPreference.Enqueue("Green");
		settings.aiColorPreference.Enqueue("Blue");
		settings.aiColorPreference.Enqueue("Yellow");


		return settings;
	}

	public TelvetroGameMode.GameRulesType GetRulesType() {
		return TelvetroGameMode.GameRulesType.NORMAL;
	}
}
