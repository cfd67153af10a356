using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The application shell. It loads the save and builds the store at start, keeps the options,
/// and keeps the stack of menu panels that the scene's MasterPanelManager shows the top of.
/// Leaving or restarting a game reloads the menu scene, which tears the running game down; the
/// top panel is shown again once the new scene has started.
/// </summary>
public class LSApplication : AySingleton<LSApplication>
{
	public interface PanelObserver
	{
		void OnAppPanelChange(MasterPanelManager.Panel oldPanel, MasterPanelManager.Panel newPanel);
		void OnSceneEnd(MasterPanelManager.Panel oldPanel);
		void OnSceneStart(MasterPanelManager.Panel newPanel);
	}

	// Key and initialization vector of the encrypted save files (16 characters each).
	const string saveKey = "k3vR8wLq2ZtY6pNa";
	const string saveIV = "Hs4dGm9TcX1bWf7e";
	const string instanceIdKey = "UserId";

	public string version = "1.0";

	public Purchasables purchases;
	public LSInAppPurchasesStore store;
	public bool isLoading;
	public string messageBoxContents = string.Empty;

	AyStack<MasterPanelManager.Panel> panelStack = new AyStack<MasterPanelManager.Panel>();
	List<PanelObserver> observers = new List<PanelObserver>();
	MasterPanelManager panelManager;
	MasterPanelManager.Panel shownPanel = MasterPanelManager.Panel.NONE;
	bool sceneStarting = true;
	string instanceId;
	AyCrashDetector crashDetector;
	AyExceptionCatcher exceptionCatcher;

	public bool musicEnabled { get { return GetOption("MusicEnabled"); } set { SetOption("MusicEnabled", value); } }
	public bool soundsEnabled { get { return GetOption("SoundsEnabled"); } set { SetOption("SoundsEnabled", value); } }
	public bool screamsEnabled { get { return GetOption("ScreamsEnabled"); } set { SetOption("ScreamsEnabled", value); } }
	public bool randomsEnabled { get { return GetOption("RandomsEnabled"); } set { SetOption("RandomsEnabled", value); } }
	public bool powerupsEnabled { get { return GetOption("PowerupsEnabled"); } set { SetOption("PowerupsEnabled", value); } }
	public bool notificationsEnabled { get { return GetOption("NotificationsEnabled"); } set { SetOption("NotificationsEnabled", value); } }

	public int TargetFps
	{
		get { return PlayerPrefs.GetInt("TargetFps", 45); }
		set
		{
			PlayerPrefs.SetInt("TargetFps", value);
			Application.targetFrameRate = value;
		}
	}

	bool GetOption(string key)
	{
		return PlayerPrefs.GetInt(key, 1) != 0;
	}

