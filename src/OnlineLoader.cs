/*
 * Sets up a networked match. The server stores the AI count, every peer runs StartGame, and the
 * server then spawns one bike for each connected client plus one for itself. Each bike is built
 * locally with a server-allocated view ID and mirrored to the other peers through a buffered
 * CreateRemoteBike RPC, so that one ID names the same bike on every peer. InitializeNetworkPlayer
 * then attaches a camera, the minimap, the score manager and controls on the owning peer only.
 */
using UnityEngine;
using Belvavia.Game.Networking;

[System.Serializable]
public class OnlineLoader : Loader {

	public OnlineLoader() : base() {}

	// Every peer starts its game in Initiate, once GameFactory has made the loader.
	public override void Awake() {}

	// Given the true number of connections spawn the correct number of AIs.
	public void Initiate()
	{
		Debug.Log("online loader awake");

		int numOfConnections = Network.connections.Length;

		// Only the server writes the AI count, and it does so before StartGame runs.
		if (Network.isServer)
		{
			// Calculate the number of ais
			PlayerPrefs.SetInt("AIs", CalculateNumOfAIs(numOfConnections));
		}

		// All peers start the game to set up their instance of the game
		StartGame();

		if (Network.isServer)
		{
			// The server sends two fresh IDs to every peer, including itself. The call is
			// buffered, so clients that join later also receive it.
			networkView.RPC("SetNetworkViewIDs", RPCMode.AllBuffered, Network.AllocateViewID(), Network.AllocateViewID());
		}

		int connectionIndex = 0;
		OnlineHelper onlineHelper = (OnlineHelper) GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper));

		// Clients skip this loop. The server spawns one bike for each entry in Network.connections
		// and falls back to a default bike when the helper has no info for that player.
		while(Network.isServer && numOfConnections > connectionIndex)
		{
			GameObject bike = null;
			NetworkPlayerInfo info = onlineHelper.GetPlayerInfo(Network.connections[connectionIndex]);

			if (info != null)
			{
				bike = SpawnPlayerBike(info.bikeColor, info.playerName);
			}
			else
			{
				bike = SpawnBike();
			}

			NetworkViewID bikeID =  ((NetworkView) bike.GetComponent(typeof(NetworkView))).viewID;

			// This RPC goes only to the owning client, so only that peer gets the camera and
			// controls for this bike.
			networkView.RPC("InitializeNetworkPlayer", Network.connections[connectionIndex], bikeID);

			bike.AddComponent(typeof(NetworkBikeMarker));

			connectionIndex++;
		}

		// Set up the local peer's viewing display
		if (Network.isServer)
		{
			GameObject bike = null;
			OnlineHelper helper = (OnlineHelper) GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper));
			NetworkPlayerInfo info = helper.GetPlayerInfo(Network.player);

			if (info != null)
			{
				bike = SpawnPlayerBike(info.bikeColor, info.playerName);
			}
			else
			{
				bike = SpawnBike();
			}

			InitializeNetworkPlayer(((NetworkView) bike.GetComponent(typeof(NetworkView))).viewID);
			bike.AddComponent(typeof(NetworkBikeMarker));
		}
	}

	[RPC]
	public void InitializeNetworkPlayer(NetworkViewID viewId)
	{
		Debug.Log("Initializing Network Player");
		// The bike must already exist on this peer. Its CreateRemoteBike RPC is sent earlier from
		// the same network view.
		GameObject bike = NetworkView.Find(viewId).observed.gameObject;
		Debug.Log("Found bike? " + (bike != null));
		BikeScript script = bike.GetComponent<BikeScript>();

		/******* Set up bike - based on LocalLoader implementation ********/

		GameObject attachCam = (GameObject) Instantiate(playerCamera, bike.transform.position, bike.transform.rotation);
		CameraScript cameraScript = (attachCam.GetComponent(typeof(CameraScript)) as CameraScript);

		// Translate works in the camera's own space. For example, a bike at height 1.0 lifts the
		// camera 0.16 units along the camera's up axis.
		attachCam.transform.Translate(0, bike.transform.position.y - 0.84f, 0);
		script.bikeCam = attachCam.camera;
		cameraScript.target = bike;
		
		minimapCamera1.target = bike;
		minimapCamera1.trackTarget = ((ArenaDesc) arena.GetComponent(typeof(ArenaDesc))).minimapTracking;

		Destroy(noPlayerCameraInstance);

		// Build score manager
		GameObjectFactory.instance.BuildScoreManager(script, cameraScript);

		bool isLocalPlayer = true;
		AppendPlayerControl(bike, PlayerControlLayout.FRONT, false, false);
		AppendPlayerControl(bike, PlayerControlLayout.BACK, isLocalPlayer, false);
	}

	// Spawn bike for the local peer
	protected override GameObject SpawnBike()
	{
		GameObject bike = null;

		if (Network.isServer)
		{
			Transform t = NextSpawnPoint();
			string bikeColor = NextName();
			string playerName = string.Empty;

			// New view id to be concatenated with the ip and port of the allocating client
			NetworkViewID viewId = Network.AllocateViewID();

			// Create for local
			bike = CreateLocalBike(t.position, t.rotation, bikeColor, bikeColor, playerName, viewId);

			// OthersBuffered replays the creation to peers that connect later, so every peer ends
			// up with this bike under the same view ID.
			base.networkView.RPC("CreateRemoteBike", RPCMode.OthersBuffered, t.position, t.rotation, bikeColor, bikeColor, playerName, viewId);
		}

		return bike;
	}

	protected GameObject SpawnPlayerBike(string bikeColor, string playerName)
	{
		Transform t = NextSpawnPoint();
		// The colour comes from the player's info, while the layer name is generated.
		string layerName = NextName();

		NetworkViewID viewId = Network.AllocateViewID();
		GameObject bike = CreateLocalBike(t.position, t.rotation, bikeColor, layerName, playerName, viewId);

		base.networkView.RPC("CreateRemoteBike", RPCMode.OthersBuffered, t.position, t.rotation, bikeColor, layerName, playerName, viewId);

		return bike;
	}

	public GameObject CreateLocalBike(Vector3 location, Quaternion rotation, string bikeColor, string layerName, string playerName, NetworkViewID viewId)
	{
		BikeScript bike = GameObjectFactory.instance.BuildBike(bikeColor, location, rotation);
		GameObject gameObject = bike.gameObject;

		NetworkView networkView = gameObject.GetComponent<NetworkView>();
		// The shared ID makes this object the target of RPCs that other peers address to the same
		// bike.
		networkView.viewID = viewId;

		Debug.Log("view-id: " + networkView.viewID);

		bike.layerName = layerName;
		bike.playerName = playerName;

		return gameObject;
	}

	[RPC]
	public void CreateRemoteBike(Vector3 location, Quaternion rotation, string bikeColor, string layerName, string playerName, NetworkViewID viewId)
	{
		CreateLocalBike(location, rotation, bikeColor, layerName, playerName, viewId);
	}

	[RPC]
	public void SetNetworkViewIDs(NetworkViewID powerupID, NetworkViewID randomStructID)
	{
		GameObject.Find("PowerupFactory").networkView.viewID = powerupID;
		GameObject.Find("RandomSpawner").networkView.viewID = randomStructID;
	}

	public override void Update()
	{
		// Do nothing in update
	}
	
	[RPC]
	public void SetModeratorViewID(NetworkViewID moderatorId)
	{
		GameObject.Find("Moderator").networkView.viewID = moderatorId;
	}

	private int CalculateNumOfAIs(int numOfConnections)
	{
		int numOfAIs = 0;

		if (PlayerPrefs.GetInt("AIToggled") != 0)
		{
			// The server's own bike takes one slot. For example, with maxPlayers of 4 and 2
			// clients, 1 AI is added.
			numOfAIs = OnlineHelper.maxPlayers - 1 - numOfConnections;
		}
		else
		{
			// Without AI toggled, a host with no clients gets one AI opponent, and any connection
			// brings the count to zero after the clamp.
			numOfAIs = 1 - numOfConnections;
		}

		return Mathf.Max(numOfAIs, 0);
	}
}
