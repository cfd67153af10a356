using UnityEngine;

namespace Host
{
	// The GAME panel's children ("[Panel] GameHUD"): results panels, touch controls, HUD texts.
	//
	// Tappable names (UIButton objects, unique):
	//   controls (EZControl)      LeftButton, RightButton, JumpButton, JumpRightButton, PauseButton,
	//                             Powerup0Button .. Powerup4Button (the powerup slots)
	//   [Panel] PauseMenu         ResumeButton, ReloadButton, PauseMenuButton
	//   [Panel] RoundWin          RoundWinMiddleButton
	//   [Panel] RoundLose         RoundLoseMiddleButton
	//   [Panel] WinScreen         WinScreenLeftButton, WinScreenMiddleButton
	//   [Panel] LevelWinChallenge LevelWinLeftButton (main menu), LevelWinRightButton (next level)
	//   [Panel] LevelWinSurvival  SurvivalWinLeftButton, SurvivalWinRightButton
	//   [Panel] GameOver          GameOverLeftButton (main menu), GameOverRightButton (restart),
	//                             GameOverExtraLifeButton (one more try, 250 bits)
	//   [Panel] TutorialLost      TutorialLostLeftButton (main menu), TutorialLostRightButton (retry)
	//
	// Built inside Engine.BuildScene (MenuScene), so every field is wired before the scripts' Awake runs. The results
	// panels are made before their ResultsScreenPanelManager object, so their scripts (LevelWinScreen, LSButton) start in
	// the scene's first frame, while everything is still shown, before the manager hides them. The one object outside
	// the panel is the tutorial message box (see Hud).
	public static class GameHud
	{
		public static void Build(Transform gamePanel)
		{
			GameObject[] panels = {
				WinScreen(gamePanel),
				Round("[Panel] RoundLose", "RoundLose", gamePanel),
				Round("[Panel] RoundWin", "RoundWin", gamePanel),
				LevelWin<LevelWinScreen>("[Panel] LevelWinChallenge", "LevelWin", gamePanel),
				LevelWin<LevelWinScreen>("[Panel] LevelWinSurvival", "SurvivalWin", gamePanel),
				Loading(gamePanel),
				Pause(gamePanel),
				GameOver(gamePanel),
				TutorialLost(gamePanel),
			};
			GameObject results = Host.Build.Obj("ResultsScreens", gamePanel);
			UIPanelManager manager = results.AddComponent<UIPanelManager>();
			results.AddComponent<ResultsScreenPanelManager>().panelManager = manager;
			foreach (GameObject panel in panels) panel.transform.parent = results.transform;

			DisplayHUD hud = Hud(gamePanel);
			Controls(gamePanel, hud);
			Splash(gamePanel);
			KillIndicator(gamePanel, hud.killsHud);
		}

		static SpriteText Text(string name, Transform parent, string text = "") { return Host.Build.Text(name, parent, text); }

		static UIButton Button(string name, Transform parent, Vector3 position)
		{
			UIButton button = Host.Build.Button(name, parent);
			button.transform.localPosition = position;
			return button;
		}

		static GameObject Panel(string name, Transform parent) { return Host.Build.Obj(name, parent); }

		// An LSButton: UIButton and script on one object, its label below it.
		static LSButton LsButton(string name, Transform parent, Vector3 position)
		{
			UIButton button = Button(name, parent, position);
			LSButton ls = button.gameObject.AddComponent<LSButton>();
			ls.mainButton = button;
			ls.label = Text(name + "Label", button.transform);
			return ls;
		}

		static GameObject WinScreen(Transform parent)
		{
			GameObject panel = Panel("[Panel] WinScreen", parent);
			Transform t = panel.transform;
			ChallengeWinScreen screen = panel.AddComponent<ChallengeWinScreen>();
			screen.levelRoundText = Text("WinScreenLevelRound", t);
			screen.livesCountText = Text("WinScreenLives", t);
			screen.roundCountText = Text("WinScreenRounds", t);
			screen.timeText = Text("WinScreenTime", t);
			screen.scoreText = Text("WinScreenScore", t);
			screen.enemiesKilledText = Text("WinScreenKills", t);
			screen.bitsText = Text("WinScreenBits", t);
			screen.leftButton = Button("WinScreenLeftButton", t, new Vector3(-5f, -8f, 0f));
			screen.middleButton = Button("WinScreenMiddleButton", t, new Vector3(0f, -8f, 0f));
			return panel;
		}

