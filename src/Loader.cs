/*
 * Builds each level when the loader object wakes: StartGame takes a Settings object from the
 * GameMode singleton, creates the arena, sets static bike speed and wall sizes, then spawns human
 * bikes with their cameras and controls, optional obstacles, AI bikes and an optional bits
 * factory. Everything the game needs is gathered in a LoaderPacket and handed to the
 * GameModerator, and only after that is the HUD initialized. Each bike comes from SpawnBike, which
 * calls NextSpawnPoint before NextName, because NextName reads the spawnPointsUsed counter that
 * NextSpawnPoint has just advanced. The colorsLeft list and _settings are shared by all spawn
 * calls and must be set up by StartGame first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*****
 * 	Loader.cs
 * 	Spawns a game at the start of each level.
 * 	Uses AySingleton<GameMode> to determine how to set things up; this lets us have arenas use different configurations.
 *****/
public class Loader : MonoBehaviour
{
	public GameObject arena; // The instantiated arena object.
	
	// **** Constants ****
	// How many different arenas we can possibly have.
	public static int numDeathMatchArenas = 5;
	
	// **** Prefabs ****
	public GameObject playerCamera;
	/// <summary>
	/// Prefab instantiated at the origin only when the level has no human players.
	/// </summary>
	public GameObject noPlayerCamera;
	public GameObject noPlayerCameraInstance;
	// Yes, these are really here now.
	public MiniMapCamera minimapCamera1;
	/// <summary>
	/// SetupTwoPlayer points this at the second bike and marks it as the lower one; minimapCamera1
	/// gets the first bike and the top half.
	/// </summary>
	public MiniMapCamera minimapCamera2;
	
	/// <summary>
	/// Number of spawn points handed out so far, reset to 0 by StartGame; NextName treats it as the
	/// id of the bike being spawned, so 1 is the first bike.
	/// </summary>
	public int spawnPointsUsed;
	
	/// <summary>
	/// Colours not yet given to a bike; refilled by MakeAllColorsAvailable, and each NextName call
	/// removes the colour it returns.
	/// </summary>
	public ArrayList colorsLeft;
	
	
	/**** Public Settings ****/
	[System.Serializable()]
	public class Settings
	{
		public int numOfHumans;
		public int numOfAI;
		public GameObject arenaPrefab;
		
		/// <summary>
		/// Scales the base top speed in LoadSpeedSettings, e.g. 1.2 gives 55.5 × 1.2 = 66.6.
		/// </summary>
		public float speedMultiplier;
		
		public bool isSpawningObstacles = false;
		/// <summary>
		/// The same count is passed to every RandomSpawnZone in the scene.
		/// </summary>
		public int numOfSpawningObstacles = 0;
		
		// Only applicable if there are AIs.
		public bool useNewAI = true;
		/// <summary>
		/// Read only by the older AIPlayer brain, which SpawnAIBike adds when useNewAI is false.
		/// </summary>
		public AIPlayer.DifficultySetting aiDifficulty = AIPlayer.DifficultySetting.HARD;
		
		// Add preferences to the Queue to prefer specific colors for the AI; colors will have time to respawn.
		public Queue<string> aiColorPreference = new Queue<string>(3);
		
		public bool createBitsFactory = true;
	}
	[System.NonSerialized]
	public static bool tutorialMode = false;
	
	/// <summary>
	/// Assigned in StartGame; NextName and SpawnAIBike read it, so no bike may be spawned before
	/// StartGame reaches that point.
	/// </summary>
	private Settings _settings;
	
	/// <summary>
	/// Unity runs Awake before any Start, so the whole level is built before other objects start.
	/// </summary>
	public virtual void Awake()
	{
		StartGame();
	}
	
