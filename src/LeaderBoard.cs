using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Top-times table kept in PlayerPrefs, slot i stored under keys "iLeaderBoard" and
/// "iHighScoreName".
/// </summary>
public class LeaderboardScores
{
	public int newTime;
    public string name;

    const int scoreTableContentNumber = 500;

	public LeaderboardScores()
	{ }
	
	//Method for setting LeaderBoardData Dynamically in game////
	public void AddScore(string name, float newTime) 
    {
        float temp = newTime;
        float time;
        string n = name;

		string tempName;
		
		// Walks all 500 slots carrying the value being inserted; a larger stored time swaps with
		// the carried one and keeps going, so slots stay in descending order. Once an empty slot
		// takes the carried entry, the carried time becomes 0 and fills every later empty slot
		// with 0 and an empty name.
		for (int i = 0; i < scoreTableContentNumber; i++)
		{
			string key = i + "LeaderBoard";
            string nameKey = i.ToString() + "HighScoreName";

			//if the player is found
            if (PlayerPrefs.HasKey(key))
            {
                //if the local player has a lower score than the score found in this spot.
                if (PlayerPrefs.GetFloat(key) < temp)
                {
                    //basically an insertion algorithm.
                    time = PlayerPrefs.GetFloat(key);
                    tempName = PlayerPrefs.GetString(nameKey);
                    //store our previous high score
                    PlayerPrefs.SetFloat(key, temp);
                    PlayerPrefs.SetString(nameKey, n);
                    //prepare for the next insertion
                    temp = time;
                    n = tempName;
				}
                //look at the next spot
			}
            else
            {
                PlayerPrefs.SetFloat(key, temp);
                PlayerPrefs.SetString(nameKey, n);

                temp = 0.0f;
                n = string.Empty;
            }
		}
	}
	
	public List<TimeList> PrintScores()
	{
        List<TimeList> scoreList = new List<TimeList>();

		// Slots holding 0 count as empty and are skipped.
		for(int index = 0; index <= scoreTableContentNumber; index++)
		{
            if (PlayerPrefs.GetFloat(index + "LeaderBoard") == 0.0f)
            { continue; }
            scoreList.Add(new TimeList(PlayerPrefs.GetFloat(index + "LeaderBoard"), PlayerPrefs.GetString(index.ToString() + "HighScoreName")));
		}
		
		return scoreList;
	}

    /// <summary>
    /// Returns up to five entries centred on the entry whose time matches totalScoreTime exactly,
    /// names prefixed with their 1-based rank; e.g. a match at index 0 gives ranks 1 to 3.
    /// </summary>
    public List<TimeList> OrganizeScores(float totalScoreTime)
    {
        List<TimeList> scoreList = PrintScores();
        List<TimeList> newScoreList = new List<TimeList>();

        for (int index = 0; index < scoreList.Count; index++)
        {
            if (scoreList[index].time == totalScoreTime)
            {
                int minLimit = Mathf.Max(0, index - 2);
                int maxLimit = Mathf.Min(index + 2, scoreList.Count - 1);
                int newIndex = 0;
                for (int i = minLimit; i <= maxLimit; i++)
                {
                    newScoreList.Add(scoreList[i]);
                    newScoreList[newIndex].playerName = (i + 1) + newScoreList[newIndex].playerName;
                    newIndex++;
                }
                // Only the first entry with the time is the player's.
                break;
            }
        }

        return newScoreList;
    }
}
public class TimeList
{
    public float time;
    public string playerName;

    public TimeList(float t_, string name)
    {
        time = t_;
        playerName = name;
    }
}
