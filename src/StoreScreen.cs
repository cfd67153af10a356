/*
 * Store screen: Back pops the current panel and the buy-more-bits button pushes the bits purchase
 * panel. Both act only on a tap event.
 */
using UnityEngine;

public class StoreScreen : MonoBehaviour 
{
	public UIButton buyMoreBitsButton;
	public UIButton backButton;

	void Start()
	{
		backButton.SetInputDelegate(OnBackInput);
		buyMoreBitsButton.SetInputDelegate(OnBuyMoreBits);
	}

	private void OnBackInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AySingleton<LSApplication>.instance.PopGUIPanel();
		}
	}

	private void OnBuyMoreBits(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.PURCHASE_BITS);
		}
	}
}
