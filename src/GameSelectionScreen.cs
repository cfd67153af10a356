/*
 * Lets the player pick a game mode. Each mode button builds that GameMode and then pushes
 * BIKE_SELECTION, while Back pops this panel. The bike selection panel's OnEnable reads the
 * GameMode singleton for its settings.
 */
using UnityEngine;

public class GameSelectionScreen : MonoBehaviour {

	
	public UIButton challengeButton;
	public UIButton survivalButton;
	public UIButton quickPlayButton;
	public UIButton backButton;
	
	/// <summary>
	/// The one target shared by all three mode buttons, set in Start.
	/// </summary>
	MasterPanelManager.Panel nextPanel;

	void Start () {
		nextPanel = MasterPanelManager.Panel.BIKE_SELECTION;
		
		challengeButton.SetInputDelegate(OnChallengeInput);
		survivalButton.SetInputDelegate(OnSurvivalInput);
		quickPlayButton.SetInputDelegate(OnQuickPlayInput);
		backButton.SetInputDelegate(OnBackButton);
		
	}

	void OnChallengeInput (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {

			// The mode is built before the push, so the pushed panel can read it when it is
			// enabled.
			GameMode.BuildGameMode(GameMode.Name.CHALLENGE);
			AySingleton<LSApplication>.instance.PushGUIPanel(nextPanel);
		}
	}

	void OnSurvivalInput (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {

			GameMode.BuildGameMode(GameMode.Name.SURVIVAL);
			AySingleton<LSApplication>.instance.PushGUIPanel(nextPanel);
		}
	}

	void OnQuickPlayInput (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {

			GameMode.BuildGameMode(GameMode.Name.QUICK_PLAY);
			AySingleton<LSApplication>.instance.PushGUIPanel(nextPanel);
		}
	}
	
	void OnBackButton (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			AySingleton<LSApplication>.instance.PopGUIPanel();
			
		}
	}
}
