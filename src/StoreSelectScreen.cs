/*
 * Store choice screen: one button pushes the bike selection panel and the other pushes the powerup
 * store panel. Both respond only to taps, and the panels are stacked so Back can return here.
 */
using UnityEngine;

public class StoreSelectScreen : MonoBehaviour
{
	public UIButton bikeStoreButton;
	public UIButton powerupStoreButton;

	void Start()
	{
		bikeStoreButton.SetInputDelegate(OnBikeInput);
		powerupStoreButton.SetInputDelegate(OnPowerupInput);
	}

	private void OnBikeInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.BIKE_SELECTION);
		}
	}

	private void OnPowerupInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.BUY_POWERUPS);
		}
	}
}
