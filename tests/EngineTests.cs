using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Issue 2: the stand-in behaviours the game rests on, each through the game's own scripts in the host's scene.
public class EngineTests : InGame
{
	[Fact]
	public void InstantiateRunsAwakeBeforeItReturnsAndStartOnlyAtTheNextFrame()
	{
		Taps("PlayButton", "ChallengeButton");
		GameModerator.InitializeColours();
		GameObject prefab = AySingleton<GameObjectFactory>.instance.bike[0];
		Assert.Empty(prefab.GetComponentsInChildren<LightningBolt>());

		GameObject copy = (GameObject)Object.Instantiate(prefab, new Vector3(0f, 1f, 0f), Quaternion.identity);
		BikeScript bike = copy.GetComponent<BikeScript>();
		bike.bikeName = "Pink";
		// BikeScript.Awake made its two bolts and hung them under the bike; Start, which powers it, has not run.
		Assert.Equal(2, copy.GetComponentsInChildren<LightningBolt>().Length);
		Assert.False(bike.Powered());
		Engine.Step();
		Assert.True(bike.Powered());
	}

	[Fact]
	public void ADestroyedObjectEqualsNullOnlyAfterTheFrame()
	{
		GameObject go = new GameObject("Leftover");
		go.AddComponent<AutoDestroy>();
		Assert.False(go == null);
		Assert.True(go);
		Engine.Step();
		Assert.True(go == null);
		Assert.False(go);
		Assert.Null(GameObject.Find("Leftover"));
	}

	[Fact]
	public void ARaycastHitsTheNearestBoxOnTheMaskAndAMissLeavesTheHitEmpty()
	{
		StartRound();
		BikeScript bike = GameModerator.GetInstance().firstPlayerInfo.bikeScript;
		ObstacleDetector detector = bike.GetComponent<ObstacleDetector>();
		Vector3 ahead = bike.BikeForwardDirection();
		// Straight ahead: a box on a layer the detector does not look at, then two obstacles (layer 0).
		Box(bike, 10f, 2);
		Collider near = Box(bike, 30f, 0);
		Box(bike, 50f, 0);
		Engine.Step();

		RaycastHit hit = detector.FrontObstacleRaycastHit();
		Assert.Same(near, hit.collider);
		float expected = Vector3.Dot(near.transform.position - bike.BikeFrontFloor(), ahead) - 0.5f;
		Assert.InRange(hit.distance, expected - 0.5f, expected + 0.5f);
		// The lava cast (no lava here) reuses the hit after the arena-bounds cast found the arena wall.
		Assert.True(detector.FrontArenaBoundsDistance() > 100f);
		Assert.Equal(0f, detector.FrontLavaDistance());
	}

	[Fact]
	public void ABikeIsToldOfAWallTheFrameItsBoxStartsToOverlapIt()
	{
		StartRound();
		BikeScript bike = GameModerator.GetInstance().firstPlayerInfo.bikeScript;
		Bounds wall = GameObject.Find("WallNorth").collider.bounds;
		bool overlapping = false;
		while (bike.IsAlive() && Time.time < 60f)
		{
			overlapping = bike.collider.bounds.Intersects(wall);
			Assert.False(overlapping);
			Engine.Step();
		}
		// Driving straight north, it crashed into the arena wall in the first frame that their boxes overlapped.
		Assert.False(bike.IsAlive());
		Assert.True(bike.collider.bounds.Intersects(wall));
	}

	[Fact]
	public void ACoroutineWaitsForSecondsInScaledTime()
	{
		bool called = false;
		Time.timeScale = 0.5f;
		AyUtil.CallLater(1f, () => called = true);
		Engine.Run(1.9f);
		Assert.False(called);
		Engine.Run(0.2f);
		Assert.True(called);
	}

	[Fact]
	public void PurchasesSaveAsNestedJsonAndLoadBack()
	{
		Purchasables saved = new Purchasables();
		saved.bits.val = 321;
		saved.IncrementPowerupInventory(PowerupType.Ghost, 3);
		saved.IncrementPowerupInventory(PowerupType.Missile, 1);
		saved.PurchaseBike(2);
		saved.Save();

		Purchasables loaded = new Purchasables();
		loaded.Load();
		Assert.Equal(321, loaded.bits.val);
		Assert.Equal(3, loaded.NumOfPowerupsInInventory(PowerupType.Ghost));
		Assert.Equal(1, loaded.NumOfPowerupsInInventory(PowerupType.Missile));
		Assert.True(loaded.IsBikePurchased(2));
		Assert.False(loaded.IsBikePurchased(1));
	}

	static void StartRound()
	{
		OpenArenaSelection();
		Taps("Arena1Button", "PowerupPlayButton");
	}

	static Collider Box(BikeScript bike, float distance, int layer)
	{
		GameObject go = new GameObject("Box" + distance);
		go.layer = layer;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(10f, 6f, 1f);
		go.transform.rotation = bike.transform.rotation;
		go.transform.position = bike.BikeFront() + bike.BikeForwardDirection() * distance;
		return box;
	}
}
