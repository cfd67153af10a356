using UnityEngine;

namespace Host
{
	// The prefabs a round instantiates: bikes, walls, effects, cameras, arenas (Arenas.cs), powerups, moderator and loader.
	// Built outside the scene (Build.Prefab), so they get no messages until GameObjectFactory, GameFactory, Loader,
	// BikeScript, WallScript or PowerupData instantiate them.
	//
	// Tags:   "Player" (bikes), "Walls" (wall segments), "Arena Wall" (arena bounds), "Powerup", "Coin" (bits capsules);
	//         the fire ring gets "<colour>Projectile" from PDFireRing.
	// Layers: bikes 9-12 and their fresh wall segments (BikeScript from GameModerator.layerMap), finished walls 8
	//         (WallScript), arena walls 22 (ObstacleDetector's arena-bounds mask), everything else 0.
	//         Only the bike has a (kinematic) Rigidbody: every trigger the round needs has a bike on one side.
	public static class Prefabs
	{
		// GameObjectFactory.ChooseBike slots.
		static readonly string[] bikeColours = { "Pink", "Green", "Yellow", "Blue" };

		public static void Fill(GameObjectFactory objects, GameFactory games)
		{
			Explosion explosion = Explosion("Explosion", 200);
			Explosion sparks = Explosion("LavaSparks", 20);
			GameObject flash = Flash("Flash");
			GameObject fireTrail = FireTrail();
			GameObject wall = Wall(explosion);
			GameObject bolt = Bolt();

			objects.bike = new GameObject[bikeColours.Length];
			for (int i = 0; i < bikeColours.Length; i++)
				objects.bike[i] = Bike(bikeColours[i], wall, bolt, flash, explosion, sparks, fireTrail);
			GameObject playerCamera = PlayerCamera();
			objects.playerCameraPrefab = playerCamera;
			objects.scoreManagerPrefab = Build.Prefab("ScoreManager", go => go.AddComponent<ScoreManager>());

			GameObject fireRing = Effect("FireRingEffect", true);
			objects.missilePrefab = Missile();
			objects.fireRingPrefab = fireRing;
			objects.powerupTemplates = PowerupTemplates();
			objects.newPowerupPrefab = Powerup("NewPowerup", explosion);
			objects.oldPowerupPrefab = Powerup("OldPowerup", explosion);
			// BuildPowerupEffect: Jump 0, Acceleration 1, Juggernaut 2, FireRing 3, any other 4.
			objects.powerupAnimations = new GameObject[] {
				Effect("JumpEffect", false), Effect("AccelerationEffect", false), Effect("JuggernautEffect", false),
				fireRing, Effect("ShieldEffect", false) };
			objects.bitsAnimation = Flash("BitsAnimation");
			objects.bitsCapsule = Build.Prefab("BitsCapsule", Arenas.Coin);
			objects.newArenas = Arenas.All(objects.oldPowerupPrefab);

			games.gameModeratorPrefab = Build.Prefab("Moderator", go => { go.AddComponent<GameModerator>(); SpeedHud(go); });
			games.onlineGameModeratorPrefab = Build.Prefab("Moderator", go =>
			{
				go.AddComponent<NetworkView>();
				go.AddComponent<OnlineGameModerator>();
				SpeedHud(go);
			});
			GameObject hovering = HoveringCamera();
			games.loaderPrefab = Loader<Loader>(playerCamera, hovering);
			games.onlineLoaderPrefab = Loader<OnlineLoader>(playerCamera, hovering);
		}

		// The speed readout lives with the moderator, which tells it about itself once a human bike is in the game (its
		// Start waits for that, so it must stay active from the start of the round).
		static void SpeedHud(GameObject moderator)
		{
			GameObject speed = Build.Obj("SpeedHUD", moderator.transform);
			SpeedHUD hud = speed.AddComponent<SpeedHUD>();
			hud.speedValueStatic = Build.Text("SpeedLabel", speed.transform, "speed");
			hud.speedValue = Build.Text("SpeedText", speed.transform);
		}

		static GameObject Art(string name, Transform parent)
		{
			GameObject go = Build.Obj(name, parent);
			Build.Paint(go);
			return go;
		}

		static Material Tinted(Color color)
		{
			Material m = Build.Blank();
			m.color = color;
			return m;
		}

		static AudioClip Clip(string name) { return new AudioClip { name = name }; }

		// Plays about a second (the stand-in's Animation), then AyDestroyOnAnimationEnd removes the object.
		static void DieAfterAnimation(GameObject go)
		{
			go.AddComponent<AyDestroyOnAnimationEnd>().animation = go.AddComponent<Animation>();
		}

