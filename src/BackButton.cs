/*
 * Makes a button pop the top GUI panel off the application's panel stack when tapped.
 */
using UnityEngine;

public class BackButton : MonoBehaviour {
	public UIButton button;

	void Start () {

		if (button == null) {
			button = GetComponent<UIButton>();
			
		}
		button.SetInputDelegate(OnBackInput);
	}

	void OnBackInput (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			AySingleton<LSApplication>.instance.PopGUIPanel();
		}
	}
}
