/*
 * Shows a pre-round splash. It waits until the moderator reports a game starting, fills the round,
 * lives and level text according to the current rules type, then counts down while slow motion
 * runs. Once the count reaches zero and the game is no longer starting, it returns to waiting and
 * hides itself.
 */
using UnityEngine;

public class StartRoundSplash : MonoBehaviour 
{
	private enum State
	{
		WAITING_FOR_START,
		COUNTDOWN
	}

	public SpriteText roundDesc;
    public SpriteText livesDesc;
    public SpriteText countDown;
    public SpriteText levelName;

	private GameModerator moderator;
	AyUtil.Activator activator;

	State curState;

	// Use this for initialization
	void Start () 
	{
		roundDesc.Text = string.Empty;
		livesDesc.Text = string.Empty;
		activator = new AyUtil.Activator (gameObject);
		curState = State.WAITING_FOR_START;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (moderator == null)
		{
			// Keeps trying each frame, because the moderator may not exist yet when this object
			// starts.
			moderator = GameModerator.GetInstance();
		}

		if (moderator != null)
		{
			if (curState == State.WAITING_FOR_START && moderator.startingGame)
			{
				StartCountdown();
				curState = State.COUNTDOWN;
			}

			if (curState == State.COUNTDOWN)
			{
				// Divides slow-motion time by the time scale to get real seconds. For example, 0.6
				// at a time scale of 0.25 gives 2.4, shown as 3.
				int countDownValue = Mathf.CeilToInt(moderator.sloMoTimeRemaining / Time.timeScale);
				if (countDownValue > 0)
				{
					countDown.Text = countDownValue.ToString();
				}
				else if (!moderator.startingGame)
				{
					curState = State.WAITING_FOR_START;
				}
			}

			// The splash is visible only during the countdown.
			activator.active = curState == State.COUNTDOWN;
		}
	}

	private void StartCountdown()
	{
		ChallengeGameMode gameMode = AySingleton<GameMode>.instance as ChallengeGameMode;
		// Outside a ChallengeGameMode the texts keep their previous values, which are empty after
		// Start.
		if (gameMode != null)
		{
			TelvetroGameMode.GameRulesType rules = gameMode.GetCurrentRules().GetRulesType();
			if (rules == TelvetroGameMode.GameRulesType.NORMAL)
			{
				int roundNum = gameMode.progression.CurrentRoundNumber();
				int numOfRounds = gameMode.progression.NumOfRounds();
				// On round 5 of 5 this shows "Final Round". Otherwise it shows the form "Round
				// 2/5".
				roundDesc.Text = roundNum == numOfRounds ? "Final Round" : "Round " + roundNum.ToString() + "/" + numOfRounds.ToString();
				livesDesc.Text = "lives left: " + gameMode.challengeProgression.NumOfLives().ToString();
                levelName.Text = gameMode.progression.GetCurrentLevel().name;
			}
			else if (rules == TelvetroGameMode.GameRulesType.BONUS)
			{
				roundDesc.Text = "bonus round";
				livesDesc.Text = "you only live once";
                levelName.Text = string.Empty;
            }
            else if (rules == TelvetroGameMode.GameRulesType.TUTORIAL)
            {
                roundDesc.Text = "tutorial";
                livesDesc.Text = string.Empty;
                levelName.Text = string.Empty;
            }
        }

		activator.active = true;
	}
}
