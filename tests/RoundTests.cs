using UnityEngine;
using Xunit;

// Jobs 10-15, 22 and 25: a challenge round from the powerup screen's play button to its result, and what the round
// rests on. Bikes and walls are placed through their transforms where a test needs a crash at a given moment.
public class RoundTests : InGame
{
	static ChallengeLevelProgression Progression { get { return ((ChallengeGameMode)AySingleton<GameMode>.instance).challengeProgression; } }
	static ResultsScreenPanelManager.Panel Result { get { return Mod.panelManager.GetPanel(); } }

	// Challenge mode with the first bike on the given arena (level 1 unless said), then play: runs until the loader has
	// handed the round to the moderator (the countdown is running).
	static void ReachRound(int arena = 1)
	{
		OpenArenaSelection();
		Taps("Arena" + arena + "Button", "PowerupPlayButton");
		NextRoundStarts();
	}

	static void NextRoundStarts()
	{
		Assert.True(Engine.RunUntil(() => Mod != null && Mod.firstPlayerInfo != null, 5f));
	}

	static void RunCountdown()
	{
		Assert.True(Engine.RunUntil(() => !Mod.startingGame, 5f));
	}

	// Puts the bike on the east arena wall: it crashes in this frame.
	static void Crash(BikeScript bike)
	{
		bike.transform.position = new Vector3(Host.Arenas.Size / 2f + 1f, 1f, bike.transform.position.z);
	}

	// Four units west of the middle of a north-south wall, facing it.
	static void Face(BikeScript bike, GameObject wall)
	{
		Vector3 at = wall.transform.position;
		bike.transform.position = new Vector3(at.x - 4f, 1f, at.z);
		bike.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		Engine.Step();
	}

	static void PutOn(BikeScript bike, GameObject wall)
	{
		Vector3 at = wall.transform.position;
		bike.transform.position = new Vector3(at.x, 1f, at.z);
		Engine.Step();
	}

	// After the countdown and its start delay the AI steers on its own; the kill tests place its bike themselves.
	static BikeScript StillRival()
	{
		RunCountdown();
		Engine.Run(1f);
		BikeScript rival = Rivals[0];
		rival.GetComponent<AIPlayer>().enabled = false;
		return rival;
	}

	static void RunToResult()
	{
		Assert.True(Engine.RunUntil(() => Result != ResultsScreenPanelManager.Panel.NONE, 5f));
	}

	static void WinRound()
	{
		RunCountdown();
		foreach (BikeScript rival in Rivals) Crash(rival);
		RunToResult();
	}

	static void LoseRound()
	{
		RunCountdown();
		Crash(Player);
		RunToResult();
	}

	// Job 10.
	[Fact]
	public void AChallengeRoundCountsDownThenSteersAndEndsWhenOneBikeIsLeft()
	{
		ReachRound();
		Assert.Equal("level 1", Mod.arena.arenaName);
		Assert.Single(Rivals);
		Assert.True(Mod.startingGame);
		Assert.True(Time.timeScale < 1f);
		Tap("LeftButton");
		Assert.Equal(0f, Player.transform.eulerAngles.y);

		RunCountdown();
		Assert.Equal(1f, Time.timeScale);
		GameObject firstWall = Player.currentWall;
		Tap("LeftButton");
		Assert.Equal(270f, Player.transform.eulerAngles.y, 3);
		Assert.NotEqual(firstWall, Player.currentWall);

		// Heading west, the player runs into the arena wall: the rival is the bike left.
		Assert.True(Engine.RunUntil(() => Result != ResultsScreenPanelManager.Panel.NONE, 15f));
		Assert.False(Player.IsAlive());
		Assert.Equal(ResultsScreenPanelManager.Panel.ROUND_LOSE_SCREEN, Result);
		Assert.Equal("4 lives left", Text("RoundLoseLives"));
		int bits = App.purchases.bits.val - 200;
		Assert.True(bits > 0);
		Assert.Equal(bits + " bits earned", Text("RoundLoseBits"));
		Assert.Empty(Log(LogType.Exception));
	}