	public void StartGame()
	{
		GameModerator.LoaderPacket loaderPacket = new GameModerator.LoaderPacket();
		
		// Seed the randomizer.
		Random.seed = (int)Time.realtimeSinceStartup;
				
		// Must run before any bike spawns, because NextName takes each bike's colour out of this
		// list.
		MakeAllColorsAvailable();
		GameMode gm = AySingleton<GameMode>.instance;
		_settings = gm.BuildLoaderSettings();
		
		// Build our arena.
		arena = GameObjectFactory.VanillaInstantiate(_settings.arenaPrefab);
		
		// Reset so the first bike spawned below is placed at SpawnPoint1.
		spawnPointsUsed = 0;
						
		int humansToSpawn = _settings.numOfHumans;
		int aisToSpawn = _settings.numOfAI;
		
		// Configure settings before instantiating bikes.
		LoadSpeedSettings();
		LoadWallSettings();
		
		// OnDestroy turns this back on when the loader goes away.
		AySingleton<MusicPlayer>.instance.auxAudioListenerEnabled = false;
		
		// Spawn human bikes.
		if(humansToSpawn == 0)
		{
			noPlayerCameraInstance = (GameObject)Instantiate(noPlayerCamera, Vector3.zero, Quaternion.identity);
		}
		else if(humansToSpawn == 1)
		{
			loaderPacket.firstPlayer = SetupSinglePlayer();
			loaderPacket.allBikes.Add(loaderPacket.firstPlayer.bikeScript);
		}
		else if(humansToSpawn == 2)
		{
			// SetupTwoPlayer adds both bikes to allBikes itself and returns only the first
			// player's info.
			loaderPacket.firstPlayer = SetupTwoPlayer(loaderPacket.allBikes);
		}

		// Assigned after the humans spawn; the bits factory below is built from this value.
		loaderPacket.arena = arena.GetComponent<ArenaDesc>();
		
		if(_settings.isSpawningObstacles)
		{
			RandomSpawnZone[] spawningZones = FindObjectsOfType(typeof(RandomSpawnZone)) as RandomSpawnZone[];
			int numOfSpawningObstacles = _settings.numOfSpawningObstacles;
			
			foreach(RandomSpawnZone zone in spawningZones)
			{
				// Every zone gets the same count, not a share of it.
				zone.GenerateSpawns(numOfSpawningObstacles);
			}
		}

		// Spawn the AIs.
		while(aisToSpawn > 0)
		{
			// AIs spawn after the humans, so the humans always take the first spawn points and
			// their chosen colours first.
			BikeScript aiBike = SpawnAIBike();
			loaderPacket.allBikes.Add(aiBike);
			
			aisToSpawn--;
		}
		
		if(_settings.createBitsFactory)
		{			
			// Setup bits factory!
			loaderPacket.bitsFactory = new BitsCapsuleFactory(loaderPacket.arena);
		}
		
		// Complete loading gameobjects and pass what's necessary to the game moderator.
		GameModerator.GetInstance().PassLoaderPacket(loaderPacket);
		
		// We couldn't initialize the hud before the game moderator, so let's do it now.
		DisplayHUD hud = FindObjectOfType(typeof(DisplayHUD)) as DisplayHUD;
		// Runs after PassLoaderPacket so the HUD sees a moderator that already holds the bikes.
		hud.Initialize(GameModerator.GetInstance(), AySingleton<GameMode>.instance);
	}
	
