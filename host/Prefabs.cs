using UnityEngine;

namespace Host
{
	// The prefabs a round instantiates: bikes, walls, effects, cameras, arenas, powerups, moderator and loader.
	public static class Prefabs
	{
		public static void Fill(GameObjectFactory objects, GameFactory games)
		{
		}
	}
}
