using UnityEngine;

/// <summary>
/// The mode the player chose (challenge, survival, quick play) with its players' settings. One
/// mode exists at a time: BuildGameMode replaces the current one. The screens and the loader ask
/// it how to set up bike selection, arena selection and each round.
/// </summary>
public class GameMode : AySingleton<GameMode>
{
	public enum Name
	{
		CHALLENGE,
		SURVIVAL,
		QUICK_PLAY,
		TUTORIAL
	}

	public class Settings
	{
		public int numOfLocalPlayers = 1;

		public bool isOnline
		{
			get { return OnlineHelper.instance != null && OnlineHelper.instance.IsOnlineGame(); }
		}

		public bool isTwoPlayer
		{
			get { return numOfLocalPlayers == 2; }
		}
	}

	public class PlayerSettings
	{
		// A key of GameModerator.colorMap.
		public string color = "Pink";
		// 1 to 3.
		public int jumpSpeed = 2;

		/// <summary>
		/// One slot to start with, and one more for each bike bought.
		/// </summary>
		public int NumOfPowerupSlots()
		{
			return AySingleton<LSApplication>.instance.purchases.CalculateNumberOfPowerupSlots();
		}
	}

	public Settings settings = new Settings();
	public PlayerSettings firstPlayer = new PlayerSettings();
	public PlayerSettings secondPlayer = new PlayerSettings() { color = "Green" };

	protected Name modeName;
	int arenaIndex;

	/// <summary>
	/// Destroys the current mode and makes the new one at once, so callers can use it in the same
	/// frame. The players' settings carry over.
	/// </summary>
	public static GameMode BuildGameMode(GameMode.Name name)
	{
		GameMode mode;
		if (name == Name.CHALLENGE || name == Name.TUTORIAL)
		{
			mode = Replace<ChallengeGameMode>();
		}
		else
		{
			mode = Replace<TelvetroGameMode>();
		}
		mode.modeName = name;
		mode.OnBuilt();
		return mode;
	}

	/// <summary>
	/// Puts a new mode of that class in place of the current one, with the current players'
	/// settings.
	/// </summary>
	protected static T Replace<T>() where T : GameMode
	{
		GameMode old = instance;
		AySingleton<GameMode>.DestroyInstance();

		T mode = new GameObject("GameMode").AddComponent<T>();
		if (old != null)
		{
			mode.settings = old.settings;
			mode.firstPlayer = old.firstPlayer;
			mode.secondPlayer = old.secondPlayer;
		}
		return mode;
	}

	protected virtual void OnBuilt()
	{
	}

	public virtual GameMode.Name GetGameModeName()
	{
		return modeName;
	}

	public virtual BikeSelectionPhase.Settings BuildBikeSelectionSettings()
	{
		return new BikeSelectionPhase.Settings();
	}

	public virtual ArenaSelectionScreen.Settings BuildArenaSettings()
	{
		return new ArenaSelectionScreen.Settings();
	}

	/// <summary>
	/// A plain mode plays the online game: the bikes OnlineHelper and OnlineLoader leave in
	/// PlayerPrefs, in the arena OnlineHelper.LoadLevel sets, at the lobby's "Speed: 3" (the 0.4
	/// steps of the challenge speeds).
	/// </summary>
	public virtual Loader.Settings BuildLoaderSettings()
	{
		Loader.Settings settings = new Loader.Settings();
		settings.numOfHumans = PlayerPrefs.GetInt("Humans");
		settings.numOfAI = PlayerPrefs.GetInt("AIs");
		settings.arenaPrefab = AySingleton<GameObjectFactory>.instance.newArenas[arenaIndex];
		settings.speedMultiplier = 0.4f * 3;
		return settings;
	}

	/// <summary>
	/// Any powerup but None, at random.
	/// </summary>
	public virtual PowerupType CalculateNextPowerupType()
	{
		return (PowerupType)Random.Range(0, (int)PowerupType.None);
	}

	/// <summary>
	/// Seconds a new wall segment stands.
	/// </summary>
	public virtual float CalculateWallLifeSpan(BikeScript bike)
	{
		return 10f;
	}

	public virtual void SetArenaIndex(int index)
	{
		arenaIndex = index;
	}
}
