/*
 * Gives the credits screen two exits. Back pops one panel off the application's stack, and Main
 * Menu calls GoBackToMainMenu with false.
 */
using UnityEngine;

public class CreditsScreen : MonoBehaviour {
	public UIButton mainMenuButton;
	public UIButton backButton;

	// Use this for initialization
	void Start () {
		backButton.SetInputDelegate(BackButtonPress);
		mainMenuButton.SetInputDelegate(MainMenuButtonPress);
	}

	void MainMenuButtonPress (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			// The false is passed through unchanged; its meaning lies in LSApplication.
			AySingleton<LSApplication>.instance.GoBackToMainMenu(false);
		}
	}

	void BackButtonPress (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			AySingleton<LSApplication>.instance.PopGUIPanel();
		}
	}
}
