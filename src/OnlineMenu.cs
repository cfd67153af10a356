/*
 * Runs a single-player lobby screen drawn with Unity's immediate-mode GUI. The player edits a
 * name, remote IP and game name (all stored in PlayerPrefs), picks a bike colour and jump speed,
 * and hosts a game, joins one, or picks one from the master server's host list. Awake must run
 * first, because Start calls InitBikes, which looks up colorSelectionMap to seed bike1Prefs from
 * GameMode.instance.firstPlayer. Clicks in PlayerMenu write into bike1Prefs, and Update then
 * pushes those values to GameMode and reskins the preview bike. The loadingGame, connectingToGame
 * and failedToConnect flags replace the whole menu with a status label.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class OnlineMenu : MonoBehaviour {
	private bool twoPlayers = false;
	public GameObject bike1;
	
	public Hashtable bike1Prefs;
	/// <summary>
	/// Index of the colour last applied to the preview model. It starts at -1, outside the 0-3
	/// colour range, so the first Update always applies a skin.
	/// </summary>
	int bikeSkin1 = -1;
	/// <summary>
	/// Tooltips for the four colour buttons. PlayerMenu compares them with lastTooltip to choose
	/// the hover texture, so their order must match the colour indices.
	/// </summary>
	string[] bikeColorStrings = {"Pink", "Green", "Yellow", "Blue"};
	/// <summary>
	/// Tooltips for the jump buttons. They must equal the strings passed to the jump GUIContents so
	/// that the hover check matches.
	/// </summary>
	string[] bikeJumpStrings = {"Jump1", "Jump2", "Jump3"};
	
	[System.NonSerialized]
	public static string[] colorSelection = {"Pink", "Green", "Yellow", "Blue"};
	[System.NonSerialized]
	public static string[] jumpSettings = {"Slow Jump", "Standard Jump", "Fast Jump"};
	
	[System.NonSerialized]
	public static Hashtable colorSelectionMap;
	
	[System.NonSerialized]
	public static float buttonWidth = 300;
	
	[System.NonSerialized]
	public static float buttonHeight = 32 + 30; //an edit field with a top label

	/// <summary>
	/// Builds the reverse of colorSelection (name to index). InitBikes indexes it with
	/// firstPlayer.color, so that colour must be one of these four keys.
	/// </summary>
	public void Awake() {
		colorSelectionMap = new Hashtable();
		colorSelectionMap.Add("Pink", 0);
		colorSelectionMap.Add("Green", 1);
		colorSelectionMap.Add("Yellow", 2);
		colorSelectionMap.Add("Blue", 3);
	}
	
	/// <summary>
	/// Main textures indexed by colour index. Start fills them from the four player textures, and
	/// Update applies the one that matches the selected colour.
	/// </summary>
	public Texture2D[] textureMap;
	public Texture2D[] luminousTextureMap;
	
	//PINK
	public Texture2D playerOneTexture;
	public Texture2D playerTwoTexture;
	public Texture2D playerThreeTexture;
	public Texture2D playerFourTexture;
	
	public Texture2D playerOneLuminousTexture;
	public Texture2D playerTwoLuminousTexture;
	public Texture2D playerThreeLuminousTexture;
	public Texture2D playerFourLuminousTexture;
	
	public float halfButtonGap = 15;
	
	/// <summary>
	/// Only fills keys that are missing, so saved values survive. The text fields in PlayerMenu
	/// read these keys on every GUI call.
	/// </summary>
	void SetDefaultValues() {
		if (!PlayerPrefs.HasKey("PlayerName"))
			PlayerPrefs.SetString("PlayerName", "Player");
		if (!PlayerPrefs.HasKey("RemoteIP"))
			PlayerPrefs.SetString("RemoteIP", "127.0.0.1");
		if (!PlayerPrefs.HasKey("GameName"))
			PlayerPrefs.SetString("GameName", "My Game");
	}
	
	/// <summary>
	/// Computed once in Start from the current screen size. The player-menu rects are relative to
	/// playerMenuBox1 because they are drawn inside GUI.BeginGroup. Example: width 1000,
	/// halfButtonGap 15 gives a box 480 wide at x = -0.5*(480-300) = -90, and inner controls at x =
	/// +90, so the 300-wide fields land at screen x 0.
	/// </summary>
	void InitializeButtonRectangles() {
		// Screen.height / 6 is integer division, then buttonWidth/6 (50) is subtracted. Example:
		// height 600 gives y = 100 - 50 = 50.
		playButton = new Rect(Screen.width - 300, Screen.height / 6 - buttonWidth / 6, 300, 42);
		menuButton = new Rect(0, Screen.height / 6 - buttonWidth / 6, 300, 42);
		hostButton = new Rect(Screen.width - 300, Screen.height - buttonWidth / 6, 300, 42);
		
		aiToggleRect = new Rect(Screen.width * 0.5f - 100, 0.25f * Screen.height - 31, 200, 62);
		aiOnRect = new Rect(Screen.width * 0.5f - 65 - 16, 0.25f * Screen.height, 32, 32);
		aiOnText = new Rect(Screen.width * 0.5f - 65, 0.25f * Screen.height - 16, 64, 64);
		aiOffRect = new Rect(Screen.width * 0.5f + 35 - 16, 0.25f * Screen.height, 32, 32);
		aiOffText = new Rect(Screen.width * 0.5f + 35, 0.25f * Screen.height - 16, 64, 64);
		
		// Sits directly left of playButton in the same row; ShowGames aligns the host-name column
		// with ipField.xMin.
		ipField = new Rect(Screen.width - 300 - buttonWidth, Screen.height / 6 - buttonWidth / 6, 300, 42);
		gameNameField = new Rect(Screen.width - 300 - buttonWidth, Screen.height - buttonWidth / 6, 300, 42);
		
		//Player selection menu 1
		playerMenuBox1 = new Rect(0 - 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap - buttonWidth), 0, Screen.width * 0.45f + 2 * halfButtonGap, Screen.height);
		playerNameField = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap - buttonWidth), -3f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap), 300, 42);
		
		colorSelectionBox = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap - buttonWidth), 2f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap), buttonWidth, buttonHeight);
		jumpBox = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap - buttonWidth), 3f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap, buttonWidth, buttonHeight);
		controlsBox = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap - buttonWidth), 6f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap) + 2f * buttonHeight + 2f * halfButtonGap, buttonWidth, buttonHeight);
		
		controlsBoxText = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap - buttonWidth), 6f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap) + 2.5f * buttonHeight + 2f * halfButtonGap, buttonWidth, 0.5f * buttonHeight);
		
		// The four colour buttons sit at -0.375, -0.125, +0.125 and +0.375 of buttonWidth from the
		// group's centre, which is 75 px apart when buttonWidth is 300. The -35 nudges each 64 px
		// icon left.
		pinkRect = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap) - 0.375f * buttonWidth - 35,
			2f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap) + 0.45f * buttonHeight,
			64, 64);
		greenRect = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap) - 0.125f * buttonWidth - 35,
			2f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap) + 0.45f * buttonHeight,
			64, 64);
		yellowRect = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap) + 0.125f * buttonWidth - 35,
			2f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap) + 0.45f * buttonHeight,
			64, 64);	
		blueRect = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap) + 0.375f * buttonWidth - 35,
			2f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap) + 0.45f * buttonHeight,
		 	64, 64);
		 	
		// The three jump toggles sit at buttonWidth/3 (100 px) left of the centre, at the centre
		// and 100 px right, shifted by -21. Their number labels use the same offsets plus 3, so
		// each label is 24 px right of its toggle.
		jumpToggle1 = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap) - 0.33333333f * buttonWidth - 21,
			3f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap + 0.5f * buttonHeight,
			32, 32);
		jumpToggle2 = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap) - 21,
			3f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap + 0.5f * buttonHeight,
			32, 32);
		jumpToggle3 = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap) + 0.33333333f * buttonWidth - 21,
			3f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap + 0.5f * buttonHeight,
			32, 32);
		
		jumpText1 = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap) - 0.33333333f * buttonWidth + 3,
			3f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap + 0.5f * buttonHeight,
			32, 32);
		jumpText2 = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap) + 3,
			3f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap + 0.5f * buttonHeight,
			32, 32);
		jumpText3 = new Rect(0 + 0.5f * (Screen.width * 0.45f + 2 * halfButtonGap) + 0.33333333f * buttonWidth + 3,
			3f * halfButtonGap + 0.4f * (Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap + 0.5f * buttonHeight,
			32, 32);

	}
	
	public Rect playerMenuBox1; 
	
	public Rect playerSwipeBox1;
	
	public Rect colorSelectionBox;
	public Rect jumpBox;
	public Rect controlsBox;
	public Rect controlsBoxText;
	
	public Rect playerNameField;

	public Rect ipField;
	public Rect gameNameField;

	public Rect pinkRect;
	public Rect greenRect;
	public Rect yellowRect;
	public Rect blueRect;
	
	public Rect jumpToggle1;
	public Rect jumpText1;
	public Rect jumpToggle2;
	public Rect jumpText2;
	public Rect jumpToggle3;
	public Rect jumpText3;
		
	public Rect playButton;
    public Rect hostButton;
    public Rect menuButton;

	public Rect aiToggleRect;
	public Rect aiOnRect;
	public Rect aiOffRect;
	public Rect aiOnText;
	public Rect aiOffText;
	
	/// <summary>
	/// The call order matters: the rects must exist before InitBikes stores playerMenuBox1 in
	/// bike1Prefs.
	/// </summary>
	public void Start() {
		loadingGame = false;
		float xShift = 0;
		// Places the preview bike at x = 0, keeping its y and z.
		Vector3 shift = bike1.transform.position;
		shift.x = xShift;
		bike1.transform.position = shift;
			
		playerSwipeBox1 = new Rect(Screen.width / 2 - 160, 128, 320, 400);
		
		// Two-entry rows (off, on). PlayerMenu replaces them on every GUI call with three-entry
		// rows that add the hover texture.
		bikeColorTextures = new Texture2D[][]
		{
			new Texture2D[]{pinkOff, pinkOn},
			new Texture2D[]{greenOff, greenOn},
			new Texture2D[]{yellowOff, yellowOn},
			new Texture2D[]{blueOff, blueOn}
		};
		
		textureMap = new Texture2D[4];
		textureMap[0] = playerOneTexture;
		textureMap[1] = playerTwoTexture;
		textureMap[2] = playerThreeTexture;
		textureMap[3] = playerFourTexture;
		
		luminousTextureMap = new Texture2D[4];
		luminousTextureMap[0] = playerOneLuminousTexture;
		luminousTextureMap[1] = playerTwoLuminousTexture;
		luminousTextureMap[2] = playerThreeLuminousTexture;
		luminousTextureMap[3] = playerFourLuminousTexture;
		
		
		SetDefaultValues();
		InitializeButtonRectangles();
		
		InitBikes();
		
		// Forces the next Update to reskin the preview bike.
		bikeSkin1 = -1;
		
		Debug.Log("Online Menu Start");
	}
	
	/// <summary>
	/// bike1Prefs holds menuBox (the group rect), selectedColor (0-3), otherBike, jumpSetting and a
	/// controls label. jumpSetting is the GameMode jump speed minus one: speed 2 becomes setting 1.
	/// </summary>
	void InitBikes() {
		Debug.Log("Initializing bikes");
		bike1Prefs = new Hashtable();
		
		// Left empty, so in PlayerMenu its missing selectedColor reads as null and the
		// colour-collision loop there does not run.
		Hashtable bikeTwoPrefs = new Hashtable();
		
		bike1Prefs.Add("menuBox", playerMenuBox1);
		bike1Prefs.Add("selectedColor", colorSelectionMap[GameMode.instance.firstPlayer.color]);
		bike1Prefs.Add("otherBike", bikeTwoPrefs);

		bike1Prefs.Add("jumpSetting", GameMode.instance.firstPlayer.jumpSpeed - 1);

		bike1Prefs.Add("controls", "Z/X and SPACE");
	}
	
	/// <summary>
	/// jumpSetting 0-2 maps to jump speed 1-3. When the two differ, Update updates GameMode and the
	/// preview's BikeSelectionShow, then makes the preview jump. The colour name is written every
	/// frame, but the skin is changed only when the index differs from bikeSkin1.
	/// </summary>
	public void Update() {
		GameMode gameMode = GameMode.instance;
		if(gameMode.firstPlayer.jumpSpeed != HashtableUtils.GetInt(bike1Prefs, "jumpSetting") + 1) {
			gameMode.firstPlayer.jumpSpeed = HashtableUtils.GetInt(bike1Prefs, "jumpSetting") + 1;
			(bike1.GetComponent(typeof(BikeSelectionShow)) as BikeSelectionShow).SetJumpSpeed(HashtableUtils.GetInt(bike1Prefs, "jumpSetting") + 1);
			(bike1.GetComponent(typeof(BikeSelectionShow)) as BikeSelectionShow).Jump();
		}
		
		gameMode.firstPlayer.color = colorSelection[HashtableUtils.GetInt(bike1Prefs, "selectedColor")];
		if(bikeSkin1 != HashtableUtils.GetInt(bike1Prefs, "selectedColor")) {
			Transform skin;
			
			int colorIndex = HashtableUtils.GetInt(bike1Prefs, "selectedColor");
			
			// The body takes its tint from GameModerator.colorMap and its main and _Illum textures
			// from the colour-indexed arrays.
			skin = bike1.transform.Find("Light_Wheel_Main_Body_GEO");
				skin.renderer.material.color = HashtableUtils.GetColor(GameModerator.colorMap, colorSelection[colorIndex]);
				skin.renderer.material.SetTexture("_MainTex", textureMap[colorIndex]);
				skin.renderer.material.SetTexture("_Illum", luminousTextureMap[colorIndex]);
			
			// The lights get the colour as _Emission, and that lights material is then assigned to
			// the renderer on the bike's root transform as well.
			skin = bike1.transform.Find("Light_Wheel_Lights_GEO");
				skin.renderer.material.SetColor("_Emission", HashtableUtils.GetColor(GameModerator.colorMap, colorSelection[colorIndex]));
				var lightMaterial = skin.renderer.material;
				skin = bike1.transform;
				skin.renderer.material = lightMaterial;
			
			bikeSkin1 = colorIndex;
		}
	}
	
	public AudioClip hoverSound;
	public Font font14;
	public Font font16;
	public Font font18;
	public Font font24;
	public Font font36;
	
	/// <summary>
	/// The states take priority in this order: loading, then connecting, then failed. The failure
	/// label stays until failedMessageTimeElapsed, which grows by Time.deltaTime on each call,
	/// reaches failedMessageTimeTotal; then the menu returns.
	/// </summary>
	public void OnGUI() {
		GUI.skin = guiSkin;
		
		if(loadingGame) {
			GUI.Label(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 150, 300, 100), "Loading...");
		}
		else if(connectingToGame) {
			GUI.Label(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 150, 350, 100), "Connecting...");
		}
		else if(failedToConnect) {
			GUI.Label(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 150, 350, 100), "Connection Failed");
			failedMessageTimeElapsed += Time.deltaTime;
			if(failedMessageTimeElapsed >= failedMessageTimeTotal) {
				failedMessageTimeElapsed = 0;
				failedToConnect = false;
			}
		}
		else {
			// The coroutine runs synchronously until its first yield, so its GUI.Button calls
			// execute inside this OnGUI call. Only a clicked button's sound-wait continues in
			// later frames.
			StartCoroutine(MenuButtons());
			PlayerMenu1();
			
				// Plays hoverSound when the tooltip changes to a new non-empty value and no audio
				// is playing. lastTooltip is cleared only after two empty calls in a row. Example:
				// hovering Pink plays the sound; moving off keeps "Pink" for one call and then
				// clears it, so returning to Pink plays the sound again. lastTooltip also selects
				// the hover textures in PlayerMenu.
				if(GUI.tooltip != string.Empty) {
					if(lastTooltip != GUI.tooltip && !audio.isPlaying) {
						audio.PlayOneShot(hoverSound);
					}
					
					lastTooltip = GUI.tooltip;
					tooltipEmpty = false;
				}
				else {
					if(tooltipEmpty) {
						lastTooltip = string.Empty;
					}
					else {
						tooltipEmpty = true;
					} 
				}
			
			ShowGames();
		}

	}
	
	/// <summary>
	/// Shows the list cached from the last response, then requests a fresh one for the next call.
	/// Each host gets a 30 px row, with its name and player count aligned under ipField and a
	/// Connect button aligned under playButton.
	/// </summary>
	public void ShowGames()
	{
		HostData[] data = MasterServer.PollHostList();
		MasterServer.RequestHostList(Constants.OnlineGameTypeName);
		
		float listElementHeight = 30;
		
		//scrollview bounds
		int leftBoundX = (int)(menuButton.xMax + halfButtonGap);
		int upperBoundY = (int)(playButton.yMax + halfButtonGap);
		int rightBoundX = Screen.width - leftBoundX;
		// The scroll view's height: space between the Connect and Host
		// buttons.
		int viewHeight = (int)(hostButton.yMin - halfButtonGap - upperBoundY);

		int contentLeftBoundX = 0;
		int contentUpperBoundY = 0;
		// Example: 5 hosts give 150, which is raised to viewHeight when smaller, so the content
		// always at least fills the view.
		int contentLowerBoundY = (int)listElementHeight * data.Length;
		
		int scrollBarWidth = 16;
		
		int contentRightBoundX = rightBoundX - scrollBarWidth;
		
		if(contentLowerBoundY < viewHeight) {
			contentLowerBoundY = viewHeight;
		}
		
		// The last two arguments hide the horizontal scroll bar and always show the vertical one.
		scrollPosition = GUI.BeginScrollView(new Rect(leftBoundX, upperBoundY, rightBoundX, viewHeight), scrollPosition, new Rect(contentLeftBoundX, contentUpperBoundY, contentRightBoundX, contentLowerBoundY), false, true);
		GUI.skin = extraSkin;
		// Row buttons use the right-button background. This is reset to null, and guiSkin is
		// restored, before EndScrollView so the other controls are unaffected.
		GUI.skin.button.normal.background = rightButton;
		int gameCounter = 0;
		foreach (HostData host in data)
		{
			// Row rects are in scroll-view coordinates, hence the subtraction of leftBoundX.
			Rect rect = new Rect(ipField.xMin - leftBoundX, listElementHeight * gameCounter, ipField.width, listElementHeight);
			string hostInfo;
			hostInfo = host.gameName + " [" + host.connectedPlayers + " / " + host.playerLimit + "]";
			GUI.Label(rect, hostInfo);
			
			rect = new Rect(playButton.xMin - leftBoundX, listElementHeight * gameCounter, playButton.width, listElementHeight);
			if (GUI.Button(rect, "Connect"))
			{
				// Applies the chosen colour and jump speed to GameMode before joining this
				// particular host.
				ApplySettingsToPlayerPrefs();
				((OnlineHelper) GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))).Join(host);
				connectingToGame = true;
			}
			gameCounter++;
		}
		GUI.skin.button.normal.background = null;
		GUI.skin = guiSkin;
		GUI.EndScrollView();
	}
	
	/// <summary>
	/// Each button plays selectSound and yields once per frame until it finishes before acting.
	/// Menu removes the Online Helper object and loads the menu scene. Host sets loadingGame,
	/// applies settings, hosts and loads the lobby. Connect sets connectingToGame, applies settings
	/// and calls Join with no host.
	/// </summary>
	public IEnumerator MenuButtons() {
		GUI.skin = extraSkin;
		
		
		if(font24)
			GUI.skin.button.font = font24;
		
		GUI.skin.button.normal.background = leftButton;
		if(GUI.Button(menuButton, "Menu")) {
			audio.clip = selectSound;
			audio.Play();
			
			while(audio.isPlaying) 
				yield return null;
			
			GameObject.Destroy(GameObject.Find("Online Helper"));
			Application.LoadLevel(Constants.MenuScene);
			yield break;
			
		}
		
		GUI.skin.button.normal.background = rightButton;
		if(GUI.Button(hostButton, "Host")) {
			audio.clip = selectSound;
			audio.Play();
			
			while(audio.isPlaying) 
				yield return null;
			
			// Makes the next OnGUI show "Loading..." in place of the menu.
			loadingGame = true;
			
			ApplySettingsToPlayerPrefs();
			
			((GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))) as OnlineHelper).Host();
			
			Application.LoadLevel(Constants.OnlineLobby);
			yield break;
			
		}
		
		if(GUI.Button(playButton, "Connect")) {
			audio.clip = selectSound;
			audio.Play();
			
			while(audio.isPlaying) 
				yield return null;
			
			connectingToGame = true;
			
			ApplySettingsToPlayerPrefs();
			
			((GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))) as OnlineHelper).Join();
		}
	}
	
	void PlayerMenu1() {
		PlayerMenu(bike1Prefs);
	}
	
	/// <summary>
	/// Wraps the index into 0-3. Non-negative values are taken mod 4, and any negative value
	/// becomes 3. Example: 4 gives 0, and -1 gives 3.
	/// </summary>
	void SwitchBikeColour(Hashtable bikePrefs, int newIndex) {
		bikePrefs["selectedColor"] = (newIndex >= 0 ? newIndex % 4 : 3);
	}
	
	void ApplySettingsToPlayerPrefs() {
 		// Converts through BikeSkin.IndexToString rather than colorSelection.
 		string color = BikeSkin.IndexToString(HashtableUtils.GetInt(bike1Prefs,"selectedColor")) ;
		GameMode.instance.firstPlayer.color = color;
		
		// The 0-2 setting is stored as jump speed 1-3, as Update does.
		int jumpSpeed = (int)bike1Prefs["jumpSetting"] + 1;
		GameMode.instance.firstPlayer.jumpSpeed = jumpSpeed;
	}
	
	/// <summary>
	/// Textures are chosen per button: row [1] when selected, row [2] when its tooltip is
	/// lastTooltip, otherwise row [0]. The jump buttons reuse the blue row (index 3).
	/// </summary>
	void PlayerMenu(Hashtable bikePrefs) {
		if(bikePrefs == null)
			Debug.Log("THERE SEEMS TO BE A PORBLEM");
		
		bikeColorTextures = new Texture2D[][]
		{
			new Texture2D[]{pinkOff, pinkOn, pinkHover},
			new Texture2D[]{greenOff, greenOn, greenHover},
			new Texture2D[]{yellowOff, yellowOn, yellowHover},
			new Texture2D[]{blueOff, blueOn, blueHover}
		};
		
		GUI.skin = otherGUI;
		
		if(font24)
			GUI.skin.box.font = font24;
		
		// Each field is capped at 15 characters and written back to PlayerPrefs on every call.
		// These two sit outside the group, in screen coordinates.
		PlayerPrefs.SetString("RemoteIP", GUI.TextField(ipField, PlayerPrefs.GetString("RemoteIP"), 15));
		PlayerPrefs.SetString("GameName", GUI.TextField(gameNameField, PlayerPrefs.GetString("GameName"), 15));
		
		Texture2D[] colorTextures = new Texture2D[4];
		
		Texture2D[] jumpTextures = new Texture2D[3];
		
		for(int i = 0; i < bikeColorTextures.Length; i++) {
			if((int)bikePrefs["selectedColor"] == i)
				colorTextures[i] = bikeColorTextures[i][1];
			else if(lastTooltip == bikeColorStrings[i])
				colorTextures[i] = bikeColorTextures[i][2];
			else
				colorTextures[i] = bikeColorTextures[i][0];
		}
		
		for(int i = 0; i < 3; i++) {
			if((int)bikePrefs["jumpSetting"] == i)
				jumpTextures[i] = bikeColorTextures[3][1];
			else if(lastTooltip == bikeJumpStrings[i])
				jumpTextures[i] = bikeColorTextures[3][2];
			else
				jumpTextures[i] = bikeColorTextures[3][0];
		}
		
		GUIContent pinkContent = new GUIContent(colorTextures[0], bikeColorStrings[0]);
		GUIContent greenContent = new GUIContent(colorTextures[1], bikeColorStrings[1]);
		GUIContent yellowContent = new GUIContent(colorTextures[2], bikeColorStrings[2]);
		GUIContent blueContent = new GUIContent(colorTextures[3], bikeColorStrings[3]);
			
		GUIContent jumpContent1 = new GUIContent(jumpTextures[0], "Jump1");
		GUIContent jumpContent2 = new GUIContent(jumpTextures[1], "Jump2");
		GUIContent jumpContent3 = new GUIContent(jumpTextures[2], "Jump3");
		
		// Rects drawn between here and EndGroup are relative to the menu box.
		GUI.BeginGroup(HashtableUtils.GetRect(bikePrefs, "menuBox"));
		
		if(font24)
			GUI.skin.label.font = font24;
		
		PlayerPrefs.SetString("PlayerName", GUI.TextField(playerNameField, PlayerPrefs.GetString("PlayerName"), 15));
				

		GUI.Label(colorSelectionBox, "Colour");
		if(GUI.Button(pinkRect, pinkContent)) {
			SwitchBikeColour(bikePrefs, 0);
		}

		if(GUI.Button(greenRect, greenContent)) {
			SwitchBikeColour(bikePrefs, 1);		
		}

		if(GUI.Button(yellowRect, yellowContent)) {
			SwitchBikeColour(bikePrefs, 2);
		}

		if(GUI.Button(blueRect, blueContent)) {
			SwitchBikeColour(bikePrefs, 3);
		}
			
		Hashtable otherBike = bikePrefs["otherBike"] as Hashtable;
		// Steps the other bike's colour index up by one, wrapping 3 to 0, for as long as the
		// condition holds.
		while(otherBike["selectedColor"] == bikePrefs["selectedColor"]) {
			otherBike["selectedColor"] = HashtableUtils.GetInt(otherBike, "selectedColor") + 1;
			if(HashtableUtils.GetInt(otherBike, "selectedColor") > 3)
				otherBike["selectedColor"] = 0;
		}
		
		if(font24)
			GUI.skin.label.font = font24;
		GUI.Label(jumpBox, "Jump Speed");
		
		if(font18)
			GUI.skin.label.font = font18;
		
		GUI.Box(jumpText1, "1");
		GUI.Box(jumpText2, "2");
		GUI.Box(jumpText3, "3");
		
		// Stores the setting 0-2; Update turns it into jump speed 1-3.
		if(GUI.Button(jumpToggle1, jumpContent1)) {
			bikePrefs["jumpSetting"] = 0;
		}
		
		if(GUI.Button(jumpToggle2, jumpContent2)) {
			bikePrefs["jumpSetting"] = 1;
		}

		if(GUI.Button(jumpToggle3, jumpContent3)) {
			bikePrefs["jumpSetting"] = 2;
		}		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Switches OnGUI from "Connecting..." to "Connection Failed" for failedMessageTimeTotal
	/// seconds.
	/// </summary>
	public void OnFailedToConnect() {
		connectingToGame = false;
		failedToConnect = true;
	}
	
	/// <summary>
	/// A positive or zero x moves the colour index down, and a negative x moves it up, wrapping
	/// through SwitchBikeColour. Example: index 0 with x = 5 becomes -1, which wraps to 3.
	/// </summary>
	private void MySwipeFunction (Vector2 v)
	{
		int colorIndex = (int)bike1Prefs["selectedColor"];
		SwitchBikeColour(bike1Prefs, colorIndex + (v.x >= 0 ? -1 : 1));
	}
	
	bool loadingGame = false;
	bool connectingToGame = false;
	bool failedToConnect = false;
	/// <summary>
	/// Seconds that the failure message is shown.
	/// </summary>
	float failedMessageTimeTotal = 3;
	float failedMessageTimeElapsed = 0;
	
	public Texture2D leftButton;
	public Texture2D rightButton;
	
	public AudioClip selectSound;
	
	public Texture2D pinkOff;
	public Texture2D pinkOn;
	
	public Texture2D greenOff;
	public Texture2D greenOn;

	public Texture2D yellowOff;
	public Texture2D yellowOn;
	
	public Texture2D blueOff;
	public Texture2D blueOn;
	
	public Texture2D pinkHover;
	public Texture2D greenHover;
	public Texture2D yellowHover;
	public Texture2D blueHover;
	
	public Vector2 scrollPosition = Vector2.zero;

	/// <summary>
	/// One row per colour, each holding off, on and hover textures (only off and on before the
	/// first PlayerMenu call).
	/// </summary>
	Texture2D[][] bikeColorTextures;
	
	public GUISkin otherGUI;
	public GUISkin guiSkin;
	public GUISkin extraSkin;

	/// <summary>
	/// Last non-empty tooltip seen by OnGUI; it drives both the hover sound and the hover textures.
	/// </summary>
	string lastTooltip = string.Empty;
	bool tooltipEmpty = true;
}
