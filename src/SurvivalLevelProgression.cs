using UnityEngine;

public class SurvivalLevelProgression : LevelProgression
{
    /// <summary>
    /// Two wins finish a level, even though each level has three rounds.
    /// </summary>
    int numberOfWinsForLevel = 0;
    public float totalScoreTime = 0;
    // The time of the last level won, kept for its screen after totalScoreTime starts again.
    float levelTime = 0;
    public int playerLifes = 2, enemyLifes = 2;
    int tournamentScore = 0;
    int endRoundIndex = 0;
    ResultsScreenPanelManager panelManager;

    #region configure levels

    protected override void BuildLevels()
    {
        levels = new System.Collections.Generic.List<Level>(8);
        levels.Add(BuildSurvivalLevel(0));
        levels.Add(BuildSurvivalLevel(1));
        levels.Add(BuildSurvivalLevel(2));
        levels.Add(BuildSurvivalLevel(3));
        levels.Add(BuildSurvivalLevel(4));
        levels.Add(BuildSurvivalLevel(5));
        levels.Add(BuildSurvivalLevel(6));
        levels.Add(BuildSurvivalLevel(7));
        levels.Add(BuildSurvivalLevel(8));
    }

    // all the levels, three rounds each
    Level BuildSurvivalLevel(int index)
    {
        Level survival = new Level(index, 3);

        Round.LevelMode mode = (Round.LevelMode)index;
        survival.rounds.Add(BuildSurvivalRound(1, mode));
        survival.rounds.Add(BuildSurvivalRound(2, mode));
        survival.rounds.Add(BuildSurvivalRound(3, mode));
        return survival;
    }

    // rounds
    // Round n brings n AI bikes; later levels bring harder and faster AIs.
    Round BuildSurvivalRound(int roundNumber, Round.LevelMode level)
    {
        int index = (int)level;
        AIPlayer.DifficultySetting difficulty = index < 3 ? AIPlayer.DifficultySetting.EASY
            : index < 6 ? AIPlayer.DifficultySetting.MEDIUM : AIPlayer.DifficultySetting.HARD;
        return new Round(roundNumber, difficulty, 0.47f + 0.05f * index);
    }

    #endregion

    public override void ProcessNewScore(Outcome outcome, bool playerWon, RoundScore roundScore, int roundTotal)
	{
		// The first round of the first level begins a game, also one restarted after game over.
		if (curLevelIndex == 0 && curRoundIndex == 0) {
			tournamentScore = 0;
		}
		if( playerWon ) {
            tournamentScore += roundScore.CalculateTotal();

            // only send score when the game is actually won (worst issue is 1 person winning 1 level in 5 seconds and hence messing up the overall time> probably won't happen)
            if (outcome == Outcome.LEVEL_WON || outcome == Outcome.GAME_WON) {
                TelvetroHighscores.GetInstance().SubmitSurvivalScore(tournamentScore, curLevelIndex);
            }
		}
	}

    // calculate outcome
    public override Outcome CalculateOutcome(bool playerWon) {
        // If a level has more round wins than losses it advances; a loss in the second round with
        // no wins, or a loss in the last round, ends the game.
        Outcome result = Outcome.GAME_LOST;
        Level level = GetCurrentLevel();
        // Recomputed each call so ProcessOutcome can tell whether the just-played round was the
        // last.
        endRoundIndex = level.rounds.Count - 1;

		// player won round
        if (playerWon) {
            numberOfWinsForLevel++;
            enemyLifes--;

			// keep up with total time
            totalScoreTime += GameModerator.GetInstance().timeOfMatch;

			// won level
            if (numberOfWinsForLevel == 2) {
                levelTime = totalScoreTime;
                totalScoreTime = 0;
                numberOfWinsForLevel = 0;

				// game won
                int lastLevelIndex = NumOfLevels() - 1;
                if (curLevelIndex == lastLevelIndex) {
                    result = Outcome.GAME_WON;
                }
                // level won
                else {
                    result = Outcome.LEVEL_WON;
                }
            }
            // round won
            else {
                result = Outcome.ROUND_WON;
            }
        }
        else {
            playerLifes--;

			// did player lose GAME?
            bool prematureLoss = (numberOfWinsForLevel == 0) && (curRoundIndex == 1);
			bool lostOnLastRound = curRoundIndex == endRoundIndex;
			if( prematureLoss || lostOnLastRound ) {
                result =  Outcome.GAME_LOST;
            }
            // lost only this round
            else {
                result = Outcome.ROUND_LOST;
            }
        }

        // Assumes an object named SurvivalModeHUD exists in the scene.
        SurvivalModeHUD hud = GameObject.Find("SurvivalModeHUD").GetComponent<SurvivalModeHUD>();
        hud.ChangeScore(playerLifes, enemyLifes);

        return result;
    }

