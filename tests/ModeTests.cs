using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 6 and 16-20: quick play, the tutorial, the bonus round, survival and two players on one device, each played
// through its rounds in the host's scene (MenuTests has the survival button and back of job 6). A round is won by
// putting the AI bikes inside an arena wall and lost by putting the player there.
public class ModeTests : InGame
{
	static TelvetroGameMode Mode { get { return (TelvetroGameMode)AySingleton<GameMode>.instance; } }

	static ResultsScreenPanelManager Results
	{
		get { return (ResultsScreenPanelManager)Object.FindObjectOfType(typeof(ResultsScreenPanelManager)); }
	}

	static BikeScript[] Bikes { get { return (BikeScript[])Object.FindObjectsOfType(typeof(BikeScript)); } }

	// Runs until the round's countdown is over.
	static void StartRound()
	{
		Assert.True(Engine.RunUntil(() => Mod != null && Mod.firstPlayerInfo != null && !Mod.startingGame, 20f));
	}

	// Inside the north arena wall: the bike crashes on the next frame, whichever way it turns.
	static void IntoWall(BikeScript bike)
	{
		bike.transform.position = new Vector3(bike.transform.position.x, bike.transform.position.y, Host.Arenas.Size / 2f + 1f);
		bike.transform.rotation = Quaternion.identity;
	}

	static void KillAIs()
	{
		foreach (BikeScript bike in Bikes.Where(b => b.GetComponent<AIPlayer>() != null)) IntoWall(bike);
	}

	// Runs until the rules put up a result panel and returns it.
	static ResultsScreenPanelManager.Panel Result()
	{
		Engine.RunUntil(() => Results.GetPanel() != ResultsScreenPanelManager.Panel.NONE, 15f);
		return Results.GetPanel();
	}

	static ResultsScreenPanelManager.Panel WinRound()
	{
		StartRound();
		KillAIs();
		return Result();
	}

	static ResultsScreenPanelManager.Panel LoseRound()
	{
		StartRound();
		IntoWall(Player);
		return Result();
	}

	// Chosen after going back from the challenge's bike screen, whose next panel was the arena screen.
	[Fact]
	public void QuickPlayIsOneRoundAgainstAnAIWhoseWinSavesTheBitsThenBackToTheMenu()
	{
		Taps("PlayButton", "ChallengeButton", "BikeBackButton", "QuickPlayButton");
		Assert.Equal(GameMode.Name.QUICK_PLAY, Mode.GetGameModeName());
		Assert.Equal(MasterPanelManager.Panel.BIKE_SELECTION, Panel);
		Tap("BikeNextButton");
		StartRound();
		Assert.Equal(2, Bikes.Length);
		Assert.Equal(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN, WinRound());
		Assert.Equal("You\nwin", Text("RoundWinTitle"));
		int bits = App.purchases.bits.val;
		Assert.True(bits > 200);
		Tap("RoundWinMiddleButton");
		Assert.Equal(MasterPanelManager.Panel.MAIN_MENU, Panel);
		Restart();
		Assert.Equal(bits, App.purchases.bits.val);
	}

	[Fact]
	public void TutorialStepsFollowTheRightActionsToTutorialComplete()
	{
		OpenArenaSelection("BikeNextButton");
		Taps("Arena0Button", "PowerupPlayButton");
		StartRound();
		TutorialMessageBox box = (TutorialMessageBox)Object.FindObjectOfType(typeof(TutorialMessageBox));
		Engine.RunUntil(() => box.renderer.enabled, 5f);
		Assert.Equal("Turn right", box.msgBox.Text);
		Tap("LeftButton");
		Assert.Equal("Turn right", box.msgBox.Text);
		Taps("RightButton", "LeftButton", "JumpButton");
		Assert.Equal("Pick up a powerup\non the map", box.msgBox.Text);
		BikeScript player = Player;
		Assert.True(Engine.RunUntil(() => player.powerups.hasPowerup(0), 5f));
		Tap("Powerup0Button");
		Assert.True(Engine.RunUntil(() => Bikes.Length == 2, 5f));
		KillAIs();
		Assert.Equal(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN, Result());
		Assert.Equal("Tutorial\nComplete", Text("RoundWinTitle"));
	}

