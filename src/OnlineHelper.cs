/*
 * Singleton that holds the network session: hosting or joining, a table of NetworkPlayerInfo keyed
 * by NetworkPlayer, and scene loads kept in step through RPCs. The host adds itself in Host and
 * each client sends its own details to the server when connected, both via SetPlayerInfo.
 * LoadLevel and JoinLobby pause the network message queue while a scene loads and resume it
 * afterwards, so incoming messages wait for the new scene.
 */
using System.Collections;
using UnityEngine;

public class OnlineHelper : AySingleton<OnlineHelper> {
	
	[System.NonSerialized]
	public static int listenPort = 7777;
	[System.NonSerialized]
	public static int maxPlayers = 4;
	
	public Hashtable PlayerInfo = new Hashtable();
	
	protected override void SingletonAwake()
	{
		// Group 31 keeps this object's buffered RPCs, such as LoadLevel, out of group 0, which the
		// load coroutines clear on the server.
		networkView.group = 31;
	}
	
	public bool IsOnlineGame() {
		// Any registered player, the host's own entry included, makes the game count as online.
		return PlayerInfo.Count > 0;
	}
	
	public void OnPlayerDisconnected(NetworkPlayer player) {
		PlayerInfo.Remove(player);
		Debug.Log("Number of connections left: " + Network.connections.Length);
		Network.RemoveRPCs(player);
	}

	public void OnConnectedToServer() {
		Debug.Log("Connected to server");
		networkView.RPC("SetPlayerInfo", RPCMode.Server, Network.player, PlayerPrefs.GetString("PlayerName"), 
			AySingleton<GameMode>.instance.firstPlayer.color,
			AySingleton<GameMode>.instance.firstPlayer.jumpSpeed);
	}

	public void OnDisconnectedFromServer(NetworkDisconnection info) {
		if (Network.isServer) {
			Debug.Log("Number of connections left: " + Network.connections.Length);
		} else {
			if (info == NetworkDisconnection.LostConnection) {
				Debug.Log("Lost connection to server");
			} else {
				Debug.Log("Server closed connection");
			}
			Application.LoadLevel(Constants.OnlineMenu);
			Destroy(gameObject);
		}
	}
	
	public void Host () {
		PlayerPrefs.SetInt("Humans", 0);
		PlayerPrefs.SetInt("AIToggled", 1);
		PlayerPrefs.SetInt("DeathMatch", 0);
		// The host is one of the players, so it accepts maxPlayers - 1 connections, 3 with the
		// default of 4; NAT is used when there is no public address.
		Network.InitializeServer(maxPlayers - 1, listenPort, !Network.HavePublicAddress());
		MasterServer.RegisterHost(Constants.OnlineGameTypeName, PlayerPrefs.GetString("GameName"), string.Empty);
		Debug.Log("Server up");
		SetPlayerInfo(Network.player, PlayerPrefs.GetString("PlayerName"), 
			AySingleton<GameMode>.instance.firstPlayer.color,
			AySingleton<GameMode>.instance.firstPlayer.jumpSpeed);
	}
	
	public void Join (HostData host) {
		PlayerPrefs.SetInt("Humans", 0);
		PlayerPrefs.SetInt("AIs", 0);
		PlayerPrefs.SetInt("DeathMatch", 0);
		host.useNat = true;
		Network.Connect(host.guid);
	}
	
	public void Join () {
		PlayerPrefs.SetInt("Humans", 0);
		PlayerPrefs.SetInt("AIs", 0);
		PlayerPrefs.SetInt("DeathMatch", 0);
		Network.Connect(PlayerPrefs.GetString("RemoteIP"), listenPort);
	}
	
	public void DisconnectFromNetworkGame () {
		if (Network.isServer) {
			UnHost();
		} else {
			UnJoin();
		}
	}
	
	private void UnHost () {
		Network.Disconnect();
		MasterServer.UnregisterHost();
	}
	
	private void UnJoin () {
		// A client's only connection is the one to the server.
		Network.CloseConnection(Network.connections[0], true);
	}
	
	public void Reload () {
		if(Network.isServer)
		{
			// Buffered, so players who connect later also receive the load; the index passed is
			// always 0.
			networkView.RPC("LoadLevel", RPCMode.AllBuffered, 0);
		}
	}
	
	[RPC]
	public IEnumerator LoadLevel (int arenaIndex) {
		
		Network.isMessageQueueRunning = false;
		
		if(Network.isServer)
		{
			Network.RemoveRPCsInGroup(0);
		}
		
		
		// Set arena
		AySingleton<GameMode>.instance.SetArenaIndex(arenaIndex);
		
		Application.LoadLevel(Constants.GameScene);
		
		while (Application.isLoadingLevel) {
			yield return null;
		}
		
		Network.isMessageQueueRunning = true;
	}
	
	[RPC]
	public IEnumerator JoinLobby () {
		
		if (Application.loadedLevel == Constants.OnlineLobby) {
			yield break;
		}
		
		Network.isMessageQueueRunning = false;
		
		if(Network.isServer)
		{
			Network.RemoveRPCsInGroup(0);
		}
		
		Application.LoadLevel(Constants.OnlineLobby);
		
		while (Application.isLoadingLevel) {
			yield return null;
		}
		
		Network.isMessageQueueRunning = true;
	}
	
	[RPC]
	public void SetPlayerInfo(NetworkPlayer player, string playerName, string bikeColor, int jumpSpeed) {
		NetworkPlayerInfo info = new NetworkPlayerInfo();
		info.playerName = playerName;
		info.bikeColor = bikeColor;
		info.jumpSpeed = jumpSpeed;
		info.unityPlayer = player;
		
		// Removing first lets a repeated call replace the entry, since Hashtable.Add throws on an
		// existing key.
		PlayerInfo.Remove(player);
		PlayerInfo.Add(player, info);
		
		if (Application.loadedLevel == Constants.OnlineLobby) {
			OnlineLobby lobby = (OnlineLobby)GameObject.Find("Main Camera").GetComponent(typeof(OnlineLobby));
			lobby.AssignPlayer(info);
		}
	}
	
	public NetworkPlayerInfo GetPlayerInfo (NetworkPlayer player) {
		// Returns null for a player not in the table.
		return PlayerInfo[player] as NetworkPlayerInfo;
	}
}