	// BikeScript: a turn needs some travel since the last one.
	[Fact]
	public void ASecondTurnTooSoonAfterTheFirstIsRefused()
	{
		ReachRound();
		RunCountdown();
		Host.Game.Send("LeftButton", POINTER_INFO.INPUT_EVENT.PRESS);
		Engine.Step();
		Host.Game.Send("LeftButton", POINTER_INFO.INPUT_EVENT.PRESS);
		Engine.Step();
		Assert.Equal(270f, Player.transform.eulerAngles.y, 3);
		Engine.Run(0.5f);
		Host.Game.Send("LeftButton", POINTER_INFO.INPUT_EVENT.PRESS);
		Engine.Step();
		Assert.Equal(180f, Player.transform.eulerAngles.y, 3);
	}

	// EZControl: a jump locks both jump buttons for five seconds.
	[Fact]
	public void AJumpDuringTheCooldownIsIgnored()
	{
		ReachRound();
		RunCountdown();
		Host.Game.Send("JumpButton", POINTER_INFO.INPUT_EVENT.PRESS);
		Assert.True(Player.jumping);
		Engine.Run(1f);
		Assert.False(Player.jumping);
		Assert.Equal("4", Text("JumpCooldownText"));
		Host.Game.Send("JumpRightButton", POINTER_INFO.INPUT_EVENT.PRESS);
		Assert.False(Player.jumping);
		Engine.Run(4.1f);
		Host.Game.Send("JumpRightButton", POINTER_INFO.INPUT_EVENT.PRESS);
		Assert.True(Player.jumping);
	}

	// Job 11. Icy beach (arena 2, three lives) is even: its first clear earns no bonus round.
	[Fact]
	public void ResultsLeadToTheNextRoundTryAgainAndTheNextLevelWhoseUnlockIsSaved()
	{
		PlayerPrefs.SetInt("ChallengeLastUnlockedLevel", 2);
		ReachRound(2);
		WinRound();
		Assert.Equal(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN, Result);
		Tap("RoundWinMiddleButton");
		NextRoundStarts();
		Assert.Equal(2, Progression.CurrentRoundNumber());
		Assert.Equal(2, Rivals.Length);
		LoseRound();
		Tap("RoundLoseMiddleButton");
		NextRoundStarts();
		Assert.Equal(2, Progression.CurrentRoundNumber());
		WinRound();
		Tap("RoundWinMiddleButton");
		NextRoundStarts();
		WinRound();
		Assert.Equal(ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN, Result);
		Assert.Equal("2 OF 3", Text("LevelWinInfo3"));
		Tap("LevelWinRightButton");
		NextRoundStarts();
		Assert.Equal("the stomp", Mod.arena.arenaName);
		Assert.Equal(3, Progression.NumOfLives());
		Restart();
		Assert.Equal(3, PlayerPrefs.GetInt("ChallengeLastUnlockedLevel"));
		Assert.Empty(Log(LogType.Exception));
	}

	// ChallengeLevelProgression and GameOverScreen.
	[Fact]
	public void LossesCostALifeAndReplayTheRoundTheLastEndsTheGameAndOneMoreTryNeeds250Bits()
	{
		PlayerPrefs.SetInt("ChallengeLastUnlockedLevel", 2);
		ReachRound(2);
		for (int lives = 2; lives > 0; lives--)
		{
			LoseRound();
			Assert.Equal(ResultsScreenPanelManager.Panel.ROUND_LOSE_SCREEN, Result);
			Assert.Equal(lives, Progression.NumOfLives());
			Tap("RoundLoseMiddleButton");
			NextRoundStarts();
			Assert.Equal(1, Progression.CurrentRoundNumber());
		}
		LoseRound();
		Assert.Equal(ResultsScreenPanelManager.Panel.GAME_OVER, Result);
		Assert.Equal(0, Progression.NumOfLives());

		App.purchases.bits.val = 249;
		Tap("GameOverExtraLifeButton");
		Assert.Equal(ResultsScreenPanelManager.Panel.GAME_OVER, Result);
		Assert.Equal(249, App.purchases.bits.val);
		App.purchases.bits.val = 250;
		Tap("GameOverExtraLifeButton");
		NextRoundStarts();
		Assert.Equal(0, App.purchases.bits.val);
		Assert.Equal(ResultsScreenPanelManager.Panel.NONE, Result);
	}

