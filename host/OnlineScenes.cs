using UnityEngine;

namespace Host
{
	// The online scenes (Constants.OnlineMenu, OnlineLobby, GameScene). Each builds the singletons a round needs, so the
	// host can start at the online menu (AySingleton keeps the first of each and drops the copies of later scenes).
	//
	// GUI labels (gui LABEL) and fields (type N TEXT):
	//   online menu  Menu, Host, Connect (the address in field 0), Pink Green Yellow Blue, Jump1 Jump2 Jump3;
	//                fields: 0 address, 1 game name, 2 player name
	//   lobby        Start, Cancel; the own slot's colours Pink Green Yellow Blue and jumps 1 2 3
	public static class OnlineScenes
	{
		// OnlineMenu with its preview bike, the GameMode it reads and the "Online Helper" that hosts and joins.
		public static void Menu()
		{
			MenuScene.Singletons();
			Obj("GameMode").AddComponent<GameMode>();
			Helper(Obj("Online Helper"));

			GameObject bike = Obj("PreviewBike");
			bike.transform.position = new Vector3(0f, 1f, 10f);
			Build.Paint(bike);
			Build.Paint(Obj("Light_Wheel_Main_Body_GEO", bike.transform));
			Build.Paint(Obj("Light_Wheel_Lights_GEO", bike.transform));
			bike.AddComponent<BikeSelectionShow>();

			GameObject camera = Obj("Main Camera");
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioSource>().playOnAwake = false;
			OnlineMenu menu = camera.AddComponent<OnlineMenu>();
			menu.bike1 = bike;
			menu.selectSound = new AudioClip { name = "select" };
			menu.hoverSound = new AudioClip { name = "hover" };
			menu.guiSkin = new GUISkin();
			menu.otherGUI = new GUISkin();
			menu.extraSkin = new GUISkin();
		}

		// OnlineLobby on "Main Camera" (OnlineHelper finds it there), with the slot prefab and the helper prefab it makes
		// when no helper came with the player.
		public static void Lobby()
		{
			MenuScene.Singletons();
			GameObject camera = Obj("Main Camera");
			camera.AddComponent<Camera>();
			camera.AddComponent<NetworkView>();
			OnlineLobby lobby = camera.AddComponent<OnlineLobby>();
			lobby.guiSkin = new GUISkin();
			lobby.guiSkin2 = new GUISkin();
			lobby.onlinePrefab = Build.Prefab("Online Helper", Helper);
			lobby.listItemPrefab = Build.Prefab("PlayerListItem", go =>
			{
				go.AddComponent<NetworkView>();
				OnlineLobbyPlayerListItem item = go.AddComponent<OnlineLobbyPlayerListItem>();
				item.colorWidget = go.AddComponent<ColorSelectionWidget>();
				item.jumpWidget = go.AddComponent<JumpSelectionWidget>();
				item.guiSkin = item.colorWidget.otherGUI = item.jumpWidget.guiSkin = new GUISkin();
				item.jumpWidget.radioButtonStyle = new GUIStyle();
			});
		}

		// GameFactory with the round prefabs (its online moderator and loader among them) and the GAME HUD; the arenas
		// carry "PowerupFactory" and "RandomSpawner". Nothing in this scene asks GameFactory for a game (in the menu
		// scene the GAME panel does), so the scene starts one as that panel would, once the scene is up.
		public static void Game()
		{
			MenuScene.Singletons();
			GameObject ui = Obj("UICamera");
			ui.AddComponent<Camera>();
			GameHud.Build(Obj("[Panel] GameHUD", ui.transform).transform);
			GameFactory factory = MenuScene.Factories();
			Engine.Post(() => factory.StartGame(null));
		}

		static void Helper(GameObject go)
		{
			go.AddComponent<NetworkView>();
			go.AddComponent<OnlineHelper>();
		}

		static GameObject Obj(string name, Transform parent = null) { return Build.Obj(name, parent); }
	}
}
