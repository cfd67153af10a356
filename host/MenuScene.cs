using UnityEngine;

namespace Host
{
	// Scene 0: the menu panels, the game HUD panel and the singletons.
	public static class MenuScene
	{
		public static void Build()
		{
		}
	}
}