	// Level 1 is the first odd level: its first clear earns the bonus round.
	static void PlayLevel1()
	{
		OpenArenaSelection("BikeNextButton");
		Taps("Arena1Button", "PowerupPlayButton");
	}

	[Fact]
	public void FirstClearOfLevel1EarnsABonusRoundWhoseCapsulesPayBitsThatAreSaved()
	{
		PlayLevel1();
		Assert.Equal(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN, WinRound());
		Tap("RoundWinMiddleButton");
		Assert.Equal(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN, WinRound());
		Tap("RoundWinMiddleButton");
		Assert.Equal(ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN, WinRound());
		Assert.Equal("bonus round\nearned", Text("LevelWinTitle"));
		Assert.Equal("get bonus", Text("LevelWinLeftButtonLabel"));
		Tap("LevelWinLeftButton");
		StartRound();
		Assert.IsType<BonusGameRules>(Mode.GetCurrentRules());
		Assert.Equal(2, Bikes.Length);
		int bits = App.purchases.bits.val;
		BikeScript player = Player;
		GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
		Assert.Equal(8, coins.Length);
		foreach (GameObject coin in coins)
		{
			coin.transform.position = player.transform.position;
			Engine.Step();
		}
		Assert.Equal(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN, Result());
		Assert.True(player.IsAlive());
		Assert.Equal("Bonus Round\nComplete", Text("RoundWinTitle"));
		int earned = App.purchases.bits.val - bits;
		Assert.True(earned >= 8, "8 capsules give at least 8 bits, got " + earned);
		Assert.Equal(earned + " bits earned", Text("RoundWinBits"));
		Restart();
		Assert.Equal(bits + earned, App.purchases.bits.val);
	}

	[Fact]
	public void ABonusRoundEndsWhenThePlayerDiesAndStillPaysTheTimeBits()
	{
		OpenArenaSelection("BikeNextButton");
		Tap("Arena1Button");
		Mode.bonusRoundNext = true;
		Tap("PowerupPlayButton");
		Assert.Equal(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN, LoseRound());
		Assert.Equal("Bonus Round\nComplete", Text("RoundWinTitle"));
		Assert.True(App.purchases.bits.val > 200);
		int bits = App.purchases.bits.val;
		Restart();
		Assert.Equal(bits, App.purchases.bits.val);
	}

	static void PlaySurvival()
	{
		Taps("PlayButton", "SurvivalButton", "BikeNextButton");
	}

	[Fact]
	public void SurvivalLosingRound2WithNoWinsEndsTheGameAndKeepsTheScores()
	{
		PlaySurvival();
		Assert.Equal(ResultsScreenPanelManager.Panel.SURVIVAL_LEVELWIN_SCREEN, LoseRound());
		Assert.Equal("Round\nlost", Text("SurvivalWinTitle"));
		Assert.Equal("1 OF 2", Text("SurvivalWinInfo3"));
		Assert.Null(GameObject.Find("PlayerLife1"));
		Tap("SurvivalWinRightButton");
		StartRound();
		Assert.Equal(3, Bikes.Length);
		Assert.Null(GameObject.Find("PlayerLife1"));
		Assert.Equal(ResultsScreenPanelManager.Panel.SURVIVAL_LEVELWIN_SCREEN, LoseRound());
		Assert.Equal("GAME\nOVER", Text("SurvivalWinTitle"));
		Assert.Equal("0 OF 2", Text("SurvivalWinInfo3"));
		Assert.False(GameObject.Find("SurvivalWinRightButton").GetComponent<LSButton>().settings.active);
		Assert.True(PlayerPrefs.HasKey("0HighScores"));
		Assert.Equal(1, Mode.progression.CurrentRoundNumber());
		Tap("SurvivalWinLeftButton");
		Assert.Equal(MasterPanelManager.Panel.MAIN_MENU, Panel);
	}