		// "[Panel] RoundWin" and "[Panel] RoundLose": both are RoundScreens (TelvetroGameMode and the rules ask for one).
		static GameObject Round(string name, string prefix, Transform parent)
		{
			GameObject panel = Panel(name, parent);
			Transform t = panel.transform;
			RoundScreen screen = panel.AddComponent<RoundScreen>();
			screen.topGraphicText = Text(prefix + "Title", t);
			screen.lifeCountText = Text(prefix + "Lives", t);
			screen.bitsEarnedText = Text(prefix + "Bits", t);
			screen.middleButton = Button(prefix + "MiddleButton", t, new Vector3(0f, -8f, 0f));
			screen.middleButtonText = Text(prefix + "MiddleLabel", screen.middleButton.transform);
			return panel;
		}

		// LevelWinScreen and GameOverScreen: the left button is "main menu", the right one "next level"/"restart".
		static GameObject LevelWin<T>(string name, string prefix, Transform parent) where T : LevelWinScreen
		{
			GameObject panel = Panel(name, parent);
			Transform t = panel.transform;
			T screen = panel.AddComponent<T>();
			screen.titleText = Text(prefix + "Title", t);
			screen.displayedInformation1 = Text(prefix + "Bits", t);
			screen.displayedInformation2 = Text(prefix + "Score", t);
			screen.displayedInformationTitle3 = Text(prefix + "InfoTitle3", t);
			screen.displayedInformation3 = Text(prefix + "Info3", t);
			screen.mainMenuButton = LsButton(prefix + "LeftButton", t, new Vector3(-5f, -8f, 0f));
			screen.nextLevelButton = LsButton(prefix + "RightButton", t, new Vector3(5f, -8f, 0f));
			screen.mainMenuButtonTransform = screen.mainMenuButton.transform;
			screen.nextLevelButtonTransform = screen.nextLevelButton.transform;
			return panel;
		}

		static GameObject GameOver(Transform parent)
		{
			GameObject panel = LevelWin<GameOverScreen>("[Panel] GameOver", "GameOver", parent);
			GameOverScreen screen = panel.GetComponent<GameOverScreen>();
			screen.oneMoreTry = Button("GameOverExtraLifeButton", panel.transform, new Vector3(0f, -14f, 0f));
			Text("GameOverExtraLifeLabel", screen.oneMoreTry.transform, "one more try: 250 bits");
			return panel;
		}

		static GameObject Loading(Transform parent)
		{
			GameObject panel = Panel("[Panel] LoadingScreen", parent);
			Text("ResultsLoadingText", panel.transform, "LOADING");
			return panel;
		}

		static GameObject Pause(Transform parent)
		{
			GameObject panel = Panel("[Panel] PauseMenu", parent);
			Transform t = panel.transform;
			Text("PauseTitle", t, "PAUSED");
			PauseScreen screen = panel.AddComponent<PauseScreen>();
			screen.resumeButton = Button("ResumeButton", t, new Vector3(0f, 4f, 0f));
			screen.reloadArena = Button("ReloadButton", t, new Vector3(0f, 0f, 0f));
			screen.mainMenuButton = Button("PauseMenuButton", t, new Vector3(0f, -4f, 0f));
			Text("ResumeLabel", screen.resumeButton.transform, "resume");
			Text("ReloadLabel", screen.reloadArena.transform, "reload arena");
			Text("PauseMenuLabel", screen.mainMenuButton.transform, "main menu");
			return panel;
		}

		static GameObject TutorialLost(Transform parent)
		{
			GameObject panel = Panel("[Panel] TutorialLost", parent);
			Transform t = panel.transform;
			TutorialLostScreen screen = panel.AddComponent<TutorialLostScreen>();
			screen.title = Text("TutorialLostTitle", t);
			screen.leftButton = LsButton("TutorialLostLeftButton", t, new Vector3(-5f, -8f, 0f));
			screen.rightButton = LsButton("TutorialLostRightButton", t, new Vector3(5f, -8f, 0f));
			return panel;
		}

