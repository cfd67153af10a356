/*
 * Connects the game HUD panel to the panel stack. On activation with no GameModerator, it starts a
 * game through GameFactory and marks the app as loading until the factory's callback clears the
 * flag. When another panel covers it, it freezes time and restores the saved scale on return. When
 * it leaves the stack, it dismisses the results screen.
 */
using UnityEngine;

using AyLib;

public class GameScreen : AyPanel {
	

	LSApplication app;
	ResultsScreenPanelManager resultsManager;

	float lastTimeScale;
	/// <summary>
	/// True only while another panel sits above GAME on the stack; both panel callbacks read it.
	/// </summary>
	bool wasInStack;

	GameFactory gameFactory;

	void Start () {
		app = AySingleton<LSApplication>.instance;

		resultsManager = GetComponentInChildren<ResultsScreenPanelManager>();
		gameFactory = FindObjectOfType(typeof(GameFactory)) as GameFactory;
	}
	
	public override void OnPanelActivate() {
		if (wasInStack) {
			Time.timeScale = lastTimeScale;
		}
		
		if (GameModerator.GetInstance() == null) {

			AySingleton<LSApplication>.instance.isLoading = true;
			AyUtil.CallNext(() => { 
				gameFactory.StartGame(OnGameFinishedLoading);
			}) ;

			
		} 
		wasInStack = false;
		
	}


	public override void OnPanelDeactivate() {
		wasInStack = app.PanelStackContains(MasterPanelManager.Panel.GAME);

		if (wasInStack) {
			lastTimeScale = Time.timeScale;
			Time.timeScale = 0;
		} else {

			resultsManager.Dismiss();
		}

	}

	void OnGameFinishedLoading () {

		// The loading flag is cleared through AyUtil.CallNext, not directly in the callback.
		AyUtil.CallNext(() => {
			AySingleton<LSApplication>.instance.isLoading = false;
			
		});
	}


}