	/// Returns all things necessary to pass on to the game moderator.
	private GameModerator.PlayerInfo SetupSinglePlayer()
	{
	    GameMode gm = AySingleton<GameMode>.instance;
		
		// Tutorial mode is found from the game mode's name, not from the static tutorialMode
		// field.
		bool isTutorialMode = gm.GetGameModeName() == GameMode.Name.TUTORIAL;
		TutorialControl tutorialControl = null;
		
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	
		GameObject bikeObject = SpawnBike();
		BikeScript playerBike = bikeObject.GetComponent(typeof(BikeScript)) as BikeScript;
		
		// In the tutorial the bike gets a TutorialControl; otherwise the scene's EZControl is
		// bound to this bike.
		if(isTutorialMode)
		{
			tutorialControl = bikeObject.AddComponent(typeof(TutorialControl)) as TutorialControl;
		}
		else
		{
			EZControl ezControl = FindObjectOfType(typeof(EZControl)) as EZControl;
			ezControl.bike = playerBike;
		}
		
		// Build a player camera.
		CameraScript playerCamera = AySingleton<GameObjectFactory>.instance.BuildPlayerCamera(playerBike);
		// Give it a scoremanager.
		AySingleton<GameObjectFactory>.instance.BuildScoreManager(playerBike, playerCamera);
		
		// The float jump speed is cut to an int here, e.g. level 2 gives 27.2 × 2/3 ≈ 18.13, set
		// as 18; the two-player path keeps the fraction.
		int jumpSetting = (int) GetJumpSpeed(AySingleton<GameMode>.instance.firstPlayer.jumpSpeed);
		playerBike.SetJumpingSpeed(jumpSetting);	
		
		GameModerator.PlayerInfo playerInfo = new GameModerator.PlayerInfo();
		playerInfo.bikeScript = playerBike;
		playerInfo.cameraScript = playerCamera;
		playerInfo.control = FindObjectOfType(typeof(EZControl)) as EZControl;
		playerInfo.hud = FindObjectOfType(typeof(DisplayHUD)) as DisplayHUD;
		playerInfo.control.color = playerBike.bikeName;
		playerInfo.transform = playerBike.transform;
		playerInfo.rootObject = bikeObject;
		
		// Initialize control's UsesPowerups, of which is a handle to the bikeScript's UsesPowerups.
		UsesPowerups bikePowerups = bikeObject.GetComponent<UsesPowerups>();
		int numPowerupSlots = AySingleton<GameMode>.instance.firstPlayer.NumOfPowerupSlots();
		bikePowerups.InitializePowerups(numPowerupSlots);
		// The control and the bike share one UsesPowerups component, sized by the first player's
		// slot count.
		playerInfo.control.InitializePowerups(bikePowerups);
		
		return playerInfo;
	}
	
	private GameModerator.PlayerInfo SetupTwoPlayer(List<BikeScript> allBikes)
	{
		// Set up the first player...		
		bool isUpsideDown = false;
		// Both minimaps copy the arena's tracking flag.
		bool trackMinimap = arena.GetComponent<ArenaDesc>().minimapTracking;
		
		isUpsideDown = true;
		
		GameObject bikeObject = SpawnBike();
		BikeScript playerBike = bikeObject.GetComponent<BikeScript>();
		
				
		// Build a player camera.
		CameraScript playerCamera = AySingleton<GameObjectFactory>.instance.BuildPlayerCamera(playerBike);
		playerCamera.isTwoPlayer = true;
		// And also give this player its own minimap...
		GameObject playerCameraObject = playerCamera.gameObject;
		
		AppendPlayerControl(bikeObject, 1, isUpsideDown, true);
		
		minimapCamera1.target = bikeObject;
		minimapCamera1.twoPlayer = true;
		minimapCamera1.top = true;
		minimapCamera1.trackTarget = trackMinimap;
		
		// Viewport rect in 0–1 screen units: full width, starting halfway up, so player one gets
		// the top half.
		playerCameraObject.camera.rect = new Rect(0.0f, .5f, 1.0f, 0.5f);
		
		// Build a scoremanager.
		AySingleton<GameObjectFactory>.instance.BuildScoreManager(playerBike, playerCamera);
		
		float jumpSetting = GetJumpSpeed(AySingleton<GameMode>.instance.firstPlayer.jumpSpeed);
		playerBike.SetJumpingSpeed(jumpSetting);
		playerCamera.isUpsideDown = isUpsideDown;
		
		// And the second player...
		GameObject secondaryBikeObject = SpawnBike();
		BikeScript secondaryPlayerBike = secondaryBikeObject.GetComponent<BikeScript>();
		
		CameraScript secondaryPlayerCamera = AySingleton<GameObjectFactory>.instance.BuildPlayerCamera(secondaryPlayerBike);
		secondaryPlayerCamera.isTwoPlayer = true;
		
		AppendPlayerControl(secondaryBikeObject, 2, isUpsideDown, true);
		
		minimapCamera2.target = secondaryBikeObject;
		minimapCamera2.twoPlayer = true;
		minimapCamera2.top = false;
		minimapCamera2.trackTarget = trackMinimap;
		
		// Only one AudioListener should be active, so sound is heard through the first player's
		// camera.
		AudioListener listener = secondaryPlayerCamera.gameObject.GetComponent<AudioListener>();
		
		if(listener != null)
		{
			listener.enabled = false;
		}

		// Lower half of the screen for the second player.
		secondaryPlayerCamera.gameObject.camera.rect = new Rect(0f, 0f, 1.0f, .5f);
		
		// Build a scoremanager.
		AySingleton<GameObjectFactory>.instance.BuildScoreManager(secondaryPlayerBike, secondaryPlayerCamera);
		
		// Uses the second player's own jump level.
		jumpSetting = GetJumpSpeed(AySingleton<GameMode>.instance.secondPlayer.jumpSpeed);
		secondaryPlayerBike.SetJumpingSpeed(jumpSetting);
		
		allBikes.Add(playerBike);
		allBikes.Add(secondaryPlayerBike);
		
		// The keys steer both bikes, so the first player has no touch control.
		GameModerator.PlayerInfo playerInfo = new GameModerator.PlayerInfo();
		playerInfo.bikeScript = playerBike;
		playerInfo.cameraScript = playerCamera;
		playerInfo.hud = FindObjectOfType(typeof(DisplayHUD)) as DisplayHUD;
		playerInfo.transform = playerBike.transform;
		playerInfo.rootObject = bikeObject;
		return playerInfo;
	}
	
