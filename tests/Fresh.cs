using System;
using System.IO;
using UnityEngine;

// Each test starts from an empty engine and its own data folder.
public abstract class Fresh : IDisposable
{
	protected readonly string dataDir;

	protected Fresh()
	{
		dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Engine.Reset();
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
