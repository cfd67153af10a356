using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*****
 * 	UsesPowerups.cs
 * 	A bike's power-up inventory (holdingPowerups, an empty slot is null) and the lifetime of the
 * 	effects it has switched on. Effects can overlap; powerupStack holds the active ones, the newest
 * 	on top, and currentPowerup is the newest.
 *****/
public class UsesPowerups : MonoBehaviour
{
	public PowerupData[] holdingPowerups = new PowerupData[0];
	public PowerupData currentPowerup;
	public Stack<PowerupData> powerupStack = new Stack<PowerupData>();
	// Seconds left of currentPowerup.
	public float powerupTimeLeft;
	
	// Slot index and type of a power-up that went into a slot.
	public event System.Action<int, PowerupType> OnPowerUpPickup;
	
	// An AI keeps a power-up that gets a bike over or through a wall until one is this many
	// seconds of travel ahead.
	private float aiReactionTime = 1.0f;
	
	private BikeScript bike;
	private List<ActiveEffect> activeEffects = new List<ActiveEffect>();
	
	private class ActiveEffect
	{
		public PowerupData data;
		public float timeLeft;
		public bool timeSlowApplied;
	}
	
	void Awake()
	{
		bike = GetComponent<BikeScript>();
		if (holdingPowerups == null)
		{
			holdingPowerups = new PowerupData[0];
		}
	}
	
	/// <summary>
	/// Sizes the inventory and fills it with the round's starting power-ups (those carried over
	/// from the last round, then the purchased ones).
	/// </summary>
	public void InitializePowerups(int numOfSlots)
	{
		holdingPowerups = new PowerupData[Mathf.Max(0, numOfSlots)];
		
		TelvetroGameMode mode = AySingleton<GameMode>.instance as TelvetroGameMode;
		if (mode == null || mode.progression == null)
		{
			return;
		}
		
		PowerupType[] startingPowerups = mode.progression.powerups.CalculateStartingPoweups(holdingPowerups.Length);
		for (int i = 0; i < holdingPowerups.Length; i++)
		{
			PowerupType type = startingPowerups[i];
			if (type == PowerupType.None)
			{
				continue;
			}
			
			PowerupData data = AySingleton<GameObjectFactory>.instance.GetDataFor(type);
			if (data != null)
			{
				holdingPowerups[i] = data;
				RaisePickup(i, type);
			}
		}
	}
	
	/// <summary>
	/// A picked-up power-up goes into the first free slot; with no free slot it is used at once.
	/// </summary>
	public void acceptPowerUp(PowerupData data)
	{
		if (data == null)
		{
			return;
		}
		
		int freeSlot = System.Array.IndexOf(holdingPowerups, null);
		if (freeSlot >= 0)
		{
			holdingPowerups[freeSlot] = data;
			RaisePickup(freeSlot, data.ptype);
		}
		else
		{
			Activate(data);
		}
		
		GameModerator moderator = GameModerator.GetInstance();
		TutorialGameRules tutorial = AySingleton<TutorialGameRules>.instance;
		if (tutorial != null && tutorial.IsActive() && moderator != null && moderator.firstPlayerInfo != null && moderator.firstPlayerInfo.bikeScript == bike)
		{
			tutorial.ActionPerformed(TutorialGameRules.TutorialAction.PICK_UP_POWERUP);
		}
	}
	
	public bool hasPowerup(int slot)
	{
		return slot >= 0 && slot < holdingPowerups.Length && holdingPowerups[slot] != null;
	}
	
	/// Switches on the power-up of that slot and empties the slot. A dead bike uses nothing.
	public void triggerPowerUp(int slot)
	{
		if (!hasPowerup(slot) || bike == null || !bike.IsAlive())
		{
			return;
		}
		
		PowerupData data = holdingPowerups[slot];
		holdingPowerups[slot] = null;
		Activate(data);
	}
	
	public void UseFirstPowerUp()
	{
		for (int i = 0; i < holdingPowerups.Length; i++)
		{
			if (hasPowerup(i))
			{
				triggerPowerUp(i);
				return;
			}
		}
	}
	
