using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

// A test that starts the host's scene: the game as the host starts it, driven by taps and frames.
public abstract class InGame : Fresh
{
	protected InGame()
	{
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

	protected static void Tap(string name) { Host.Game.Tap(name); }

	protected static MasterPanelManager.Panel Panel { get { return Master.GetPanel(); } }

	protected static void Taps(params string[] names)
	{
		foreach (string name in names) Tap(name);
	}

	// Challenge mode with that bike: the arena screen, once the bike screen has moved on.
	protected static void OpenArenaSelection(string bike = "BikeRadio0")
	{
		Taps("PlayButton", "ChallengeButton", bike);
		Engine.Run(1.5f);
	}

	protected static GameModerator Mod { get { return GameModerator.GetInstance(); } }
	protected static BikeScript Player { get { return Mod.firstPlayerInfo.bikeScript; } }

	// Every bike in the game but the first player's.
	protected static BikeScript[] Rivals
	{
		get { return UnityEngine.Object.FindObjectsOfType(typeof(BikeScript)).Cast<BikeScript>().Where(b => b != Player).ToArray(); }
	}

	// The text of the named label.
	protected static string Text(string name) { return GameObject.Find(name).GetComponent<SpriteText>().Text; }

	// Quits as the host does and starts the game again on the same data folder.
	protected static void Restart()
	{
		Application.Quit();
		ForgetSavedState();
		Engine.Reset();
		Host.Game.Start(false);
	}
}
