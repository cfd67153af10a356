using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 26 and 27: the online menu, the lobby and the hosted match, started as `dotnet run --project host -- online`.
public class OnlineTests : Fresh
{
	public OnlineTests()
	{
		Host.Game.Start(true);
	}

	// The host's command: the button, then half a second of frames.
	static void Gui(string label) { Host.Commands.Run("gui " + label); }

	// Name, colour and jump on the online menu, then Host (its button waits for the select sound).
	static void HostAs(string name)
	{
		Engine.TypeGUIText(2, name);
		Engine.TypeGUIText(1, "Night Race");
		Engine.Step();
		Gui("Green");
		Gui("Jump3");
		Gui("Host");
		Assert.True(Engine.RunUntil(() => Application.loadedLevel == Constants.OnlineLobby, 3f));
		Engine.Run(0.5f);
	}

	// Hosts as Alice and starts the match: the host's bike and three AI bikes in the game scene.
	internal static GameModerator StartMatch()
	{
		HostAs("Alice");
		Gui("Start");
		Assert.True(Engine.RunUntil(() => Application.loadedLevel == Constants.GameScene && GameModerator.GetInstance() != null
			&& GameModerator.GetInstance().bikesLeft.Count == 4, 3f));
		return GameModerator.GetInstance();
	}

	static NetworkPlayerInfo[] LobbySlots()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(OnlineLobbyPlayerListItem)).Cast<OnlineLobbyPlayerListItem>()
			.Select(item => item.GetPlayer()).ToArray();
	}

	[Fact]
	public void HostingListsTheGameAndTakesTheHostToTheLobbyWithItsSettings()
	{
		Assert.Equal(Constants.OnlineMenu, Application.loadedLevel);
		HostAs("Alice");

		MasterServer.RequestHostList(Constants.OnlineGameTypeName);
		HostData game = Assert.Single(MasterServer.PollHostList());
		Assert.Equal("Night Race", game.gameName);
		Assert.True(Network.isServer);

		NetworkPlayerInfo[] slots = LobbySlots();
		Assert.Equal(4, slots.Length);
		NetworkPlayerInfo host = Assert.Single(slots, p => p != null);
		Assert.Equal(("Alice", "Green", 3), (host.playerName, host.bikeColor, host.jumpSpeed));

		// What a joining player is sent of each filled slot, for a name with a colon in it.
		host.playerName = "Al:ice";
		OnlineLobby lobby = (OnlineLobby)UnityEngine.Object.FindObjectOfType(typeof(OnlineLobby));
		lobby.networkView.RPC("AssignPlayerToIndex", RPCMode.All, System.Array.IndexOf(slots, host), host.Encode());
		Assert.Equal(("Al:ice", "Green", 3), (host.playerName, host.bikeColor, host.jumpSpeed));
	}

	[Fact]
	public void ConnectingWhereNoGameIsHostedShowsConnectionFailedThenTheMenu()
	{
		Engine.TypeGUIText(0, "127.0.0.1");
		Engine.Step();
		Gui("Connect");
		Assert.True(Engine.RunUntil(() => Engine.DrawnGUI().Contains("Connection Failed"), 3f));
		Assert.True(Engine.RunUntil(() => Engine.DrawnGUI().Contains("[Host]"), 4f));
		Assert.Equal(Constants.OnlineMenu, Application.loadedLevel);
	}

	[Fact]
	public void TheHostAloneWithAIBikesPlaysAMatchToAWinnerAndItRestarts()
	{
		GameModerator round = StartMatch();
		Assert.IsType<OnlineGameModerator>(round);
		// Three AI bikes and the host's, which the host steers.
		NetworkBikeMarker host = Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(NetworkBikeMarker)).Cast<NetworkBikeMarker>());
		Assert.NotNull(host.GetComponent<P1Control>());

		Assert.True(Engine.RunUntil(() => round.bikesLeft.Count <= 1, 120f));
		Assert.Single(round.bikesLeft);
		Engine.Step();
		Assert.Contains("Online Game moderator: Game Over Event", Log());
		// NetworkGameOverEvent ended the round: the match clock stops.
		float matchTime = round.timeOfMatch;
		Engine.Run(0.5f);
		Assert.Equal(matchTime, round.timeOfMatch);

		Assert.True(Engine.RunUntil(() => GameModerator.GetInstance() != null && GameModerator.GetInstance() != round, 5f));
		Assert.True(round == null);
		Assert.True(Engine.RunUntil(() => GameModerator.GetInstance().bikesLeft.Count == 4, 1f));
	}

	[Fact]
	public void AFifthPlayerGetsNoSlotInTheLobby()
	{
		HostAs("Alice");
		OnlineHelper helper = OnlineHelper.instance;
		// What each joining player sends the server (OnlineHelper.OnConnectedToServer).
		foreach (string name in new[] { "Bob", "Carol", "Dave", "Eve" })
			helper.networkView.RPC("SetPlayerInfo", RPCMode.Server, Network.player, name, "Blue", 2);

		string[] names = LobbySlots().Select(p => p.playerName).OrderBy(n => n).ToArray();
		Assert.Equal(new[] { "Alice", "Bob", "Carol", "Dave" }, names);
		Assert.Contains("Player attempted to add, no more slots left???!!!", Log());
	}
}