	void SetOption(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	protected override void SingletonAwake()
	{
		if (!PlayerPrefs.HasKey(instanceIdKey))
		{
			PlayerPrefs.SetString(instanceIdKey, System.Guid.NewGuid().ToString("N"));
		}
		instanceId = PlayerPrefs.GetString(instanceIdKey);

		bool crashedLastTime;
		crashDetector = new AyCrashDetector(instanceId, out crashedLastTime);
		if (crashedLastTime)
		{
			Debug.Log("The last run did not close cleanly (instance " + crashDetector.GetLastCrashInstance() + ")");
		}
		exceptionCatcher = new AyExceptionCatcher(ReportError, instanceId);

		// The save is encrypted, so the cipher is set up before anything is loaded.
		AyCrypt.Initialize(saveKey, saveIV);
		purchases = new Purchasables();
		purchases.Load();
		store = new LSInAppPurchasesStore();
		Application.targetFrameRate = TargetFps;

		panelStack.Push(MasterPanelManager.Panel.MAIN_MENU);
	}

	void Start()
	{
		// Only the server can answer the version check (LocalBackend's empty confirmation has no latest_version).
		AySingleton<BackendDispatcher>.instance.Dispatch(new CheckVersionNumber(version, instanceId, OnOldVersion));
		LocalBackend localBackend = FindObjectOfType(typeof(LocalBackend)) as LocalBackend;
		if (localBackend != null)
		{
			AySingleton<BackendDispatcher>.instance.SetBackend(localBackend.ProcessCommand);
		}
	}

	void ReportError(LogInfo crashInfo)
	{
		crashInfo.SaveToFile("LastError.json");
	}

	void OnOldVersion(string msg, bool forceShutdown)
	{
		MasterPanelManager manager = FindPanelManager();
		// A scene without a panel manager (the online scenes) has no popup to show it in.
		if (manager == null)
		{
			Debug.Log(msg);
			return;
		}
		OkCancelPopup.Settings settings = new OkCancelPopup.Settings();
		settings.mainMessage = msg;
		settings.okMessage = "OK";
		settings.cancelMessage = forceShutdown ? "OK" : "Later";
		if (forceShutdown)
		{
			settings.okCallback = Application.Quit;
			settings.cancelCallback = Application.Quit;
		}
		manager.appPopup.Popup(settings);
	}

	void OnApplicationQuit()
	{
		store.OnApplicationExit();
		crashDetector.ClosingGracefully();
	}

	/// <summary>
	/// The panel manager of the scene now loaded.
	/// </summary>
	MasterPanelManager FindPanelManager()
	{
		if (panelManager == null)
		{
			panelManager = FindObjectOfType(typeof(MasterPanelManager)) as MasterPanelManager;
		}
		return panelManager;
	}

	void Update()
	{
		MasterPanelManager manager = FindPanelManager();
		if (manager == null)
		{
			return;
		}

		// A new scene shows the top of the stack once its panel manager has started.
		if (sceneStarting)
		{
			sceneStarting = false;
			Time.timeScale = 1f;
			ShowTop();
			foreach (PanelObserver observer in observers.ToArray())
			{
				observer.OnSceneStart(shownPanel);
			}
		}

		if (manager.loadingScreen != null && manager.loadingScreen.active != isLoading)
		{
			manager.loadingScreen.SetActiveRecursively(isLoading);
		}

		if (manager.verifyingPurchaseMessageBox != null)
		{
			bool showMessage = !string.IsNullOrEmpty(messageBoxContents);
			if (manager.verifyingPurchaseMessageBox.active != showMessage)
			{
				manager.verifyingPurchaseMessageBox.SetActiveRecursively(showMessage);
			}
			SpriteText text = manager.verifyingPurchaseMessageBox.GetComponentInChildren<SpriteText>();
			if (showMessage && text != null)
			{
				text.Text = messageBoxContents;
			}
		}
	}

	void OnLevelWasLoaded(int level)
	{
		panelManager = null;
		sceneStarting = true;
	}

	void ShowTop()
	{
		MasterPanelManager.Panel oldPanel = shownPanel;
		shownPanel = panelStack.Peek();
		FindPanelManager().SetPanel(shownPanel);
		if (oldPanel != shownPanel)
		{
			foreach (PanelObserver observer in observers.ToArray())
			{
				observer.OnAppPanelChange(oldPanel, shownPanel);
			}
		}
	}

	/// <summary>
	/// Shows the new top of the stack; once the game panel has left the stack, a running game is
	/// torn down with the scene.
	/// </summary>
	void OnStackChanged()
	{
		if (GameModerator.GetInstance() != null && !panelStack.Contains(MasterPanelManager.Panel.GAME))
		{
			ReloadScene();
		}
		else if (!sceneStarting)
		{
			ShowTop();
		}
	}

	void ReloadScene()
	{
		foreach (PanelObserver observer in observers.ToArray())
		{
			observer.OnSceneEnd(shownPanel);
		}
		sceneStarting = true;
		Application.LoadLevel(Constants.MenuScene);
	}

	/// <summary>
	/// Pushing the panel already on top does nothing.
	/// </summary>
	public void PushGUIPanel(MasterPanelManager.Panel panel)
	{
		if (panelStack.Peek() == panel)
		{
			return;
		}
		panelStack.Push(panel);
		OnStackChanged();
	}

	/// <summary>
	/// The bottom panel stays.
	/// </summary>
	public void PopGUIPanel()
	{
		if (panelStack.Count <= 1)
		{
			return;
		}
		panelStack.Pop();
		OnStackChanged();
	}

	/// <summary>
	/// Pops until the panel is on top; a panel that is not in the stack is pushed.
	/// </summary>
	public void GoBackToGUIPanel(MasterPanelManager.Panel panel)
	{
		UnwindTo(panel);
		OnStackChanged();
	}

	void UnwindTo(MasterPanelManager.Panel panel)
	{
		if (!panelStack.Contains(panel))
		{
			panelStack.Push(panel);
		}
		while (panelStack.Peek() != panel)
		{
			panelStack.Pop();
		}
	}

	/// <summary>
	/// leavingGame is true when a running game is left; the game is torn down either way once the
	/// game panel is off the stack.
	/// </summary>
	public void GoBackToMainMenu(bool leavingGame)
	{
		GoBackToGUIPanel(MasterPanelManager.Panel.MAIN_MENU);
	}

	public bool PanelStackContains(MasterPanelManager.Panel panel)
	{
		return panelStack.Contains(panel);
	}

	public int PanelStackCount()
	{
		return panelStack.Count;
	}

	/// <summary>
	/// Plays the round again: the scene is reloaded and the game panel starts a new game.
	/// </summary>
	public void RestartScene()
	{
		ReloadScene();
	}

	/// <summary>
	/// Like RestartScene, but the player lands on the powerup screen first.
	/// </summary>
	public void RestartSceneAtPowerups()
	{
		UnwindTo(MasterPanelManager.Panel.BUY_POWERUPS);
		ReloadScene();
	}

	public void AddPanelObserver(LSApplication.PanelObserver observer)
	{
		if (!observers.Contains(observer))
		{
			observers.Add(observer);
		}
	}
}