	// Job 12.
	[Fact]
	public void ARivalKilledByThePlayersWallCreditsThePlayerAndTheHudShowsIt()
	{
		ReachRound();
		BikeScript rival = StillRival();
		Assert.Equal("0:01", Text("TimeText"));
		Assert.Equal("0000", Text("KillsText"));
		Face(rival, Player.currentWall);
		PutOn(rival, Player.currentWall);
		Assert.False(rival.IsAlive());
		Assert.Equal(1f, Mod.CalculateKillScoreForBike("Blue"));
		Assert.Equal("kill", Text("KillMessageText"));
		Assert.Equal("5000", Text("KillScoreText"));
		Engine.Run(2f);
		Assert.Equal("5000", Text("KillsText"));
		RunToResult();
		Assert.Equal(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN, Result);
		Assert.Empty(Log(LogType.Exception));
	}

	// KillTracker: walls seen at a turn and the wall ahead at death are blamed, the victim's own never.
	[Fact]
	public void TheVictimsOwnWallsAreNeverBlamedSoTheRivalsWallGetsTheWholeKill()
	{
		ReachRound();
		BikeScript rival = StillRival();
		GameObject rivalWall = rival.currentWall;
		Face(Player, Player.currentWall);
		Tap("LeftButton");
		Face(Player, rivalWall);
		Tap("LeftButton");
		Face(Player, Player.currentWall);
		PutOn(Player, rivalWall);
		Assert.False(Player.IsAlive());
		Assert.Equal(1f, Mod.CalculateKillScoreForBike("Pink"));
		Assert.Equal(0f, Mod.CalculateKillScoreForBike("Blue"));
	}

	static bool SlotIconShown { get { return GameObject.Find("Powerup0Icon").renderer.enabled; } }