	/// <summary>
	/// Restores the music player's listener switched off in StartGame.
	/// </summary>
	void OnDestroy()
	{
		AySingleton<MusicPlayer>.instance.auxAudioListenerEnabled = true;
	}
	
	/// <summary>
	/// Adds P1Control for player 1 or P2Control for player 2; any other number adds no control.
	/// </summary>
	protected void AppendPlayerControl(GameObject bikeObject, int playerNum, bool touchControls, bool isTwoPlayer = false)
	{
		if(playerNum == 1)
		{
			P1Control playerControl = (P1Control) bikeObject.AddComponent(typeof(P1Control));
			playerControl.two_player = isTwoPlayer;
			playerControl.is_on_top = isTwoPlayer;
		}
		else if(playerNum == 2)
		{
			P2Control playerControl = (P2Control) bikeObject.AddComponent(typeof(P2Control));
			playerControl.two_player = isTwoPlayer;
		}
	}
	
	/// <summary>
	/// Also resets the moderator's colours, then refills the four bike colours in a fixed order;
	/// NextName's fallback takes from the end, so unpicked AIs get Blue, then Yellow, and so on.
	/// </summary>
	private void MakeAllColorsAvailable()
	{
		GameModerator.InitializeColours();
		colorsLeft = new ArrayList();
		colorsLeft.Add("Pink");
		colorsLeft.Add("Green");
		colorsLeft.Add("Yellow");
		colorsLeft.Add("Blue");
	}
	
	private void LoadSpeedSettings()
	{
		// Static values, so every BikeScript built afterwards shares them; a multiplier of 1 gives
		// 55.5.
		BikeScript.bikeBaseMaximumSpeed = 55.5f * _settings.speedMultiplier;
		BikeScript.bikeBaseAcceleration = 3.8f;
	}
	
	private void LoadWallSettings()
	{
	    // Walls are 70% of a bike's height and start 10% of it below its base, e.g. height 2 gives
	    // 1.4 and -0.2.
	    WallScript.wallHeight = 0.7f*BikeScript.Height();
		WallScript.wallVerticalOffset = -0.1f*BikeScript.Height();
	}
	
	/// <summary>
	/// Maps a jump level linearly so level 3 gives 27.2 and level 0 gives 0; level 1 gives about
	/// 9.07.
	/// </summary>
	private float GetJumpSpeed(int jumpLevel)
	{
		float jumpSpeed = jumpLevel;
		jumpSpeed *= (1f/3f);
		
		return 27.2f * jumpSpeed;
	}
	
	public virtual void Update () {
	}
	
