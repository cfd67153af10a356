/*
 * Keeps scores in Unity PlayerPrefs under keys made of an index plus a suffix, through one lazily
 * created shared instance. Survival runs write per-level "LevelScore" keys, and
 * SurvivalGameOverScore then merges them into best-ever "HighScores" keys and clears them. A
 * separate name-and-time leaderboard is stored in descending slots and read back as TimeList
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class TelvetroHighscores {
	
	private const string telvetroHighscoreKey = "TelvetroHighscore";
	private GameModerator moderator;
	
	/// <summary>
	/// Stays 0 until GetCurrentScore loads the stored value, so SubmitNewScore compares against 0
	/// before that call.
	/// </summary>
	private int currentHighscore;
 	
	int scoreTableContentNumber = 500;
	
	
	public TelvetroHighscores() {
	}
	
	private static TelvetroHighscores _instance = null;
	/// <summary>
	/// Creates the instance on first call, with no locking.
	/// </summary>
	public static TelvetroHighscores GetInstance() {
		if (_instance == null) {
            _instance = new TelvetroHighscores();
		}
		return _instance;
	}
	
	public void SubmitNewScore(int newScore){
		if (newScore > currentHighscore) {
			currentHighscore = newScore;
			
			PlayerPrefs.SetInt(telvetroHighscoreKey, newScore);
		}
	}
	
	//This is a highscore for returned levelIndex
	public void SubmitSurvivalScore(int survivalScore, int levelIndex) {
		string levelKey = levelIndex +"LevelScore";
		
		//if the game is started we want to replace highscores with new game playthroughs for the ones that don't exist yet.
		if (!PlayerPrefs.HasKey(levelKey)) {
			PlayerPrefs.SetInt(levelKey, survivalScore);
		} 
		
		// A first score for a level is stored just above, so it equals survivalScore here and goes
		// to the else branch, where it may raise the overall highscore.
		int lastGameHighscore = PlayerPrefs.GetInt(levelKey);

		if (lastGameHighscore < survivalScore) {
			lastGameHighscore = survivalScore;
			PlayerPrefs.SetInt(levelKey, survivalScore);
		} else if (survivalScore > PlayerPrefs.GetInt(telvetroHighscoreKey)) {
			PlayerPrefs.SetInt(telvetroHighscoreKey, survivalScore);
		}
		
	}
	

	public void SurvivalGameOverScore(){
		// Covers level indices 0 to 9; a missing run key reads as 0 from PlayerPrefs.GetInt.
		for (int i = 0; i < 10; i++) {
			string gameOverKey = i + "HighScores";
			string levelKey = i + "LevelScore";
			
			//if not exists, create
			if (!PlayerPrefs.HasKey(gameOverKey)) {
				PlayerPrefs.SetInt(gameOverKey, PlayerPrefs.GetInt(levelKey));
			} 
			
			int newScore = PlayerPrefs.GetInt(levelKey);
			
			if (newScore > PlayerPrefs.GetInt(gameOverKey)) {
				PlayerPrefs.SetInt(gameOverKey, newScore);	
			}
			// Removing the run key lets the next run start from unset level scores.
			PlayerPrefs.DeleteKey(levelKey);
		} 
	}
	
	
	//if there is no level score return 0
	public int GetLevelHighScore(int levelIndex) { 
		int highscore = 0;
		
		// levelIndex is one-based, so level 1 reads index 0 keys. The current run's score is used
		// when the best-ever value is 0 or lower.
		if (PlayerPrefs.HasKey((levelIndex-1)+"HighScores")) {
			highscore = PlayerPrefs.GetInt((levelIndex-1)+"HighScores");
			//SHOULDNT SHOW HIGHSCORE AS ZERO
			if (highscore == 0 || highscore < PlayerPrefs.GetInt((levelIndex-1)+"LevelScore")) {
				highscore = PlayerPrefs.GetInt((levelIndex-1)+"LevelScore");
			}
		} else {
			highscore = PlayerPrefs.GetInt((levelIndex-1)+"LevelScore");
		}
		
		
		return highscore;
	}
		
	// returns the sum of the currently tracked level scores, else returns 0
	public int GetSurvivalHighScore() { 
		int survivalHighscore = 0;
		
		for (int i = 0; i < 10; i++) { //currently there are 10 levels
			if (PlayerPrefs.HasKey(i+"LevelScore")) {
				survivalHighscore += PlayerPrefs.GetInt(i+"LevelScore");
			}
		}
		
		return survivalHighscore;
	}
	
	public void AddScore(string name, float newTime) {
		float newestTime = newTime;
		string newestName = name;
		
		// Inserts by carrying an entry down: with 30 and 20 stored, adding 25 keeps slot 0, writes
		// 25 to slot 1 and carries 20 into empty slot 2. An equal time lands after the stored one.
		for(int i = 0; i < scoreTableContentNumber; i++) {
			
			string timeKey = i + "LeaderBoard";
			string nameKey = i.ToString() + "HighScoreName";
			
			if (PlayerPrefs.HasKey(timeKey)) {
				if (PlayerPrefs.GetFloat(timeKey) < newestTime) {
					float temp = PlayerPrefs.GetFloat(timeKey);
					string tempName = PlayerPrefs.GetString(nameKey);
					
					PlayerPrefs.SetFloat(timeKey, newestTime);
					PlayerPrefs.SetString(nameKey, newestName);
					
					newestTime = temp;
					newestName = tempName;
				} 
			} else {
				PlayerPrefs.SetFloat(timeKey, newestTime);
				PlayerPrefs.SetString(nameKey, newestName);	
				// Each later unset slot is then written as 0 with an empty name.
				newestTime = 0;
				newestName = "";
			}
		}
	}
	
	
	public int GetCurrentScore() {
		currentHighscore = PlayerPrefs.GetInt(telvetroHighscoreKey);
		return currentHighscore;
	}
	
	public List<TimeList> PrintScores() {
		List<TimeList> scoreList = new List<TimeList>();
		
		for(int i = 0; i <= scoreTableContentNumber; i++) {
			// Zero slots are skipped, so stored descending order is kept without gaps.
			if (PlayerPrefs.GetFloat(i + "LeaderBoard") == 0) {
				continue;	
			}
			scoreList.Add(new TimeList(PlayerPrefs.GetFloat(i + "LeaderBoard"), PlayerPrefs.GetString(i.ToString() + "HighScoreName")));
		}
		
		return scoreList;
	}
	
	public List<TimeList> OrganizeScores(float totalScoreTime) {
		List<TimeList> scoreList = PrintScores();
		List<TimeList> playerNearList = new List<TimeList>();
		
		for (int i = 0; i < scoreList.Count; i++) {
			if (scoreList[i].time == totalScoreTime) {
				// Up to two neighbours each side, clamped: a match at index 0 of ten gives indices
				// 0 to 2.
				int minusIndex = Mathf.Max(0, i - 2);
				int plusIndex  = Mathf.Min(i + 2, scoreList.Count - 1);
				int nearIndex = 0;
				for (int j = minusIndex; j <= plusIndex; j++) {
					playerNearList.Add(scoreList[j]);
					// Prefixes the one-based rank j+1 to the name with no separator.
					playerNearList[nearIndex].playerName = (j+1) + playerNearList[nearIndex].playerName;
					nearIndex++;
				}
				// Only the first entry with the time is the player's.
				break;
			}
		}
		// Empty when no stored time equals totalScoreTime.
		return playerNearList;
	}
	
	
}
