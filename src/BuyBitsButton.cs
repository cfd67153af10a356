/*
 * Opens the bits purchase panel on top of the panel stack when its button is tapped.
 */
using UnityEngine;

public class BuyBitsButton : MonoBehaviour {
	public UIButton button;

	void Start () {
		button.SetInputDelegate(OnBuyInput);
	}

	void OnBuyInput (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.PURCHASE_BITS);
		}
	}
}