		// DisplayHUD and the HUD parts around it; "SurvivalModeHUD" is found by name (SurvivalLevelProgression).
		static DisplayHUD Hud(Transform parent)
		{
			GameObject go = Host.Build.Obj("HUD", parent);
			Transform t = go.transform;
			DisplayHUD hud = go.AddComponent<DisplayHUD>();

			GameObject kills = Host.Build.Obj("KillsHUD", t);
			hud.killsHud = kills.AddComponent<KillsHUD>();
			hud.killsHud.scoreText = Text("KillsText", kills.transform);

			GameObject time = Host.Build.Obj("TimeHUD", t);
			hud.timeHud = time.AddComponent<TimeHUD>();
			hud.timeHud.timeText = Text("TimeText", time.transform, "0:00");

			GameObject survival = Host.Build.Obj("SurvivalModeHUD", t);
			hud.survivalHud = survival.AddComponent<SurvivalModeHUD>();
			hud.survivalHud.playerLifes = new[] { Life("PlayerLife1", survival.transform), Life("PlayerLife2", survival.transform) };
			hud.survivalHud.enemyLifes = new[] { Life("EnemyLife1", survival.transform), Life("EnemyLife2", survival.transform) };

			GameObject indicator = Host.Build.Obj("PowerupIndicator", t);
			hud.powerupIndicator = indicator.AddComponent<PowerupIndicator>();
			hud.powerupIndicator.pickedUpText = Faded("PowerupPickedUpText", indicator.transform, "powerup");
			hud.powerupIndicator.powerUpName = Faded("PowerupNameText", indicator.transform, "");
			hud.powerupIndicator.powerupCountdown = Text("PowerupCountdownText", indicator.transform);

			// Outside the panels, on the UI root: TutorialGameRules finds it with FindObjectOfType when a scene starts,
			// while the GAME panel is still hidden. It hides its own text until a tutorial step shows one.
			SpriteText box = Text("TutorialMessageBox", parent.root);
			hud.tutorialBox = box.gameObject.AddComponent<TutorialMessageBox>();
			hud.tutorialBox.msgBox = box;

			GameObject bits = Host.Build.Obj("BitsCount", t);
			bits.AddComponent<BitsCount>().bitsCount = Text("BitsText", bits.transform);
			return hud;
		}

		static GameObject Life(string name, Transform parent)
		{
			return Host.Build.Paint(Host.Build.Obj(name, parent)).gameObject;
		}

		static SpriteText Faded(string name, Transform parent, string text)
		{
			SpriteText s = Text(name, parent, text);
			s.gameObject.AddComponent<TextFade>().text = s;
			return s;
		}

		// EZControl: turn, jump and pause buttons and five powerup slots (Purchasables.numOfPowerupSlots) under a pivot.
		static EZControl Controls(Transform parent, DisplayHUD hud)
		{
			GameObject go = Host.Build.Obj("Controls", parent);
			Transform t = go.transform;
			EZControl control = go.AddComponent<EZControl>();
			control.leftButton = Button("LeftButton", t, new Vector3(-14f, -6f, 0f));
			control.rightButton = Button("RightButton", t, new Vector3(14f, -6f, 0f));
			control.jumpLeft = new[] { Button("JumpButton", t, new Vector3(-14f, 0f, 0f)), Button("JumpRightButton", t, new Vector3(14f, 0f, 0f)) };
			control.pauseButton = Button("PauseButton", t, new Vector3(14f, 10f, 0f));
			control.cooldownLeft = Text("JumpCooldownText", t);
			control.displayHud = hud;
			control.survivalHud = hud.survivalHud;
			control.powerupIndicator = hud.powerupIndicator;

			GameObject pivot = Host.Build.Obj("PowerupSlotsPivot", t);
			pivot.transform.localPosition = new Vector3(0f, -8f, 0f);
			control.powerupPivot = pivot.transform;
			control.powerups = new ActivatedStartingSlot[5];
			for (int i = 0; i < control.powerups.Length; i++)
			{
				GameObject slot = Host.Build.Obj("PowerupSlot" + i, pivot.transform);
				slot.transform.localPosition = new Vector3(i * 3f - 6f, 0f, 0f);
				ActivatedStartingSlot s = slot.AddComponent<ActivatedStartingSlot>();
				s.icon = Host.Build.Shown<UIStateToggleBtn>("Powerup" + i + "Icon", slot.transform);
				s.inputButton = Button("Powerup" + i + "Button", slot.transform, Vector3.zero);
				control.powerups[i] = s;
			}
			return control;
		}

		static StartRoundSplash Splash(Transform parent)
		{
			GameObject go = Host.Build.Obj("StartRoundSplash", parent);
			Transform t = go.transform;
			StartRoundSplash splash = go.AddComponent<StartRoundSplash>();
			splash.levelName = Text("SplashLevelName", t);
			splash.roundDesc = Text("SplashRound", t);
			splash.livesDesc = Text("SplashLives", t);
			splash.countDown = Text("SplashCountdown", t);
			return splash;
		}

		static KillIndicator KillIndicator(Transform parent, KillsHUD killsHud)
		{
			GameObject go = Host.Build.Obj("KillIndicator", parent);
			KillIndicator indicator = go.AddComponent<KillIndicator>();
			indicator.killMessageText = Text("KillMessageText", go.transform);
			indicator.scoreText = Text("KillScoreText", go.transform);
			indicator.killHud = killsHud;
			return indicator;
		}
	}
}
