using UnityEngine;

namespace Host
{
	// GameObjectFactory.newArenas: one plain square arena per index. The levels use 0, 1 (bonus), 5 (tutorial and level 1),
	// 6, 7, 8, 9, 11 and 17 (ChallengeLevelProgression.BuildCircuit), survival 0..8; every index 0..17 is filled.
	// Each has ArenaDesc with its bounds BoxCollider on the root, an InfluenceMap, "SpawnPoint1".."SpawnPoint4" facing
	// inward, four walls tagged "Arena Wall" on layer 22, a "PowerupFactory" and a "RandomSpawner" child (NetworkView only); the bonus arena
	// also has "Coin" capsules to collect (ArenaDesc counts them at Start).
	public static class Arenas
	{
		public const float Size = 200f;
		public const int ArenaWallLayer = 22;

		static readonly string[] names = {
			"the stomp", "bonus", "arena 2", "arena 3", "arena 4", "level 1", "X", "Sandscape", "Tower",
			"Gauntlet", "arena 10", "Jungle", "arena 12", "arena 13", "arena 14", "arena 15", "arena 16", "icy beach" };

		public static GameObject[] All(GameObject powerupPrefab)
		{
			var arenas = new GameObject[names.Length];
			for (int i = 0; i < names.Length; i++) arenas[i] = Arena(names[i], powerupPrefab, i == 1 ? 8 : 0);
			return arenas;
		}

		static GameObject Arena(string name, GameObject powerupPrefab, int coins)
		{
			return Build.Prefab(name, go =>
			{
				Transform t = go.transform;
				BoxCollider bounds = Build.Box(go, new Vector3(Size, 20f, Size));
				bounds.center = new Vector3(0f, 10f, 0f);
				ArenaDesc desc = go.AddComponent<ArenaDesc>();
				desc.arenaName = name;
				desc.arenaDescription = name;
				desc.arenaBoundsCollider = bounds;
				desc.inBoundsObstacles = new Collider[0];
				go.AddComponent<InfluenceMap>().size = Size;

				GameObject floor = Build.Obj("Floor", t);
				Build.Paint(floor);
				floor.transform.localScale = new Vector3(Size, 1f, Size);
				floor.transform.localPosition = new Vector3(0f, -0.5f, 0f);

				float h = Size / 2f;
				ArenaWall("WallNorth", t, new Vector3(0f, 3f, h + 1f), new Vector3(Size + 4f, 6f, 2f));
				ArenaWall("WallSouth", t, new Vector3(0f, 3f, -h - 1f), new Vector3(Size + 4f, 6f, 2f));
				ArenaWall("WallEast", t, new Vector3(h + 1f, 3f, 0f), new Vector3(2f, 6f, Size + 4f));
				ArenaWall("WallWest", t, new Vector3(-h - 1f, 3f, 0f), new Vector3(2f, 6f, Size + 4f));

				// Far apart, each heading into the arena on its own line; the first is the player's.
				SpawnPoint("SpawnPoint1", t, new Vector3(-40f, 1f, -80f), 0f);
				SpawnPoint("SpawnPoint2", t, new Vector3(40f, 1f, 80f), 180f);
				SpawnPoint("SpawnPoint3", t, new Vector3(-80f, 1f, 40f), 90f);
				SpawnPoint("SpawnPoint4", t, new Vector3(80f, 1f, -40f), 270f);

				GameObject factoryObject = Build.Obj("PowerupFactory", t);
				factoryObject.AddComponent<NetworkView>();
				PowerupFactory factory = factoryObject.AddComponent<PowerupFactory>();
				factory.powerupPrefab = powerupPrefab;
				factory.meanSpawnInterval = 8f;
				factory.varianceSpawnInterval = 2f;
				factory.arenaSizeX = Size;
				factory.arenaSizeZ = Size;
				factory.powerupsEnabled = true;
				factory.maxPowerupCount = 2;
				factory.forbiddenZones = new Rect[0];
				factory.powerupTypeToClear = PowerupType.None;
				factory.spawnInDeathMatch = true;

				// Only its NetworkView is used (OnlineLoader.SetNetworkViewIDs): no rules spawn obstacles, so no RandomSpawnZone.
				Build.Obj("RandomSpawner", t).AddComponent<NetworkView>();

				for (int i = 0; i < coins; i++)
				{
					float angle = i * Mathf.PI * 2f / coins;
					GameObject coin = Build.Obj("Coin" + (i + 1), t);
					coin.transform.localPosition = new Vector3(Mathf.Cos(angle) * 50f, 1f, Mathf.Sin(angle) * 50f);
					Coin(coin);
				}
			});
		}

		static void ArenaWall(string name, Transform parent, Vector3 position, Vector3 size)
		{
			GameObject wall = Build.Obj(name, parent);
			wall.tag = "Arena Wall";
			wall.layer = ArenaWallLayer;
			wall.transform.localPosition = position;
			Build.Paint(wall);
			Build.Box(wall, size);
		}

		static void SpawnPoint(string name, Transform parent, Vector3 position, float yaw)
		{
			GameObject point = Build.Obj(name, parent);
			point.transform.localPosition = position;
			point.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
			point.AddComponent<SpawnPoint>();
		}

		// A bits capsule: the player's bike collects what is tagged "Coin" (the bits capsule prefab and the bonus
		// arena's capsules).
		public static void Coin(GameObject go)
		{
			go.tag = "Coin";
			Build.Paint(go);
			Build.Box(go, new Vector3(2f, 2f, 2f));
			go.AddComponent<BitsCapsule>();
		}
	}
}
