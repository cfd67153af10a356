using System;
using System.Reflection;
using UnityEngine;

// A test that starts the host's scene: the game as the host starts it, driven by taps and frames.
public abstract class InGame : Fresh
{
	protected InGame()
	{
		Environment.SetEnvironmentVariable("BACKEND_URL", "http://127.0.0.1:9");
		ForgetSavedState();
		Host.Game.Start(false);
	}

	// Scripts that keep the save in a static field (one process runs one game) are pointed at each test's own.
	static void ForgetSavedState()
	{
		foreach (Type type in typeof(Purchasables).Assembly.GetTypes())
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (f.FieldType == typeof(Purchasables)) f.SetValue(null, null);
	}

	protected static LSApplication App { get { return AySingleton<LSApplication>.instance; } }

	protected static void Tap(string name) { Host.Game.Tap(name); }

	protected static MasterPanelManager.Panel Panel
	{
		get { return ((MasterPanelManager)UnityEngine.Object.FindObjectOfType(typeof(MasterPanelManager))).GetPanel(); }
	}

	protected static void Taps(params string[] names)
	{
		foreach (string name in names) Tap(name);
	}

	// Quits as the host does and starts the game again on the same data folder.
	protected static void Restart()
	{
		Application.Quit();
		ForgetSavedState();
		Engine.Reset();
		Host.Game.Start(false);
	}
}
