using UnityEngine;

namespace Host
{
	// Registers the builders of the scenes the engine would load from the project's scene files, at
	// the indices of Constants.
	public static class Scenes
	{
		public static void Register()
		{
			Engine.RegisterScene(Constants.MenuScene, MenuScene.Build);
			Engine.RegisterScene(Constants.OnlineMenu, OnlineScenes.Menu);
			Engine.RegisterScene(Constants.OnlineLobby, OnlineScenes.Lobby);
			Engine.RegisterScene(Constants.GameScene, OnlineScenes.Game);
		}
	}
}