		static GameObject Bike(string colour, GameObject wall, GameObject bolt, GameObject flash, Explosion explosion,
		                       Explosion sparks, GameObject fireTrail)
		{
			return Build.Prefab(colour + "Bike", go =>
			{
				go.tag = "Player";
				go.transform.localScale = new Vector3(BikeScript.bikeScaleX, BikeScript.bikeScaleY, BikeScript.bikeScaleZ);
				Build.Paint(go);
				Build.Box(go, new Vector3(BikeScript.bikeBoxSizeX, BikeScript.bikeBoxSizeY, BikeScript.bikeBoxSizeZ));
				Rigidbody body = go.AddComponent<Rigidbody>();
				body.isKinematic = true;
				body.useGravity = false;
				AudioSource audio = go.AddComponent<AudioSource>();
				audio.playOnAwake = false;
				NetworkView view = go.AddComponent<NetworkView>();

				BikeScript bike = go.AddComponent<BikeScript>();
				UsesPowerups powerups = go.AddComponent<UsesPowerups>();
				ObstacleDetector detector = go.AddComponent<ObstacleDetector>();
				detector.bikeScript = bike;
				go.AddComponent<KillTracker>().bike = bike;
				view.observed = bike;

				bike.audioSource = audio;
				bike.powerups = powerups;
				bike.obstacleDetector = detector;
				bike.wall = wall;
				bike.bolt = bolt;
				bike.flash = flash;
				bike.explosion = explosion;
				bike.lavaSparks = sparks;
				bike.fireTrailPrefab = fireTrail;
				bike.wallMaterial = Build.Blank();
				bike.ghostedMaterial = Build.Blank();
				bike.wallGhostMaterial = Build.Blank();
				bike.jumpSound = Clip("jump");
				bike.bigJumpSound = Clip("bigJump");
				bike.turnSound = Clip("turn");
				bike.powerDownSound = Clip("powerDown");
				bike.accelerateSound = Clip("accelerate");
				bike.crashSound = Clip("crash");
				bike.ghostSound = Clip("ghost");
				bike.powerUpBulletTime = Clip("bulletTime");
				bike.coinCollectionSound = Clip("coin");

				Art("Light_Wheel_Main_Body_GEO", go.transform).AddComponent<StaticAnimator>();
				Art("Light_Wheel_Lights_GEO", go.transform);
			});
		}

		// WallScript grows the wall along z by its scale; Awake makes the wall's own copy of the ghost.
		static GameObject Wall(Explosion explosion)
		{
			GameObject ghost = Build.Prefab("WallGhost", go => Build.Paint(go));
			return Build.Prefab("Wall", go =>
			{
				go.tag = "Walls";
				go.transform.localScale = new Vector3(WallScript.wallThickness, 1f, 0.5f * WallScript.wallThickness);
				Build.Paint(go);
				Build.Box(go, new Vector3(1f, 1f, 1f));
				go.AddComponent<StaticAnimator>();
				WallScript script = go.AddComponent<WallScript>();
				script.ghost = ghost;
				script.explosion = explosion;
			});
		}

		static GameObject Bolt()
		{
			return Build.Prefab("LightningBolt", go =>
			{
				Build.Paint(go).sharedMaterial.SetColor("_TintColor", new Color(0.6f, 0.8f, 1f, 1f));
				go.AddComponent<LightningBolt>();
			});
		}

		static GameObject Flash(string name)
		{
			return Build.Prefab(name, go =>
			{
				Build.Paint(go);
				DieAfterAnimation(go);
			});
		}

		static Explosion Explosion(string name, int particles)
		{
			Explosion explosion = null;
			Build.Prefab(name, go =>
			{
				Build.Paint(go);
				ParticleEmitter emitter = go.AddComponent<ParticleEmitter>();
				AudioSource audio = go.AddComponent<AudioSource>();
				audio.playOnAwake = false;
				go.AddComponent<FilmstripAnimator>();
				DieAfterAnimation(go);
				explosion = go.AddComponent<Explosion>();
				explosion.particleNumber = particles;
				explosion.emitter = emitter;
				explosion.explodeSoundEmitter = audio;
				explosion.explodeSound1 = Clip("explode1");
				explosion.explodeSound2 = Clip("explode2");
				explosion.explodeSound3 = Clip("explode3");
				explosion.explodeSound4 = Clip("explode4");
				explosion.explodeSound5 = Clip("explode5");
			});
			return explosion;
		}

		// FireTrail destroys its own object when the trail is over.
		static GameObject FireTrail()
		{
			return Build.Prefab("FireTrail", go =>
			{
				Build.Paint(go);
				go.AddComponent<ParticleEmitter>();
				go.AddComponent<FireTrail>();
			});
		}

		static GameObject PlayerCamera()
		{
			return Build.Prefab("PlayerCamera", go =>
			{
				go.AddComponent<Camera>();
				go.AddComponent<AudioListener>();
				CameraEffects effects = go.AddComponent<CameraEffects>();
				go.AddComponent<CameraScript>().cameraEffects = effects;
			});
		}

		static GameObject HoveringCamera()
		{
			return Build.Prefab("HoveringCamera", go =>
			{
				go.AddComponent<Camera>();
				go.AddComponent<HoveringCamera>();
			});
		}

