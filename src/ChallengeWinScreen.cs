/*
 * Fills a challenge win panel with lives, rounds and elapsed time read from the current challenge
 * progression, and passes releases of its two buttons to callbacks supplied by the caller.
 * ActivateScreen copies the progression values into the fields, prints them, then stores the
 * settings. The input handlers ignore every event until those settings are stored.
 */
using UnityEngine;
using System;

public class ChallengeWinScreen : MonoBehaviour 
{
	#region Challenge Win Screen
	public SpriteText livesCountText;
	public SpriteText roundCountText;
	public SpriteText timeText;
	public SpriteText scoreText;
	public SpriteText enemiesKilledText;
	public SpriteText bitsText;

	// Changes based on settings, depending on state of challenge.
	public SpriteText levelRoundText;


	int livesNumber = 0;
	int totalLivesNumber = 0;
	int currentRound = 0;
	int totalRounds = 0;
	int gameTime = 0;
	int score = 0;
	int numberOfBits = 100;
	int enemiesKilled = 6;

	public UIButton leftButton;
	public UIButton middleButton;

	public struct HUDButton
	{
		public string message;
		public Action callback;
		public bool active;
	}

	/// <summary>
	/// Holds one settings entry per HUD slot. ActivateScreen reads the middle entry's message, and
	/// the input handlers read the left and middle callbacks.
	/// </summary>
	public class HUDSettings
	{
		public LSButton.Settings leftButton;
		public LSButton.Settings topGraphicButton;
		public LSButton.Settings livesText;
		public LSButton.Settings rightButton;
		public LSButton.Settings middleButton;

		/// <summary>
		/// Calling Clear here means a new instance starts with all five entries marked inactive.
		/// </summary>
		public HUDSettings()
		{
			Clear();
		}

		public void Clear()
		{
			leftButton.active = false;
			rightButton.active = false;
			middleButton.active = false;
			topGraphicButton.active = false;
			livesText.active = false;
		}
	}

	HUDSettings curSettings;

	/// <summary>
	/// Needs the active game mode to be a TelvetroGameMode whose progression is a
	/// ChallengeLevelProgression. Otherwise an as cast gives null and the next member access
	/// throws.
	/// </summary>
	public void ActivateScreen(HUDSettings settings)
	{
		TelvetroGameMode curGameMode = AySingleton<GameMode>.instance as TelvetroGameMode;
		ChallengeLevelProgression challengeProgression = curGameMode.progression as ChallengeLevelProgression;

		livesNumber = challengeProgression.NumOfLives ();
		totalLivesNumber = challengeProgression.GetLevelCurrent().startingLives;
		currentRound = challengeProgression.CurrentRoundNumber ();
		totalRounds = challengeProgression.NumOfRounds ();
		gameTime = challengeProgression.gameTime;

		// The middle entry's message is used as the heading text, so the caller chooses the level
		// or round wording.
		levelRoundText.Text = settings.middleButton.message;
		PrintToScreen ();

		// The settings are stored only after printing. Until this line runs, both button handlers
		// see null and do nothing.
		curSettings = settings;

	}

	void PrintToScreen()
	{
		// Shows lives left against the level's starting lives. For example, 2 remaining of 3
		// prints "2 OF 3".
		livesCountText.Text = livesNumber.ToString () + " OF " + totalLivesNumber.ToString ();
		roundCountText.Text = currentRound.ToString () + " OF " + totalRounds.ToString ();
		timeText.Text = AyUtil.FormatString_SecondsToMinutes (gameTime);
		scoreText.Text = score.ToString ();
		enemiesKilledText.Text = enemiesKilled.ToString ();
		bitsText.Text = numberOfBits.ToString ();
	}

	#endregion

	// Use this for initialization
	void Start () 
	{
		leftButton.SetInputDelegate (OnLeftButtonInput);
		middleButton.SetInputDelegate (OnMiddleButtonInput);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnLeftButtonInput(ref POINTER_INFO ptr)
	{
		// Acts only on RELEASE, so a press or drag that never releases over the button fires
		// nothing.
		if (curSettings != null && ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
		{
			curSettings.leftButton.callback.Invoke();
		}
	}

	void OnMiddleButtonInput(ref POINTER_INFO ptr)
	{
		if (curSettings != null && ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE )
		{
			curSettings.middleButton.callback.Invoke();
		}
	}
}