	/// <summary>
	/// Advances the counter before choosing, so calls 1 to 4 return SpawnPoint1 to SpawnPoint4
	/// found by name; from the fifth call on it logs and returns null while the counter keeps
	/// rising.
	/// </summary>
	public Transform NextSpawnPoint()
	{
		spawnPointsUsed += 1;
		Transform spawn = null;
		
		switch(spawnPointsUsed)
		{
			case 1:
			spawn = GameObject.Find("SpawnPoint1").transform;
			break;
			
			case 2: 
			spawn = GameObject.Find("SpawnPoint2").transform;
			break;
			
			case 3:
			spawn = GameObject.Find("SpawnPoint3").transform;
			break;
			
			case 4:
			spawn = GameObject.Find("SpawnPoint4").transform;
			break;
			
			default:
			Debug.Log("Ran out of spawn points!");
			break;
		}
		return spawn;
	}
	
	/// <summary>
	/// Bike 1 gets the first local player's colour when there is at least one local player, bike 2
	/// gets the second player's when there are exactly two; every other bike takes an AI preference
	/// or the last colour still free.
	/// </summary>
	public string NextName()
	{
		int bikeId = spawnPointsUsed;
		string bikeColor;
		
		if(bikeId == 1)
		{
			if(AySingleton<GameMode>.instance.settings.numOfLocalPlayers >= 1)
			{
				string firstPlayerColor = AySingleton<GameMode>.instance.firstPlayer.color;
				for(int i = 0; i < colorsLeft.Count; i++)
				{
					if(((string) colorsLeft[i]) == firstPlayerColor)
					{
						colorsLeft.RemoveAt(i);
					}
				}
				bikeColor = firstPlayerColor;
				return bikeColor;
			}
		}
		if(bikeId == 2)
		{
			if(AySingleton<GameMode>.instance.settings.numOfLocalPlayers == 2)
			{
				string secondPlayerColor = AySingleton<GameMode>.instance.secondPlayer.color;
				for(int i = 0; i < colorsLeft.Count; i++)
				{
					if(((string) colorsLeft[i]) == secondPlayerColor)
					{
						colorsLeft.RemoveAt(i);
					}
				}
				bikeColor = secondPlayerColor;
				return bikeColor;
			}
		}
		// Check preferences...
	    while(_settings.aiColorPreference.Count > 0 && !colorsLeft.Contains(_settings.aiColorPreference.Peek()))
		{
			_settings.aiColorPreference.Dequeue();
		}
		
		if(_settings.aiColorPreference.Count > 0)
		{
			bikeColor = _settings.aiColorPreference.Dequeue();
		}
		else
		{
			int endValue = colorsLeft.Count - 1;
			bikeColor = colorsLeft[endValue].ToString();
		}
		
		// Takes the chosen colour out of the pool so no later bike gets it.
		colorsLeft.Remove(bikeColor);
		
		return bikeColor;
	}
	
	/// <summary>
	/// Spawn point first, then name, since NextName reads the counter NextSpawnPoint has just
	/// advanced.
	/// </summary>
	protected virtual GameObject SpawnBike()
	{
		Transform spawn = NextSpawnPoint();
	
		string bikeColor = NextName();
		BikeScript spawnedBike = AySingleton<GameObjectFactory>.instance.BuildBike(bikeColor, spawn);
		
		return spawnedBike.gameObject;
	}

	public BikeScript SpawnAIBike()
	{
		GameObject bikeObject = SpawnBike();
		// Sound source for the AI's scream: played only on demand, once, with linear distance
		// fall-off.
		AudioSource speaker = (AudioSource) bikeObject.AddComponent(typeof(AudioSource));
		
		speaker.playOnAwake = false;
		speaker.loop = false;
		speaker.bypassEffects = true;
		speaker.volume = 1.0f;
		speaker.rolloffMode = AudioRolloffMode.Linear;
		
		// Set up a scream for this AI!
		speaker.clip = AySingleton<MusicPlayer>.instance.GetRandomScream();
		
	    // AIPlayer3 takes only the scream; the older AIPlayer also gets the configured difficulty.
	    if(_settings.useNewAI)
		{
			AIPlayer3 aiBrain = (AIPlayer3) bikeObject.AddComponent(typeof(AIPlayer3));
			aiBrain.scream = speaker;
		}
		else
		{
			AIPlayer aiBrain = (AIPlayer) bikeObject.AddComponent(typeof(AIPlayer));
			aiBrain.difficulty = _settings.aiDifficulty;
			aiBrain.scream = speaker;
		}
		
		return bikeObject.GetComponent<BikeScript>();
	}
}