	/// Uses a held power-up of that type; false when none is held.
	public bool TryUsePowerup(PowerupType type)
	{
		for (int i = 0; i < holdingPowerups.Length; i++)
		{
			if (hasPowerup(i) && holdingPowerups[i].ptype == type)
			{
				triggerPowerUp(i);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// The AI's choice for one slot. Nothing is used while an effect is running; a power-up that
	/// gets the bike over or through walls waits for a wall close ahead; the rest are used at once.
	/// </summary>
	public bool ShouldUsePowerup(int slot)
	{
		if (!hasPowerup(slot) || IsUsingPowerup() || bike == null || !bike.IsAlive())
		{
			return false;
		}
		
		PowerupData data = holdingPowerups[slot];
		IPowerupEffect effect = data as IPowerupEffect;
		if (effect != null)
		{
			return effect.ShouldUse(bike);
		}
		
		if (data.ghosted || data.juggernauted || data.jumpBonus > 0.0f)
		{
			ObstacleDetector detector = bike.obstacleDetector;
			// A ray that hits nothing reports distance 0.
			float distance = detector != null ? detector.FrontObstacleDistance() : 0.0f;
			return distance > 0.0f && distance < bike.Speed() * aiReactionTime;
		}
		return true;
	}
	
	public bool IsUsingPowerup()
	{
		return powerupStack.Count > 0;
	}
	
	public bool IsGhosted()
	{
		foreach (PowerupData data in powerupStack)
		{
			if (data.ghosted)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsJuggernaut()
	{
		foreach (PowerupData data in powerupStack)
		{
			if (data.juggernauted)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool HasJumpBonus()
	{
		return currentPowerup != null && currentPowerup.jumpBonus > 0.0f;
	}
	
	public bool HasCountdownToShow()
	{
		return currentPowerup != null && currentPowerup.hasCountdown;
	}
	
	void Update()
	{
		for (int i = activeEffects.Count - 1; i >= 0; i--)
		{
			ActiveEffect active = activeEffects[i];
			
			// Bullet time switched on while the game was paused starts once it runs again.
			if (active.data.timeSlowed && !active.timeSlowApplied)
			{
				ApplyTimeSlow(active);
			}
			
			// Bullet time does not stretch its own length.
			active.timeLeft -= active.timeSlowApplied ? Time.deltaTime / active.data.timeFactor : Time.deltaTime;
			if (active.timeLeft <= 0.0f)
			{
				EndEffect(active);
			}
		}
		
		powerupTimeLeft = activeEffects.Count > 0 ? activeEffects[activeEffects.Count - 1].timeLeft : 0.0f;
	}
	
	/// A bike that is switched off (it crashed, or the round is torn down) keeps no effect running.
	void OnDisable()
	{
		for (int i = activeEffects.Count - 1; i >= 0; i--)
		{
			EndEffect(activeEffects[i]);
		}
	}
	
	private void RaisePickup(int slot, PowerupType type)
	{
		if (OnPowerUpPickup != null)
		{
			OnPowerUpPickup(slot, type);
		}
	}
	
	private void Activate(PowerupData data)
	{
		ActiveEffect active = new ActiveEffect();
		active.data = data;
		active.timeLeft = data.length;
		activeEffects.Add(active);
		
		// Pushed before Activate: BikeScript.ChangeWallColor keeps the bike's own trail colour only
		// when the effect being switched on is the bottom one (Count == 1).
		powerupStack.Push(data);
		currentPowerup = data;
		powerupTimeLeft = data.length;
		
		if (data.timeSlowed)
		{
			ApplyTimeSlow(active);
		}
		
		data.Activate(bike);
	}
	
	/// <summary>
	/// The effect leaves the stack before Deactivate when it is the last one, and after it
	/// otherwise, so ChangeWallColor never sees Count == 1 on the way out and the saved trail
	/// colour is not overwritten with a power-up's colour.
	/// </summary>
	private void EndEffect(ActiveEffect active)
	{
		bool lastEffect = activeEffects.Count == 1;
		activeEffects.Remove(active);
		if (lastEffect)
		{
			RebuildStack();
		}
		
		UndoTimeSlow(active);
		if (bike != null)
		{
			active.data.Deactivate(bike);
		}
		
		RebuildStack();
	}
	
	private void RebuildStack()
	{
		powerupStack.Clear();
		foreach (ActiveEffect active in activeEffects)
		{
			powerupStack.Push(active.data);
		}
		
		if (activeEffects.Count > 0)
		{
			ActiveEffect newest = activeEffects[activeEffects.Count - 1];
			currentPowerup = newest.data;
			powerupTimeLeft = newest.timeLeft;
		}
		else
		{
			currentPowerup = null;
			powerupTimeLeft = 0.0f;
		}
	}
	
	/// Bullet time slows the whole game by timeFactor; it waits while time is stopped.
	private void ApplyTimeSlow(ActiveEffect active)
	{
		if (active.data.timeFactor > 0.0f && Time.timeScale > 0.0f)
		{
			Time.timeScale *= active.data.timeFactor;
			active.timeSlowApplied = true;
		}
	}
	
	private void UndoTimeSlow(ActiveEffect active)
	{
		if (active.timeSlowApplied)
		{
			active.timeSlowApplied = false;
			// Time never runs faster than normal, even if the scale was reset meanwhile.
			Time.timeScale = Mathf.Min(1.0f, Time.timeScale / active.data.timeFactor);
		}
	}
}