	// After a loss, the next level gives both lives back; a level score below the best score leaves it.
	[Fact]
	public void SurvivalTwoRoundWinsWinTheLevelAndSubmitTheSurvivalScore()
	{
		PlayerPrefs.SetInt("TelvetroHighscore", 950000);
		PlaySurvival();
		LoseRound();
		Tap("SurvivalWinRightButton");
		Assert.Equal(ResultsScreenPanelManager.Panel.SURVIVAL_LEVELWIN_SCREEN, WinRound());
		Assert.Equal("Round\nwon", Text("SurvivalWinTitle"));
		Assert.Null(GameObject.Find("EnemyLife1"));
		Tap("SurvivalWinRightButton");
		Assert.Equal(ResultsScreenPanelManager.Panel.SURVIVAL_LEVELWIN_SCREEN, WinRound());
		Assert.Equal("Level\ncomplete", Text("SurvivalWinTitle"));
		// The time the level took.
		Assert.True(int.Parse(Text("SurvivalWinScore")) > 0);
		Assert.True(PlayerPrefs.GetInt("0LevelScore") > 0);
		Assert.Equal(950000, PlayerPrefs.GetInt("TelvetroHighscore"));
		Assert.Equal(2, Mode.progression.CurrentLevelNumber());
		Tap("SurvivalWinRightButton");
		StartRound();
		Assert.Equal(2, Bikes.Length);
		Assert.NotNull(GameObject.Find("PlayerLife1"));
	}

	[Fact]
	public void SurvivalWinningTheLastLevelWinsTheGameAndKeepsItsScore()
	{
		Taps("PlayButton", "SurvivalButton");
		Mode.progression.SetCurrentLevel(9);
		Tap("BikeNextButton");
		WinRound();
		Tap("SurvivalWinRightButton");
		Assert.Equal(ResultsScreenPanelManager.Panel.SURVIVAL_LEVELWIN_SCREEN, WinRound());
		Assert.Equal("Congratulations\nyou won", Text("SurvivalWinTitle"));
		Assert.True(PlayerPrefs.GetInt("8HighScores") > 0);
		Assert.Equal(1, Mode.progression.CurrentLevelNumber());

		// Reloaded from the pause menu, a new game starts its score from 0.
		Assert.NotEqual("0", Text("SurvivalWinBits"));
		Taps("PauseButton", "ReloadButton");
		LoseRound();
		Assert.Equal("0", Text("SurvivalWinBits"));
	}

	static void Press(string key)
	{
		Engine.SetButton(key, true);
		Engine.Run(0.2f);
		Engine.SetButton(key, false);
		Engine.Step();
	}

	[Fact]
	public void TwoPlayersSteerTheirBikesWithKeysOnSplitCamerasButNotWhilePaused()
	{
		AySingleton<GameMode>.instance.settings.numOfLocalPlayers = 2;
		Taps("PlayButton", "QuickPlayButton", "BikeNextButton");
		StartRound();
		BikeScript p1 = Bikes.Single(b => b.GetComponent<P1Control>() != null);
		BikeScript p2 = Bikes.Single(b => b.GetComponent<P2Control>() != null);
		Assert.Equal(3, Bikes.Length);
		Assert.Same(p1, Player);
		Assert.Equal(0.5f, p1.bikeCam.rect.y);
		Assert.Equal(0f, p2.bikeCam.rect.y);

		Tap("PauseButton");
		Vector3 heading = p1.transform.forward;
		Press("P1Left");
		Tap("ResumeButton");
		Assert.True(Vector3.Dot(heading, p1.transform.forward) > 0.99f);

		// Flipped, the first player jumps and ducks sideways, once a press.
		p1.Flip();
		float y = p1.transform.position.y;
		Press("P1Jump");
		Assert.Equal(y + p1.flipped_dy, p1.transform.position.y, 3);
		Engine.Run(0.5f);
		Press("P1Duck");
		Assert.Equal(y, p1.transform.position.y, 3);
		p1.Flip();

		// The second player turns away from the near wall, the first into it; the second then outlives the AI.
		heading = p2.transform.forward;
		Press("P2Right");
		Assert.True(Vector3.Dot(heading, p2.transform.forward) < 0.01f);
		Press("P1Left");
		Assert.True(Engine.RunUntil(() => !p1.IsAlive(), 5f));
		KillAIs();
		Assert.Equal(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN, Result());
		Assert.True(p2.IsAlive());
		Assert.Equal("You\nwin", Text("RoundWinTitle"));
	}
}
