/*
 * Exercises the crash detector, the exception catcher, saved log reports and the encrypted file
 * calls directly, then checks what each returns or writes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Job 24: crash and error reports, and job 21's encrypted files, through their public calls.
public class ReportsTests : Fresh
{
	[Fact]
	public void CrashDetectorSeesAnUncleanExitOnly()
	{
		bool crashed;
		new AyCrashDetector("run-1", out crashed);
		Assert.False(crashed);
		// A detector made while the previous run never closed gracefully reports a crash and names
		// that earlier run.
		var second = new AyCrashDetector("run-2", out crashed);
		Assert.True(crashed);
		Assert.Equal("run-1", second.GetLastCrashInstance());
		// After a graceful close, the next detector, run-3, reports no crash.
		second.ClosingGracefully();
		new AyCrashDetector("run-3", out crashed);
		Assert.False(crashed);
	}

	[Fact]
	public void ExceptionCatcherReportsAnErrorOnceAndExceptionsEveryTime()
	{
		var reports = new List<LogInfo>();
		var catcher = new AyExceptionCatcher(reports.Add, "run");
		// Keeps the catcher running when the thrower below raises.
		catcher.quitOnException = false;
		Debug.LogError("disk full");
		// The repeated error adds no second report, and the plain log adds none.
		Debug.LogError("disk full");
		Debug.Log("just a note");
		Assert.Single(reports);
		Assert.Equal("Error", reports[0].type);

		var thrower = new GameObject("thrower").AddComponent<ThrowsInUpdate>();
		Engine.Step();
		Engine.Step();
		// Two steps make two Update exceptions, each reported: 1 + 2 = 3.
		Assert.Equal(3, reports.Count);
		Assert.Equal("Exception", reports[2].type);
	}

	[Fact]
	public void LogInfoSavesAndLoadsItself()
	{
		LogInfo.Build("run", "Error", "boom", "at X").SaveToFile("last.json");
		var loaded = new LogInfo();
		loaded.PopulateFromFile("last.json");
		// IsEqual matches despite different instance ids, while the loaded id stays run.
		Assert.True(loaded.IsEqual(LogInfo.Build("other", "Error", "boom", "at X")));
		Assert.Equal("run", loaded.instanceId);
	}

	[Fact]
	public void EncryptedFileRoundTripsAndMissingFileReadsEmpty()
	{
		AyCrypt.Initialize("0123456789abcdef", "fedcba9876543210");
		Assert.Equal("", AyUtil.StringFromFile("nothing.dat", true));
		AyUtil.StringToFile("{\"PurchaseBits\":200}", "GameDataE.dat", true);
		// The file on disk must not hold the plain text.
		Assert.DoesNotContain("PurchaseBits", File.ReadAllText(Path.Combine(dataDir, "GameDataE.dat")));
		Assert.Equal("{\"PurchaseBits\":200}", AyUtil.StringFromFile("GameDataE.dat", true));
	}
}

public class ThrowsInUpdate : MonoBehaviour
{
	/// <summary>
	/// Throws every frame, so each step gives the catcher an exception.
	/// </summary>
	void Update() { throw new System.InvalidOperationException("bad frame"); }
}