    // process outcome
    public override void ProcessOutcome(bool playerWon, Outcome roundOutcome) {

		// Game over either way sends the campaign back to level 1 with lives reset.
		bool shouldResetLevel = roundOutcome == Outcome.GAME_LOST || roundOutcome == Outcome.GAME_WON;

		// determine next round to play
		if( !shouldResetLevel ) {
			// reset to beginning if player completed the level or in last round of a level.
			bool lastRoundInLevel = (curRoundIndex == endRoundIndex);
			// A level is finished either by being won or by reaching its last round without ending
			// the game.
			if( lastRoundInLevel || roundOutcome == Outcome.LEVEL_WON ) {
	            curLevelIndex++;
	            curRoundIndex = 0;
	            enemyLifes = 2;
	            playerLifes = 2;
	            numberOfWinsForLevel = 0;
	        }
			else {
				// move to next round
	            curRoundIndex++;
	        }
	    }
		// play start from level one
		else {
            TelvetroHighscores.GetInstance().SurvivalGameOverScore();
            curRoundIndex = 0;
            curLevelIndex = 0;
            enemyLifes = 2;
            playerLifes = 2;
            numberOfWinsForLevel = 0;
        }
    }

    public override void ProcessHudSettings(Outcome theOutcome)
	{
		panelManager = GameModerator.GetInstance().panelManager;
        ChallengeWinScreen.HUDSettings settings = new ChallengeWinScreen.HUDSettings();
        bool gameOver = theOutcome == Outcome.GAME_LOST || theOutcome == Outcome.GAME_WON;
        bool levelDone = theOutcome == Outcome.LEVEL_WON || theOutcome == Outcome.GAME_WON;

        settings.topGraphicButton.active = true;
        settings.topGraphicButton.message = tournamentScore.ToString();
        settings.middleButton.active = true;
        settings.middleButton.message = ((int)(levelDone ? levelTime : totalScoreTime)).ToString();
        settings.livesText.active = true;
        // ProcessOutcome has already given a lost game its lives back.
        settings.livesText.message = (theOutcome == Outcome.GAME_LOST ? 0 : playerLifes).ToString() + " OF 2";

        settings.leftButton.active = true;
        settings.leftButton.message = "main menu";
        settings.leftButton.callback = GotoMenu;
        // A finished game has no next round.
        settings.rightButton.active = !gameOver;
        settings.rightButton.message = "next round";
        settings.rightButton.callback = NextRound;

        LevelWinScreen.Settings screenSettings = new LevelWinScreen.Settings();
        switch (theOutcome) {
            case Outcome.ROUND_WON: screenSettings.title = "Round\nwon"; break;
            case Outcome.ROUND_LOST: screenSettings.title = "Round\nlost"; break;
            case Outcome.LEVEL_WON: screenSettings.title = "Level\ncomplete"; break;
            case Outcome.GAME_WON: screenSettings.title = "Congratulations\nyou won"; break;
            default: screenSettings.title = "GAME\nOVER"; break;
        }

        LevelWinScreen levelWinScreen = panelManager.GetPanelScript<LevelWinScreen>(ResultsScreenPanelManager.Panel.SURVIVAL_LEVELWIN_SCREEN);
        levelWinScreen.ActivateScreen(settings, screenSettings);
        panelManager.SetPanel(ResultsScreenPanelManager.Panel.SURVIVAL_LEVELWIN_SCREEN);

        // As in the challenge, only level and game wins save the bits the rounds added.
        if (levelDone) {
            AySingleton<LSApplication>.instance.purchases.Save();
        }
    }

    void NextRound()
    {
        AySingleton<LSApplication>.instance.RestartScene();
    }

    void GotoMenu()
    {
        AySingleton<LSApplication>.instance.GoBackToGUIPanel(MasterPanelManager.Panel.MAIN_MENU);
    }
}