	// Job 13.
	[Fact]
	public void ASpawnedPowerupFillsASlotWhoseButtonRunsItForItsLength()
	{
		ReachRound();
		RunCountdown();
		Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(Powerup)) != null, 10f));
		Powerup powerup = (Powerup)UnityEngine.Object.FindObjectOfType(typeof(Powerup));
		powerup.transform.position = Player.transform.position + Player.transform.forward * 3f;
		Engine.Run(0.5f);
		UsesPowerups powerups = Player.powerups;
		Assert.Equal(powerup.pType, powerups.holdingPowerups[0].ptype);
		Assert.True(SlotIconShown);

		// U-turns keep the player clear of the arena walls while the effect runs.
		Taps("RightButton", "RightButton", "Powerup0Button");
		Assert.True(powerups.IsUsingPowerup());
		Assert.Equal(powerup.pType, powerups.currentPowerup.ptype);
		Assert.Equal(powerups.currentPowerup.length - 0.5f, powerups.powerupTimeLeft, 1);
		Assert.Null(powerups.holdingPowerups[0]);
		Assert.False(SlotIconShown);
		Engine.RunUntil(() => Player.transform.position.z < -60f, 5f);
		Taps("LeftButton", "LeftButton");
		Engine.Run(powerups.powerupTimeLeft - 0.1f);
		Assert.True(powerups.IsUsingPowerup());
		Engine.Run(0.2f);
		Assert.False(powerups.IsUsingPowerup());
		Assert.True(Player.IsAlive());

		// The missiles' volley starts just ahead of the bike that fires it.
		Fire(PowerupType.Missile);
		UnityEngine.Object[] missiles = UnityEngine.Object.FindObjectsOfType(typeof(MissileProjectile));
		Assert.Equal(7, missiles.Length);
		Assert.All(missiles, m => Assert.True(Vector3.Distance(((MissileProjectile)m).transform.position, Player.transform.position) < 5f));
		Assert.Empty(Log(LogType.Exception));
	}

	static void Fire(PowerupType type)
	{
		Player.powerups.acceptPowerUp(GameObjectFactory.instance.GetDataFor(type));
		Host.Game.Send("Powerup0Button", POINTER_INFO.INPUT_EVENT.PRESS);
	}

	// PowerupData and BikeScript: a jump's shield goes when the jump ends; a ghosted bike passes through a rival's wall.
	[Fact]
	public void AnEffectsShieldGoesWhenItEndsAndAGhostedBikePassesARivalsWall()
	{
		ReachRound();
		BikeScript rival = StillRival();
		int followers = UnityEngine.Object.FindObjectsOfType(typeof(AyFollower)).Length;
		Fire(PowerupType.Jump);
		Assert.Equal(followers + 1, UnityEngine.Object.FindObjectsOfType(typeof(AyFollower)).Length);
		Engine.Run(1.2f);
		Assert.False(Player.powerups.IsUsingPowerup());
		Assert.Equal(followers, UnityEngine.Object.FindObjectsOfType(typeof(AyFollower)).Length);

		Fire(PowerupType.Ghost);
		Face(Player, rival.currentWall);
		PutOn(Player, rival.currentWall);
		Assert.True(Player.IsAlive());
		Assert.Empty(Log(LogType.Exception));
	}

	// WallScript: a juggernaut breaks a hole of the bike's hole size, half of it on either side of where it went through.
	[Fact]
	public void AJuggernautBreaksAHoleOfTheHoleSizeInARivalsWall()
	{
		ReachRound();
		WallScript wall = StillRival().currentWall.GetComponent<WallScript>();
		Fire(PowerupType.Juggernaut);
		Face(Player, wall.gameObject);
		PutOn(Player, wall.gameObject);
		Assert.True(Player.IsAlive());
		float toHole = (Player.transform.position - wall.InitialPosition()).magnitude;
		Assert.Equal(toHole - Player.wallHoleSize / 2f, wall.Length(), 2);
	}

	// EZControl and UsesPowerups: an empty slot fires nothing.
	[Fact]
	public void PressingAnEmptyPowerupSlotDoesNothing()
	{
		ReachRound();
		RunCountdown();
		Tap("Powerup0Button");
		Assert.False(Player.powerups.IsUsingPowerup());
		Assert.Empty(Log(LogType.Exception));
	}

	static BitsCapsule SpawnedCapsule()
	{
		RunCountdown();
		Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(BitsCapsule)) != null, 6f));
		return (BitsCapsule)UnityEngine.Object.FindObjectOfType(typeof(BitsCapsule));
	}

	// Job 14.
	[Fact]
	public void ACollectedBitsCapsuleCountsAndPaysAtTheRoundEnd()
	{
		ReachRound();
		BitsCapsule capsule = SpawnedCapsule();
		capsule.transform.position = Player.transform.position + Player.transform.forward * 3f;
		Engine.Run(0.5f);
		Assert.True(capsule == null);
		Assert.Equal(1, Player.numCoinsCollected);
		Assert.Equal("1000", Text("KillScoreText"));
		Crash(Player);
		RunToResult();
		int withoutCapsule = RoundScore.BuildScore(Mod.timeOfMatch, 0f, false, 4).CalculateTotal();
		int bits = Mathf.RoundToInt((withoutCapsule + RoundScore.pointsForBitsPickup) / 1000f);
		Assert.Equal(200 + bits, App.purchases.bits.val);
		Assert.Equal(bits + " bits earned", Text("RoundLoseBits"));
	}

	// BikeScript: only the first player collects.
	[Fact]
	public void AnAiBikeTouchingABitsCapsuleGetsNothing()
	{
		ReachRound();
		BitsCapsule capsule = SpawnedCapsule();
		BikeScript rival = Rivals[0];
		capsule.transform.position = rival.transform.position;
		Engine.Run(0.5f);
		Assert.True(capsule != null);
		Assert.Equal(0, rival.numCoinsCollected);
		Assert.True(rival.IsAlive());
	}

	// Job 15.
	[Fact]
	public void PauseStopsTimeUntilResumedAndReloadsOrLeavesTheRound()
	{
		ReachRound();
		RunCountdown();
		Tap("PauseButton");
		Assert.Equal(ResultsScreenPanelManager.Panel.PAUSE_MENU, Result);
		Assert.Equal(0f, Time.timeScale);
		Vector3 at = Player.transform.position;
		Engine.Run(1f);
		Assert.Equal(at, Player.transform.position);
		Tap("ResumeButton");
		Assert.Equal(ResultsScreenPanelManager.Panel.NONE, Result);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Player.transform.position.z > at.z);

		GameModerator first = Mod;
		Taps("PauseButton", "ReloadButton");
		NextRoundStarts();
		Assert.True(first == null);
		Assert.True(Mod.startingGame);
		Assert.Equal(ResultsScreenPanelManager.Panel.NONE, Result);

		Taps("PauseButton", "PauseMenuButton");
		Assert.Equal(MasterPanelManager.Panel.MAIN_MENU, Panel);
		Assert.Null(Mod);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Log(LogType.Exception));
	}

	// Level 1's three rounds, won one after the other.
	static void WinLevel1()
	{
		for (int round = 1; round <= 3; round++)
		{
			if (round > 1) Tap("RoundWinMiddleButton");
			NextRoundStarts();
			WinRound();
		}
		Assert.Equal(ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN, Result);
	}

	// Job 22.
	[Fact]
	public void AWonLevelStoresItsScoreWhichTheArenaButtonShowsWithStars()
	{
		OpenArenaSelection();
		Assert.Equal("", Text("Arena1Score"));
		Taps("Arena1Button", "PowerupPlayButton");
		WinLevel1();
		string score = Text("LevelWinScore");
		Restart();
		OpenArenaSelection();
		Assert.Equal("SCORE: " + score, Text("Arena1Score"));
		int stars = RoundScore.LevelScoreToStarScore(int.Parse(score));
		Assert.True(stars > 0);
		for (int i = 0; i < 3; i++)
			Assert.Equal(i < stars ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL,
				GameObject.Find("Arena1Star" + i).GetComponent<UIButton>().controlState);
		Assert.Empty(Log(LogType.Exception));
	}

	// ChHighscores: only a better score replaces the stored one.
	[Fact]
	public void ALowerLevelScoreIsNotStored()
	{
		OpenArenaSelection();
		// A better score than the win below gives, stored as an earlier win would have.
		AySingleton<ChHighscores>.instance.SubmitNewScore(1, 90000);
		Taps("Arena1Button", "PowerupPlayButton");
		WinLevel1();
		Assert.True(int.Parse(Text("LevelWinScore")) < 90000);
		Restart();
		OpenArenaSelection();
		Assert.Equal("SCORE: 90000", Text("Arena1Score"));
	}

	// Job 25: NormalGameRules choose AIPlayer (not AIPlayer3) with the round's difficulty, easy on level 1.
	[Fact]
	public void TheRulesAiPlayerTurnsAwayFromTheArenaWallAhead()
	{
		ReachRound();
		BikeScript rival = Rivals[0];
		Assert.Equal(AIPlayer.DifficultySetting.EASY, rival.GetComponent<AIPlayer>().difficulty);
		Assert.Null(rival.GetComponent<AIPlayer3>());
		RunCountdown();
		Engine.Run(1f);
		Assert.Equal(180f, rival.transform.eulerAngles.y, 3);
		rival.transform.position = new Vector3(40f, 1f, -60f);
		Assert.True(Engine.RunUntil(() => Mathf.Abs(rival.transform.eulerAngles.y - 180f) > 1f, 5f));
		Assert.True(rival.transform.position.z < -90f);
		Engine.Run(2f);
		Assert.True(rival.IsAlive());
	}
}
