using UnityEngine;

namespace Host
{
	// Builds the scenes and prefabs that the engine would load from the project's scene files.
	public static class Scenes
	{
		public const int OnlineMenu = 1;

		public static void Register()
		{
			Engine.RegisterScene(0, () => { });
		}
	}
}
