using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Models the entire level data: how many rounds, stages, enemies to spawn etc
/// </summary>
public abstract class LevelProgression 
{
	public enum Outcome
	{
		UNKNOWN,
		ROUND_WON,
		ROUND_LOST,
		LEVEL_WON,
		GAME_WON,
		GAME_LOST,
	}

	protected int curLevelIndex;
	protected int curRoundIndex;
    protected List<Level> levels;

	public PowerupReserve powerups = new PowerupReserve();

	public LevelProgression() {
		BuildLevels();
		
		curRoundIndex = 0;
		curLevelIndex = 0;
	}

	/// <summary>
	/// number is 1-based; anything out of range gives null.
	/// </summary>
	public Level GetLevel(int number) {
		if( number >= 1 && number <= levels.Count ) {
			return levels[number - 1];
		}
		else {
			return null;
		}
	}
	
	public virtual void SetCurrentLevel(int number) {
		// Out-of-range numbers are clamped to the first or last level instead of failing.
		int val = Mathf.Clamp(number, 1, levels.Count);
		curLevelIndex = val - 1;
		curRoundIndex = 0;

		// analytics
        AySingleton<LSAnalytics>.instance.LevelStarted(curLevelIndex, null);
	}
	
	public abstract Outcome CalculateOutcome(bool playerWon);
	
	public abstract void ProcessOutcome(bool playerWon, Outcome roundOutcome);

	/// <summary>
	/// Base version has a single level with one round; subclasses replace the list.
	/// </summary>
	protected virtual void BuildLevels() {
        levels = new List<Level>(3);
        Level easy = new Level(0, 3);
        // level 1
        easy.rounds.Add(new Round(1, AIPlayer.DifficultySetting.EASY, 0.4f)); // 1
        levels.Add(easy);
	}

	public Level GetCurrentLevel() {
		return levels[curLevelIndex];
	}

	public int CurrentLevelNumber() {
		return (curLevelIndex + 1);
	}
	
	public int CurrentRoundNumber() {
		return (curRoundIndex + 1);
	}
	
	public int NumOfLevels() {
		return levels.Count;
	}
	
	public int NumOfRounds() {
		return GetCurrentLevel().rounds.Count;
	}
	
	public virtual bool BonusRoundEarned(Outcome roundOutcome) {
		return false;
	}
	
	public virtual void RestartLevel() {
		SetCurrentLevel( CurrentLevelNumber() );
        AySingleton<LSApplication>.instance.RestartScene();
	}

	public struct RoundSettings {
		public GameObject arenaPrefab;
		public AIPlayer.DifficultySetting aiDifficulty;
		public int numOfAiBikes;
		public float speedMultiplier;
	}

	public void AssignRoundSettings(out RoundSettings settings) {
		Level level = GetCurrentLevel();
		// Assumes curRoundIndex is within the current level's rounds.
		Round round = level.rounds[curRoundIndex];
		settings.aiDifficulty = round.aiDifficulty;

        // stageIndex picks the arena by position in the factory's arena list.
        settings.arenaPrefab = AySingleton<GameObjectFactory>.instance.newArenas[level.stageIndex];
		settings.numOfAiBikes = round.numOfAI;
		settings.speedMultiplier = round.speedMultiplier;
	}

	/// <summary>
	/// Called B4 the results screen is shown. Useful for updating data needed by results screen
	/// </summary>
	public virtual void ProcessNewScore(Outcome outcome, bool playerWon, RoundScore roundScore, int roundTotal) {
		// virtual so child class can override
	}

	/// <summary>
	/// Called B4 the results screen is shown. Useful for updating the hud before it's displayed
	/// </summary>
	public virtual void ProcessHudSettings(Outcome theOutcome) {
		// virtual so child class can override
	}

	/// <summary>
	/// Carries powerups between rounds: leftovers from the last round fill slots first, then
	/// purchased ones, then None.
	/// </summary>
	public class PowerupReserve {
		private Stack<PowerupType> purchasedPowerups;
		private Stack<PowerupType> leftOverPowerups = new Stack<PowerupType>();

		public void OnNewLevel(Stack<PowerupType> purchasedPowerups_) {
			purchasedPowerups = purchasedPowerups_;
		}

		public PowerupType[] CalculateStartingPoweups(int slotSize) {
			PowerupType[] result = new PowerupType[slotSize];
			
			// first populate leftovers
			int j = 0;
			// Leftovers pop off a stack, so they come back in reverse of the order they were
			// pushed.
			while( leftOverPowerups.Count > 0 && j < slotSize ) {
				result[j] = leftOverPowerups.Pop();
				j++;
			}
			
			// then populate purchased ones
			if( purchasedPowerups != null ) {
				foreach( PowerupType t in purchasedPowerups ) {
					if( j >= slotSize ) {
						break;
					}
					result[j] = t;
					j++;
				}
			}
			
			// finally fill in rest of the empty slots w/ none
			while( j < slotSize ) {
				result[j] = PowerupType.None;
				j++;
			}
			
			return result;
		}
		
		public void OnRoundOver(PowerupType[] slotValues) {
			// Only non-empty slots are kept; what is kept becomes the leftovers for the next
			// round.
			leftOverPowerups.Clear();
			foreach( PowerupType type in slotValues ) {
				if( type != PowerupType.None ) {
					leftOverPowerups.Push(type);
				}
			}
		}

		public void Clear() {
			leftOverPowerups.Clear();
			purchasedPowerups = null;
		}
	}
}
