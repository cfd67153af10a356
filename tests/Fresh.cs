using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

// Each test starts from an empty engine and its own data folder, with requests going to a loopback port where nothing
// listens, and keeps what the game logs.
public abstract class Fresh : IDisposable
{
	protected readonly string dataDir;
	readonly List<KeyValuePair<string, LogType>> logged = new List<KeyValuePair<string, LogType>>();

	protected Fresh()
	{
		dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Environment.SetEnvironmentVariable("BACKEND_URL", "http://127.0.0.1:9");
		Engine.Reset();
		Engine.Logged += Record;
	}

	void Record(string message, LogType type) { lock (logged) logged.Add(new KeyValuePair<string, LogType>(message, type)); }

	// The messages logged so far, of that type or of any.
	protected string[] Log(LogType? type = null)
	{
		lock (logged) return logged.Where(e => type == null || e.Value == type).Select(e => e.Key).ToArray();
	}

	protected static LSApplication App { get { return AySingleton<LSApplication>.instance; } }

	protected static MasterPanelManager Master
	{
		get { return (MasterPanelManager)UnityEngine.Object.FindObjectOfType(typeof(MasterPanelManager)); }
	}

	public virtual void Dispose()
	{
		Engine.Logged -= Record;
		Engine.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
