/*
 * Drives the purchase and version-check flows end to end. Each test points BACKEND_URL at a
 * child-process server, at a loopback port where nothing listens, or at a LocalBackend object,
 * then launches the host's scene and taps through the store. It steps frames until the log,
 * message box, popup or server output shows the outcome. BackendServer finds the built server DLL
 * beside the test binaries, starts it on a fresh port and waits until it answers. It collects the
 * server's printed lines under a lock so Saw can poll them from the test thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// Jobs 5 and 23: buying bits with money (store, verification through BackendDispatcher) and the version check at
// start, against the server stand-in (a child process on a loopback port), a LocalBackend or no server at all.
public class BackendTests : Fresh
{
	/// <summary>
	/// Popup text expected when the server's latest version (1.2 below) is above the 1.0 the client
	/// sends.
	/// </summary>
	const string UpdateMessage = "A newer version of lightspeeder is available.  Please update.";

	/// <summary>
	/// Set only by tests that start a server and null otherwise, which Dispose checks before
	/// killing it.
	/// </summary>
	BackendServer server;

	/// <summary>
	/// Kills the server process first, then lets Fresh reset the engine and delete the data folder.
	/// </summary>
	public override void Dispose()
	{
		if (server != null) server.Dispose();
		base.Dispose();
	}

	/// <summary>
	/// True once any logged message of any type contains part; Log copies the list under its lock,
	/// so the handler can keep appending meanwhile.
	/// </summary>
	bool Logged(string part) { return Log().Any(line => line.Contains(part)); }

	static OkCancelPopup AppPopup { get { return Master.appPopup; } }

	// Starts the host's scene with requests going to backendUrl; a LocalBackend object can be there from the start.
	static void Launch(string backendUrl, bool withLocalBackend = false)
	{
		// Set before Host.Game.Start, so requests made during start-up, such as the version check,
		// already use this address.
		Environment.SetEnvironmentVariable("BACKEND_URL", backendUrl);
		if (withLocalBackend)
		{
			// Created before the game starts and marked DontDestroyOnLoad, so it stays when scenes
			// load.
			GameObject local = new GameObject("LocalBackend");
			local.AddComponent<LocalBackend>();
			UnityEngine.Object.DontDestroyOnLoad(local);
		}
		Host.Game.Start(false);
	}

	static void OpenBitsPacks()
	{
		Host.Game.Tap("StoreButton");
		Host.Game.Tap("BuyBitsButton");
	}

	// Frames run until the condition holds, for at most that many seconds of real time (answers come over HTTP).
	static bool StepUntil(Func<bool> condition, double seconds = 20)
	{
		// Real time bounds the wait because HTTP answers come in on other threads; the condition
		// is checked before the first step, so one that already holds costs no frame, and the 5 ms
		// sleep leaves room between frames.
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition())
		{
			if (watch.Elapsed.TotalSeconds > seconds) return false;
			Engine.Step();
			Thread.Sleep(5);
		}
		return true;
	}

	// A loopback address where nothing listens.
	static string NoServerUrl() { return "http://127.0.0.1:" + BackendServer.FreePort(); }

	/// <summary>
	/// With nothing listening and nothing paid, the store reports CANCELLED, and bits stay at the
	/// 200 a fresh save starts with.
	/// </summary>
	[Fact]
	public void AnUnpaidPackGivesNoBitsAndClearsTheMessage()
	{
		Launch(NoServerUrl());
		OpenBitsPacks();
		Assert.Equal(MasterPanelManager.Panel.PURCHASE_BITS, Master.GetPanel());
		// Send runs no frames, so the waiting message can be read before the store answers.
		Host.Game.Send("BitsPack0", POINTER_INFO.INPUT_EVENT.TAP);
		Assert.Equal("WAITING FOR STORE...", App.messageBoxContents);
		Engine.Run(1f);
		Assert.Equal(string.Empty, App.messageBoxContents);
		Assert.Equal(200, App.purchases.bits.val);
		Assert.True(Logged("response type: CANCELLED"));
	}

	[Fact]
	public void APaidPackThatTheServerRefusesGivesNoBits()
	{
		server = new BackendServer("1.0");
		Launch(server.Url);
		OpenBitsPacks();
		// Makes the next purchase succeed with this receipt, so the flow reaches verification,
		// which the server answers with 403.
		Billing.BillingService.PayNextPurchase("receipt-7");
		Host.Game.Tap("BitsPack1");
		Assert.True(StepUntil(() => App.messageBoxContents == string.Empty));
		Assert.True(server.Saw("/verify_purchase.php platform=android&product_id=lightspeeder.bits.2d&receipt=receipt-7 -> 403"));
		Assert.Equal(200, App.purchases.bits.val);
		Assert.True(Logged("Transaction finished: False"));
	}

	[Fact]
	public void APaidPackThatTheLocalBackendConfirmsAddsTheBitsAndSavesThem()
	{
		// Pack 0 confirmed by the LocalBackend adds 500 to the starting 200, making 700, and a
		// second Purchasables loaded from disk sees the same 700.
		Launch(NoServerUrl(), true);
		OpenBitsPacks();
		Billing.BillingService.PayNextPurchase("receipt-8");
		Host.Game.Tap("BitsPack0");
		Assert.Equal("VERIFYING PURCHASE...", App.messageBoxContents);
		Engine.Run(1.5f);
		Assert.Equal(string.Empty, App.messageBoxContents);
		Assert.Equal(700, App.purchases.bits.val);
		Purchasables saved = new Purchasables();
		saved.Load();
		Assert.Equal(700, saved.bits.val);
	}

	[Fact]
	public void AnOldVersionShowsTheUpdateMessage()
	{
		// A latest version of 1.2 is above the 1.0 sent, so the popup appears; after a second of
		// frames it is at full scale with a Later button.
		server = new BackendServer("1.2");
		Launch(server.Url);
		Assert.True(StepUntil(() => AppPopup.messageText.Text == UpdateMessage));
		Engine.Run(1f);
		Assert.Equal(Vector3.one, AppPopup.transform.localScale);
		Assert.Equal("Later", AppPopup.cancelText.Text);
		Assert.True(server.Saw("/oauth/lightspeeder/version_check.json v=1.0&"));
	}

	[Fact]
	public void WithNoServerTheVersionCheckLogsTheErrorAndShowsNoPopup()
	{
		// With nothing listening, the check logs its failure, the popup stays empty at zero scale,
		// and the main menu stays on top.
		Launch(NoServerUrl());
		Assert.True(StepUntil(() => Logged("command 'https://version.example/oauth/lightspeeder/version_check.json': FAILED.")));
		Engine.Run(1f);
		Assert.Equal(string.Empty, AppPopup.messageText.Text);
		Assert.Equal(Vector3.zero, AppPopup.transform.localScale);
		Assert.Equal(MasterPanelManager.Panel.MAIN_MENU, Master.GetPanel());
	}

	// The transport's error object has a message only: the dispatcher passes on the type the client recorded.
	[Fact]
	public void ACodelessErrorTakesTheTypeTheClientRecorded()
	{
		string url = NoServerUrl();
		Launch(url);
		Assert.True(StepUntil(() => Logged("code: network_error, msg: ") && Logged(new Uri(url).Authority)));
		// Port 65536 is outside the TCP range, so the address itself is invalid, and the logged
		// code moves from network_error to bad_url.
		Environment.SetEnvironmentVariable("BACKEND_URL", "http://127.0.0.1:65536");
		AySingleton<BackendDispatcher>.instance.Dispatch(new CheckVersionNumber("1.0", "user", null));
		Assert.True(StepUntil(() => Logged("code: bad_url, msg: ")));
	}

	[Fact]
	public void ConfirmBitsPurchaseReportsFalseOnTransportAndServerErrors()
	{
		server = new BackendServer("1.0");
		Launch(server.Url);
		var answers = new List<bool>();
		var paid = new PaymentResponse(PaymentResponse.Type.SUCCESSFUL, "lightspeeder.bits.1d.2", new Receipt());
		BackendDispatcher dispatcher = AySingleton<BackendDispatcher>.instance;
		dispatcher.Dispatch(new ConfirmBitsPurchase(LSInAppPurchasesStore.ItemName.LIGHTBUCKS_1D, paid, answers.Add));
		Assert.True(StepUntil(() => answers.Count == 1));
		// Moved between the two dispatches, so the first is refused by the server and the second
		// fails in transport; both report false.
		Environment.SetEnvironmentVariable("BACKEND_URL", NoServerUrl());
		dispatcher.Dispatch(new ConfirmBitsPurchase(LSInAppPurchasesStore.ItemName.LIGHTBUCKS_1D, paid, answers.Add));
		Assert.True(StepUntil(() => answers.Count == 2));
		Assert.Equal(new[] { false, false }, answers);
	}

	/// <summary>
	/// Adds a fixed receipt field, enough for ConfirmBitsPurchase to build its verification
	/// request.
	/// </summary>
	class Receipt : PaymentResponse.PurchaseVerification
	{
		public void AppendVerificationToRequest(AyogoUnityClient.Request req) { req.Add("receipt", "r"); }
	}
}

// The server stand-in as a child process on a free loopback port, with the lines it prints; killed on Dispose.
sealed class BackendServer : IDisposable
{
	readonly Process process;
	readonly List<string> lines = new List<string>();

	public readonly string Url;

	/// <summary>
	/// Throws if the DLL has not been built; if the server never answers, it disposes the process
	/// and throws with everything it printed.
	/// </summary>
	public BackendServer(string latestVersion)
	{
		// tests/bin/<Configuration>/<framework>/ -> stubs/BackendServer/bin/<Configuration>/<framework>/
		DirectoryInfo framework = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
		// The configuration folder's third parent is the folder that holds both tests and stubs;
		// the same configuration and framework names then pick the matching server build.
		DirectoryInfo configuration = framework.Parent;
		string root = configuration.Parent.Parent.Parent.FullName;
		string dll = Path.Combine(root, "stubs", "BackendServer", "bin", configuration.Name, framework.Name, "BackendServer.dll");
		if (!File.Exists(dll)) throw new FileNotFoundException("build the solution first (dotnet build Game.sln)", dll);

		int port = FreePort();
		Url = "http://127.0.0.1:" + port;
		// DOTNET_HOST_PATH, when set, names the dotnet executable running the tests; otherwise
		// dotnet is looked up on PATH.
		var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
		{
			UseShellExecute = false,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		start.ArgumentList.Add(dll);
		start.ArgumentList.Add(port.ToString());
		start.ArgumentList.Add(latestVersion);
		process = Process.Start(start);
		// Both streams feed one list under its lock, and a null Data, which marks end of stream,
		// is dropped; reading begins only once both handlers are attached.
		process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
		process.ErrorDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
		if (!Answers()) { Dispose(); throw new TimeoutException("the server stand-in did not answer on " + Url + ": " + string.Join(" / ", lines)); }
	}

	// Any HTTP answer (the root path is a 404) means it is listening.
	bool Answers()
	{
		// Retries every 100 ms for up to 30 s, stopping early if the process exits, and each
		// attempt times out after 2 s; any completed response counts, so only connection failures
		// and timeouts are retried.
		using (var http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(2) })
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (watch.Elapsed.TotalSeconds < 30 && !process.HasExited)
			{
				try
				{
					http.GetAsync(Url + "/").GetAwaiter().GetResult().Dispose();
					return true;
				}
				catch (Exception) { Thread.Sleep(100); }
			}
		}
		return false;
	}

	// The line is printed before the answer goes out, and read back a little later.
	public bool Saw(string part)
	{
		// Checks at least once, then every 20 ms for up to 5 s.
		Stopwatch watch = Stopwatch.StartNew();
		do
		{
			lock (lines) if (lines.Any(line => line.Contains(part))) return true;
			Thread.Sleep(20);
		} while (watch.Elapsed.TotalSeconds < 5);
		return false;
	}

	public static int FreePort()
	{
		// Binding port 0 lets the OS pick a free loopback port; the listener is stopped so the
		// caller can bind it.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public void Dispose()
	{
		// Waits at most 5 s for the exit; an InvalidOperationException from the process object is
		// swallowed, so the handle is still released.
		try
		{
			if (!process.HasExited) process.Kill();
			process.WaitForExit(5000);
		}
		catch (InvalidOperationException) { }
		process.Dispose();
	}
}