		// The minimap cameras are children of the loader, so the loader's clone points at its own copies.
		static GameObject Loader<T>(GameObject playerCamera, GameObject noPlayerCamera) where T : Loader
		{
			return Build.Prefab("GameLoader", go =>
			{
				if (typeof(T) != typeof(Loader)) go.AddComponent<NetworkView>();
				T loader = go.AddComponent<T>();
				loader.playerCamera = playerCamera;
				loader.noPlayerCamera = noPlayerCamera;
				loader.minimapCamera1 = MiniMap("MiniMapCamera1", go.transform);
				loader.minimapCamera2 = MiniMap("MiniMapCamera2", go.transform);
			});
		}

		static MiniMapCamera MiniMap(string name, Transform parent)
		{
			GameObject go = Build.Obj(name, parent);
			go.AddComponent<Camera>();
			return go.AddComponent<MiniMapCamera>();
		}

		// A powerup in the arena: the bike's trigger picks it up by its tag; Beacon draws the AI.
		static GameObject Powerup(string name, Explosion explosion)
		{
			return Build.Prefab(name, go =>
			{
				go.tag = "Powerup";
				MeshRenderer model = Build.Paint(go);
				Build.Box(go, new Vector3(3f, 3f, 3f));
				go.AddComponent<NetworkView>();
				go.AddComponent<Beacon>();
				StaticAnimator staticAnimator = go.AddComponent<StaticAnimator>();
				Powerup powerup = go.AddComponent<Powerup>();
				powerup.model = model;
				powerup.Static = staticAnimator;
				powerup.explosion = explosion;
				powerup.explosionEnabled = true;
				powerup.explosionColor = Color.white;
			});
		}

		// The effect shown on a bike while its powerup runs (AyFollower keeps it on the bike). Only the fire ring has a
		// collider: PDFireRing puts it on its bike's layer and tags it "<colour>Projectile", so it kills the others.
		static GameObject Effect(string name, bool collider)
		{
			return Build.Prefab(name, go =>
			{
				Build.Paint(go);
				if (collider) Build.Box(go, new Vector3(12f, 3f, 12f));
				go.AddComponent<AyFollower>().followRotation = true;
			});
		}

		// No Rigidbody: a missile's trigger fires on the bikes (which have one), not on the other missiles of its volley.
		static GameObject Missile()
		{
			return Build.Prefab("Missile", go =>
			{
				Build.Paint(go);
				Build.Box(go, new Vector3(0.5f, 0.5f, 1.5f));
				go.AddComponent<MissileProjectile>();
			});
		}

		// One template per PowerupType, in the enum's order (GameObjectFactory.GetDataFor indexes by value).
		static PowerupData[] PowerupTemplates()
		{
			return new PowerupData[] {
				Data<PowerupData>(PowerupType.Acceleration, "ACCELERATION", new Color(1f, 0.5f, 0f), 5f, d => d.accelerationBonus = 4f),
				Data<PowerupData>(PowerupType.Jump, "SUPER JUMP", new Color(0f, 1f, 0.5f), 1f, d => d.jumpBonus = 20f),
				Data<PowerupData>(PowerupType.Ghost, "GHOST", new Color(0.7f, 0.7f, 1f), 5f, d => d.ghosted = true),
				Data<PowerupData>(PowerupType.Juggernaut, "JUGGERNAUT", new Color(1f, 0f, 0f), 5f, d => d.juggernauted = true),
				Data<PowerupData>(PowerupType.Brakes, "BRAKES", new Color(0.5f, 0.5f, 0.5f), 3f, d => d.accelerationBonus = -4f),
				Data<PowerupData>(PowerupType.BulletTime, "BULLET TIME", new Color(0f, 0.5f, 1f), 3f, d =>
				{
					d.timeSlowed = true;
					d.timeFactor = 0.5f;
				}),
				Data<PowerupData>(PowerupType.BigWalls, "BIG WALLS", new Color(1f, 1f, 0f), 8f, d => d.wallScaleFactor = 2f),
				Data<PowerupData>(PowerupType.OneUp, "1UP", new Color(0f, 1f, 0f), 0f, null),
				Data<PowerupData>(PowerupType.Missile, "MISSILES", new Color(1f, 0f, 1f), 0.5f, d => d.fireMissile = true),
				Data<PDFireRing>(PowerupType.FireRing, "FIRE RING", new Color(1f, 0.3f, 0f), 5f, null),
			};
		}

		static PowerupData Data<T>(PowerupType type, string message, Color color, float length, System.Action<PowerupData> set)
			where T : PowerupData
		{
			PowerupData data = null;
			Build.Prefab("Powerup " + type, go =>
			{
				data = go.AddComponent<T>();
				data.ptype = type;
				data.message = message;
				data.rgbColor = color;
				data.color = Tinted(color);
				data.length = length;
				data.hasCountdown = length >= 3f;
				data.smokeColor = color;
				data.trailColor = color;
				data.timeFactor = 1f;
				data.wallScaleFactor = 1f;
				if (set != null) set(data);
			});
			return data;
		}
	}
}
