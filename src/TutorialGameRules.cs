/*
 * Runs the tutorial as a game mode: a fixed list of steps, each showing a message and waiting for
 * one player action. Activate starts a coroutine that waits for the moderator's first player,
 * locks every control, hides the kill and time huds, stops normal powerup spawning, and after the
 * game's starting phase activates the first step. ActionPerformed advances only when the reported
 * action matches the current step. The game counts as won once every step is done, or lost when
 * the player's bike dies, and OnGameOver then shows a complete or incomplete screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialGameRules : AySingleton<TutorialGameRules>, LSApplication.PanelObserver, TelvetroGameMode.GameRules {
	
	/// <summary>
	/// Gates ActionPerformed and the delayed message-box callbacks; Activate sets it and Deactivate
	/// clears it.
	/// </summary>
	private bool active = false;
	private bool activating = false;

	private TutorialStep curStep = null;
	/// <summary>
	/// When this reaches allSteps.Count every step is finished, which IsGameOver reads as a win.
	/// </summary>
	private int curStepIndex = 0;
	private List<TutorialStep> allSteps = null;

	private TutorialMessageBox msgBox = null;
	private EZControl controls = null;
	private PowerupFactory powerupFactory = null;
	
	public enum TutorialAction
	{
		TURNED_LEFT,
		TURNED_RIGHT,
		SUCCESSFUL_JUMP,
		PICK_UP_POWERUP,
		USED_POWERUP,
		OK_ON_MSG_BOX,
		BACK_BUTTON,
		GAME_RESTART,
		GAME_START,
		KILLED_AI_BIKE,
	}

	public class TutorialStep
	{
		public string tutorialText = string.Empty;
		public TutorialAction  waitingForAction;

		public TutorialStep(string text, TutorialAction action) {
			tutorialText = text;
			waitingForAction = action;
		}
	}
	
	public TutorialGameRules() {
		// Steps are built once and reused; Activate only resets the index to 0.
		allSteps = BuildSteps();
	}

	protected override void SingletonAwake() {
		// delay finding msg box and ez control's "tutorial control" until our respective objects awake and start running
		AyUtil.CallNext(() => {
			// Registering here makes OnSceneStart and OnSceneEnd run on scene changes.
			AySingleton<LSApplication>.instance.AddPanelObserver(this);
			msgBox = (TutorialMessageBox)FindObjectOfType(typeof(TutorialMessageBox));
			controls = (EZControl)FindObjectOfType( typeof(EZControl) );
		});
	}
	
	/// <summary>
	/// Until the coroutine activates the first step, curStep is null, so ActionPerformed ignores
	/// every action.
	/// </summary>
	public void Activate() {
		active = true;
		curStepIndex = 0;
		AyUtil.dummyBehaviour.StartCoroutine( Activate_Coroutine() );
	}
	
	public void Deactivate() {
		// After the last step ActionPerformed has already cleared curStep, so only an unfinished
		// tutorial has a step and message box to take down.
		if( curStepIndex < allSteps.Count ) {
			DeactivateCurStep();
		}
		active = false;
	}
	
	public bool IsActive() {
		return active;
	}
	
	public bool IsGameOver(GameModerator mod) {
		// NOTE: this is called every frame
		
		// won game
		if( curStepIndex == allSteps.Count ) {
			return true;
		}
		
		// lost game
		return !mod.firstPlayerInfo.bikeScript.IsAlive();
	}

	public void OnGameOver(bool playerWon, BikeScript winningBike, out bool doPowerupsCarryOver, out bool bonusRoundEarned) {

		doPowerupsCarryOver = false;
		bonusRoundEarned = false;
		// Deactivating first stops any later step or delayed message from firing behind the
		// results screen.
		Deactivate();

		// analytics
		LSAnalytics.GameResult gameResult = playerWon ? LSAnalytics.GameResult.WIN : LSAnalytics.GameResult.LOSE;
		AySingleton<LSAnalytics>.instance.LevelFinished(gameResult);
		
		ResultsScreenPanelManager panelManager = GameModerator.GetInstance().panelManager;

		if( playerWon ) {
			GameObject panelObj = panelManager.FindPanelObject( ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN );
			RoundScreen roundScreen = panelObj.GetComponent<RoundScreen>();

			RoundScreen.Settings settings = new RoundScreen.Settings();
			settings.mainTitleText = "Tutorial\nComplete";
			settings.livesText = " ";
			settings.middleButton.active = true;
			settings.middleButton.message = "Main Menu";
			settings.middleButton.callback = () => {
				AySingleton<LSApplication>.instance.GoBackToMainMenu(true);
			};

			roundScreen.ActivateScreen( settings );
			panelManager.SetPanel( ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN );
		}
		else {
			// show lost screen
			TutorialLostScreen.Settings settings = new TutorialLostScreen.Settings();
			settings.leftButton.active = true;
			settings.leftButton.message = "main menu";
			settings.leftButton.callback = () => {
				AySingleton<LSApplication>.instance.GoBackToMainMenu(true);
			};
			settings.rightButton.active = true;
			settings.rightButton.message = "retry";
			settings.rightButton.callback = () => {
				// analytics
				AySingleton<LSAnalytics>.instance.LevelStarted(0, null);

				AySingleton<LSApplication>.instance.RestartScene();
			};
			settings.title = "tutorial\nincomplete";
			
			TutorialLostScreen screen = panelManager.GetPanelScript<TutorialLostScreen>( ResultsScreenPanelManager.Panel.TUTORIAL_LOSE_SCREEN );
			screen.SetSettings( settings );
			panelManager.SetPanel( ResultsScreenPanelManager.Panel.TUTORIAL_LOSE_SCREEN );
		}
	}
	
	public Loader.Settings BuildLoaderSettings() {
		Loader.Settings settings = new Loader.Settings();
		// One human and no AI at load; the AI bike is spawned later, by the KILLED_AI_BIKE step
		// through Loader.SpawnAIBike.
		settings.arenaPrefab = AySingleton<GameObjectFactory>.instance.newArenas[5];
		settings.numOfHumans = 1;
		settings.numOfAI = 0;
		settings.speedMultiplier = 0.6f;
		settings.isSpawningObstacles = false;
		settings.numOfSpawningObstacles = 0;
		settings.useNewAI = false;
		settings.aiDifficulty = AIPlayer.DifficultySetting.MEDIUM;
		settings.createBitsFactory = false;
		// Colors are queued in this order, so Pink comes out first.
		settings.aiColorPreference.Enqueue("Pink");
		settings.aiColorPreference.Enqueue("Green");
		settings.aiColorPreference.Enqueue("Blue");
		settings.aiColorPreference.Enqueue("Yellow");
		return settings;
	}
	
	public TelvetroGameMode.GameRulesType GetRulesType() {
		return TelvetroGameMode.GameRulesType.TUTORIAL;
	}
	
	public void OnAppPanelChange(MasterPanelManager.Panel oldPanel, MasterPanelManager.Panel newPanel) {}
	
	public void OnSceneEnd(MasterPanelManager.Panel oldPanel) {
		
		// if scene ended incidentally (like player hit back button) deactivate ourselves
		if( oldPanel != MasterPanelManager.Panel.GAME ) {
			Deactivate();
		}

		// null out our msg box link cuz it doesn't exist in any other scene and we'll lazilly look it up later
		if( msgBox != null ) {
			msgBox = null;
			controls = null;
		}
	}
	
	public void OnSceneStart(MasterPanelManager.Panel newPanel) {
		
		// Both links are looked up again on each scene start; outside the game scene these lookups
		// can come back null.
		msgBox = (TutorialMessageBox)FindObjectOfType(typeof(TutorialMessageBox));
		controls = (EZControl)FindObjectOfType( typeof(EZControl) );
		
		if( active && newPanel != MasterPanelManager.Panel.GAME ) {
			Deactivate();
		}
	}
	
	
	
	// private methods ...
	
	private List<TutorialStep> BuildSteps() {
		// Six steps in play order; the capacity argument only sizes the list at first, so all six
		// are kept.
		return new List<TutorialStep>(5) {
			new TutorialStep("Turn right", TutorialAction.TURNED_RIGHT),
			new TutorialStep("Turn left", TutorialAction.TURNED_LEFT),
			new TutorialStep("Jump", TutorialAction.SUCCESSFUL_JUMP),
			new TutorialStep("Pick up a powerup\non the map" , TutorialAction.PICK_UP_POWERUP),
			new TutorialStep("Press the button on\nthe bottom to use\nthe powerup" , TutorialAction.USED_POWERUP),
			new TutorialStep("Kill the other bike\nusing the bike wall\nor powerups" , TutorialAction.KILLED_AI_BIKE),
		};
	}

	public void ActionPerformed(TutorialAction action) {
		
		if( !active ) {
			return;
		}
		
		// deactivate old step?
		if( curStep != null && curStep.waitingForAction == action ) {
			DeactivateCurStep();
			curStepIndex++;
			
			if( curStepIndex < allSteps.Count ) {
				ActivateStep( allSteps[curStepIndex] );
			}
		}
	}
	
	private void ActivateStep(TutorialStep newStep) {
		
		curStep = newStep;
		
		// activate control?
		switch( curStep.waitingForAction ) {
		case TutorialAction.TURNED_LEFT:
			controls.tutorialControls.EnableControl( EZControl.TutorialControls.ContorlType.LEFT_TURN );
			break;
		case TutorialAction.TURNED_RIGHT:
			controls.tutorialControls.EnableControl( EZControl.TutorialControls.ContorlType.RIGHT_TURN );
			break;
		case TutorialAction.SUCCESSFUL_JUMP:
			controls.tutorialControls.EnableControl( EZControl.TutorialControls.ContorlType.JUMP );
			break;
		case TutorialAction.USED_POWERUP:
			controls.tutorialControls.EnableControl( EZControl.TutorialControls.ContorlType.POWERUPS );
			break;
		case TutorialAction.PICK_UP_POWERUP:
		{
			Vector3[] positions;
			PowerupType[] powerupTypes;
			PopulatePowerupPositionsAndTypes(out positions, out powerupTypes);
			powerupFactory.SpawnForTutorial(positions, powerupTypes);
			controls.tutorialControls.EnableControl( EZControl.TutorialControls.ContorlType.POWERUPS );
			break;
		}
		case TutorialAction.KILLED_AI_BIKE:
		{
			// The kill step's message box hides itself after 4 seconds if the tutorial is still
			// active.
			Loader loader = (Loader)FindObjectOfType(typeof(Loader));
			if( loader != null ) {
				loader.SpawnAIBike();
			}
			
			AyUtil.CallLater(4f, () => {
				if( msgBox != null && active ) {
					msgBox.Deactivate();
				}
			});
			break;
		}
		}
		
		// any message to display?
		if( !string.IsNullOrEmpty(curStep.tutorialText) ) {
			if( curStep.waitingForAction == TutorialAction.USED_POWERUP ) {
				// for "use powerup" wait a little to show msg box so player has time to pick one up
				AyUtil.CallLater(2f, () => {
					if( msgBox != null && active && curStep != null ) {
						msgBox.Activate(curStep.tutorialText, false);
					}
				});
			}
			else if( msgBox != null ) {
				msgBox.Activate(curStep.tutorialText, false);
			}
		}
	}
	
	private void DeactivateCurStep() {
		if( msgBox != null ) {
			msgBox.Deactivate();
		}
		// A null curStep makes ActionPerformed ignore actions until ActivateStep sets a new one.
		curStep = null;
	}

	private IEnumerator Activate_Coroutine() {
		activating = true;
		GameModerator moderator = GameModerator.GetInstance();
		
		// ensure game moderator is done initing that has our controls and hud
		while( moderator.firstPlayerInfo == null ) {
			yield return null;
		}
		// Replaces whatever control the scene lookup found with the first player's own control,
		// then locks it until steps unlock parts of it.
		controls = moderator.firstPlayerInfo.control;
		controls.tutorialControls.DisableAllControls();
		
		DisplayHUD hud = moderator.firstPlayerInfo.hud;
		hud.killsHud.visible = false;
		hud.timeHud.visible = false;

		// no powerups spawn during tutorial due to some glitchy visuals
		powerupFactory = moderator.arena.GetComponentInChildren<PowerupFactory>();
		powerupFactory.powerupsEnabled = false;

		// wait for game moderator to start game and the wait until it's done
		while( !moderator.startingGame ) {
			yield return null;
		}
		// Waiting first for startingGame to turn on and then off skips the start sequence, so the
		// first message appears once play begins.
		while( moderator.startingGame ) {
			yield return null;
		}
		
		// activate first step
		ActivateStep( allSteps[curStepIndex] );
		activating = false;
	}

	private void PopulatePowerupPositionsAndTypes(out Vector3[] positions, out PowerupType[] powerupTypes) {
		int size = 6;
		positions = new Vector3[size];

		BikeScript bike = GameModerator.GetInstance().firstPlayerInfo.bikeScript;
		// Five positions form a cross: the centre at (1, 1.5, -7) and four more 30 units away
		// along plus and minus x and z, for example (31, 1.5, -7). The sixth lies 25 units ahead
		// of the bike at the same height, in its path.
		positions[0] = new Vector3( 1f, 1.5f, -7f);
		positions[1] = positions[0] + new Vector3(30f, 0f, 0f);
		positions[2] = positions[0] + new Vector3(-30f, 0f, 0f);
		positions[3] = positions[0] + new Vector3(0f, 0f, 30f);
		positions[4] = positions[0] + new Vector3(0f, 0f, -30f);
		Vector3 forward = bike.transform.position + (bike.BikeForwardDirection() * 25f);
		forward.y = 1.5f;
		positions[5] = forward;

		powerupTypes = new PowerupType[size];
		// Each type goes with the position of the same index, so the powerup ahead of the bike is
		// a FireRing.
		powerupTypes[0] = PowerupType.Acceleration;
		powerupTypes[1] = PowerupType.FireRing;
		powerupTypes[2] = PowerupType.Acceleration;
		powerupTypes[3] = PowerupType.Juggernaut;
		powerupTypes[4] = PowerupType.Jump;
		powerupTypes[5] = PowerupType.FireRing;
	}
	
}
