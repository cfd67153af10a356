using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A campaign mode: its level progression is built once, and each round is played by the rules
/// that fit it: the bonus round after it was earned, the tutorial on the tutorial level, normal
/// rules otherwise. Survival plays the survival progression, quick play the single level of the
/// base progression.
/// </summary>
public class TelvetroGameMode : GameMode
{
	public enum GameRulesType
	{
		NORMAL,
		BONUS,
		TUTORIAL,
		CHALLENGE
	}

	public interface GameRules
	{
		bool IsGameOver(GameModerator mod);
		void OnGameOver(bool playerWon, BikeScript winningBike, out bool doPowerupsCarryOver, out bool bonusRoundEarned);
		Loader.Settings BuildLoaderSettings();
		TelvetroGameMode.GameRulesType GetRulesType();
	}

	/// <summary>
	/// The single level of the base progression: one round, won or lost, then back to the menu.
	/// </summary>
	class SingleLevelProgression : LevelProgression
	{
		public override Outcome CalculateOutcome(bool playerWon)
		{
			return playerWon ? Outcome.GAME_WON : Outcome.GAME_LOST;
		}

		public override void ProcessOutcome(bool playerWon, Outcome roundOutcome)
		{
		}

		public override void ProcessHudSettings(Outcome theOutcome)
		{
			ResultsScreenPanelManager panelManager = GameModerator.GetInstance().panelManager;
			bool won = theOutcome == Outcome.GAME_WON;
			ResultsScreenPanelManager.Panel panel = won ? ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN : ResultsScreenPanelManager.Panel.ROUND_LOSE_SCREEN;

			RoundScreen.Settings settings = new RoundScreen.Settings();
			settings.mainTitleText = won ? "You\nwin" : "Digital\nDestruction";
			settings.livesText = string.Empty;
			settings.middleButton.active = true;
			settings.middleButton.message = "Main Menu";
			settings.middleButton.callback = GameModerator.GetInstance().LoadMenu;

			panelManager.GetPanelScript<RoundScreen>(panel).ActivateScreen(settings);
			panelManager.SetPanel(panel);
			// As in the challenge, only a win saves the bits the round added.
			if (won)
			{
				AySingleton<LSApplication>.instance.purchases.Save();
			}
		}
	}

	public LevelProgression progression;
	// Set by the rules at the end of a round (passed as their out argument) and read when the next
	// round's rules are chosen.
	public bool bonusRoundNext;

	NormalGameRules normalRules;
	BonusGameRules bonusRules;

	protected override void OnBuilt()
	{
		progression = BuildLevelProgression();
	}

	protected virtual LevelProgression BuildLevelProgression()
	{
		if (modeName == Name.SURVIVAL)
		{
			return new SurvivalLevelProgression();
		}
		return new SingleLevelProgression();
	}

	public TelvetroGameMode.GameRules GetCurrentRules()
	{
		if (bonusRoundNext)
		{
			if (bonusRules == null)
			{
				bonusRules = new BonusGameRules(progression);
			}
			return bonusRules;
		}
		if (progression is ChallengeLevelProgression && progression.GetCurrentLevel().name == "tutorial")
		{
			return AySingleton<TutorialGameRules>.instance;
		}
		if (normalRules == null)
		{
			normalRules = new NormalGameRules(progression);
		}
		return normalRules;
	}

	/// <summary>
	/// Called by the loader as a round starts; the tutorial walks its steps from that round on.
	/// </summary>
	public override Loader.Settings BuildLoaderSettings()
	{
		TelvetroGameMode.GameRules rules = GetCurrentRules();
		if (rules is TutorialGameRules)
		{
			AySingleton<TutorialGameRules>.instance.Activate();
		}
		Loader.Settings loaderSettings = rules.BuildLoaderSettings();
		if (rules is NormalGameRules)
		{
			// Every local player gets a bike; the AIs take what is left of the arena's four spawn
			// points.
			loaderSettings.numOfHumans = settings.numOfLocalPlayers;
			loaderSettings.numOfAI = Mathf.Min(loaderSettings.numOfAI, 4 - loaderSettings.numOfHumans);
		}
		return loaderSettings;
	}

	/// <summary>
	/// One option per level; the arena index is the level index.
	/// </summary>
	public override ArenaSelectionScreen.Settings BuildArenaSettings()
	{
		ArenaSelectionScreen.Settings settings = base.BuildArenaSettings();
		for (int i = 0; i < progression.NumOfLevels(); i++)
		{
			settings.arenas.Add(new ArenaSelectionScreen.ArenaOption(i, progression.GetLevel(i + 1)));
		}
		return settings;
	}

	public override void SetArenaIndex(int index)
	{
		progression.SetCurrentLevel(index + 1);
	}

	/// <summary>
	/// Hands the loadout chosen on the powerup screen to the progression, which fills the player's
	/// slots from it at the start of each round.
	/// </summary>
	public void EquipPowerupsFromPurchasables()
	{
		Purchasables purchases = AySingleton<LSApplication>.instance.purchases;
		// Pushed last to first, so the stack hands out the first slot first.
		Stack<PowerupType> equipped = new Stack<PowerupType>();
		for (int i = Purchasables.numOfPowerupSlots - 1; i >= 0; i--)
		{
			PowerupType type = purchases.UtilizeSlot(i);
			if (type != PowerupType.None)
			{
				equipped.Push(type);
			}
		}
		progression.powerups.OnNewLevel(equipped);
	}
}
