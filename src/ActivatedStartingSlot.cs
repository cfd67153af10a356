/*
 * Shows the powerup chosen for one starting slot on the powerup screen by picking a frame of a
 * toggle-button icon. Each powerup type maps to a fixed toggle index in a dictionary shared by all
 * instances, and InventorySlot reads the same mapping. SetPowerupType is the only way the slot's
 * icon changes.
 */
using UnityEngine;
using System.Collections.Generic;

/*
Utility script for starting slots in powerup screen
*/
public class ActivatedStartingSlot : MonoBehaviour {
	/// <summary>
	/// Shared by every instance and filled once by the first Awake, so every slot uses the same
	/// type-to-frame mapping.
	/// </summary>
	static Dictionary<PowerupType, int> stateDictionary;

	public UIStateToggleBtn icon;
	public UIButton inputButton;
	public AyUtil.Activator activator;
	
	private Renderer iconRenderer;
	private bool initialized;
	
	void Awake()
	{
		activator = new AyUtil.Activator(this.gameObject);
		
		iconRenderer = icon.GetComponent<Renderer>();
		
		if (stateDictionary == null)
		{
			stateDictionary = new Dictionary<PowerupType, int>(8);
			stateDictionary[PowerupType.FireRing] = 0;
			stateDictionary[PowerupType.Acceleration] = 1;
			stateDictionary[PowerupType.Jump] = 2;
			stateDictionary[PowerupType.Juggernaut] = 3;
			stateDictionary[PowerupType.Ghost] = 4;
			stateDictionary[PowerupType.Missile] = 5;
		}
	}
	
	/// <summary>
	/// Returns 0 for a type with no entry, such as None, and also when no instance has run Awake
	/// yet.
	/// </summary>
	public static int GetToggleState(PowerupType type)
	{
		if (stateDictionary != null && stateDictionary.ContainsKey(type))
		{
			return stateDictionary[type];
		}
		
		return 0;
	}
	
	public void SetPowerupType(PowerupType type)
	{
		int value = GetToggleState(type);
		icon.SetToggleState(value);

		// None still selects frame 0, the FireRing image, so disabling the renderer is what makes
		// an empty slot show nothing.
		iconRenderer.enabled = (type != PowerupType.None);
	}
}
