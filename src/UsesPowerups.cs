using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UsesPowerups : MonoBehaviour {
  public PowerupData[] holdingPowerups;
  public PowerupData currentPowerup;
  public Stack<PowerupData> powerupStack = new Stack<PowerupData>();
  public float powerupTimeLeft;
  public event System.Action<int, PowerupType> OnPowerUpPickup;
  public void InitializePowerups(int numOfSlots) { }
  public void acceptPowerUp(PowerupData data) { }
  public bool hasPowerup(int slot) { return false; }
  public void triggerPowerUp(int slot) { }
  public void UseFirstPowerUp() { }
  public bool TryUsePowerup(PowerupType type) { return false; }
  public bool ShouldUsePowerup(int slot) { return false; }
  public bool IsUsingPowerup() { return false; }
  public bool IsGhosted() { return false; }
  public bool IsJuggernaut() { return false; }
  public bool HasJumpBonus() { return false; }
  public bool HasCountdownToShow() { return false; }
}
