/*
 * One row of the powerup store: it shows a powerup's icon, owned count and price, and forwards
 * taps on its buy and use buttons to callbacks supplied by the owning screen. The owned count
 * comes from the shared Purchasables and is refreshed whenever UpdateQty is called.
 */
using System;
using UnityEngine;

public class InventorySlot : MonoBehaviour
{
	/// <summary>
	/// Static and filled by the first Start, so UpdateQty on any slot needs some slot to have
	/// started first.
	/// </summary>
	static Purchasables purchases = null;
	
	public UIButton buyButton;
	public UIButton usageButton;
	public SpriteText qtyText;
	public SpriteText priceText;
	public PowerupType powerupType;
	
	public UIStateToggleBtn powerupIcon;
	
	public GameObject qtyRing;

	private System.Action<PowerupType> buyCallback;
	private System.Action<PowerupType> usageCallback;
	
	void Start()
	{
		if (purchases == null)
		{
			purchases = AySingleton<LSApplication>.instance.purchases;
		}
		
		// Uses the same type-to-frame mapping as the starting slots so both icons match.
		int val = ActivatedStartingSlot.GetToggleState(powerupType);
		
		powerupIcon.SetToggleState(val);
		buyButton.SetInputDelegate(OnBuyInput);
		usageButton.SetInputDelegate(OnUsageInput);

		UpdateQty();

		priceText.Text = LSPrices.GetPowerupCost(powerupType).ToString();
	}
	
	/// <summary>
	/// Until this is called, taps on either button do nothing.
	/// </summary>
	public void Initialize(System.Action<PowerupType> buyCallback_, System.Action<PowerupType> useCallback_)
	{
		buyCallback = buyCallback_;
		usageCallback = useCallback_;
	}
	
	public void UpdateQty()
	{
		qtyText.Text = purchases.NumOfPowerupsInInventory(powerupType).ToString();
	}
	
	private void OnBuyInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && buyCallback != null)
		{
			buyCallback(powerupType);
		}
	}
	
	private void OnUsageInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && usageCallback != null)
		{
			usageCallback(powerupType);
		}
	}
}
