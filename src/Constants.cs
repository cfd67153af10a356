using UnityEngine;

/// <summary>
/// Scene indices of the build and tuning values shared by several scripts. The menus are panels of
/// scene 0; the other scenes serve the online path and the older bike and arena selection scenes.
/// </summary>
public static class Constants
{
	public const int MenuScene = 0;
	public const int OnlineMenu = 1;
	public const int OnlineLobby = 2;
	public const int GameScene = 3;
	public const int BikeScene = 4;
	public const int ArenaScene = 5;

	// Game type under which hosted games are registered with and listed by the master server.
	public const string OnlineGameTypeName = "LightCycleArenaOnline";

	// Chance that an AI scans the rest of its path before it decides to jump.
	public const float AIJumpProbability = 0.5f;
	// Seconds of static shown before a force-field switches.
	public const float ForcefieldStaticThreshold = 1f;
	// Seconds of static on a freshly spawned powerup.
	public const float PowerupStaticTime = 1f;
	// Number of powerup slots the inventory can hold.
	public const int PowerupInventorySize = Purchasables.numOfPowerupSlots;
}
