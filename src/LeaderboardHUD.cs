/*
 * Builds a score table by cloning a name template and a value template once per entry returned by
 * the highscore store, stepping each row down. Rows whose time equals the given total are coloured
 * in a halved version of the first player's colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardHUD : MonoBehaviour {

	public GameObject scoreName;
	public GameObject scoreValue;
	SpriteText scoreNameSprite;
	SpriteText scoreValueSprite;

	
	void DisplayHUD(float totalScoreTime){
		Color color = (Color) GameModerator.colorMap[AySingleton<GameMode>.instance.firstPlayer.color];
		AyUtil.HalfColor(ref color);
		Debug.Log(totalScoreTime);
		List<TimeList> organizedScores = TelvetroHighscores.GetInstance().OrganizeScores(totalScoreTime);
		Debug.Log (organizedScores.Count + "COUNTB");
		for(int i = 0; i < organizedScores.Count; i++){
			Vector3 posName = scoreName.transform.position;
			Vector3 posValue = scoreValue.transform.position;
			// Row i sits i world units below the templates, so the third row (i = 2) is 2 units
			// lower.
			posName.y = posName.y - (i*1);
			posValue.y = posValue.y - (i*1);
			GameObject go = Instantiate(scoreName, posName, scoreName.transform.rotation) as GameObject;
			SpriteText nameValue = go.GetComponent<SpriteText>();
			nameValue.Text = organizedScores[i].playerName;
			Debug.Log(go.transform.name);

			GameObject go2 = Instantiate(scoreValue, posValue, scoreValue.transform.rotation) as GameObject;
			SpriteText scoreVal = go2.GetComponent<SpriteText>();
			scoreVal.Text = organizedScores[i].time.ToString();

			if(organizedScores[i].time == totalScoreTime){
				scoreVal.Color = color;
				nameValue.Color = color;
			}

		}
	}

	void ShowLeaderboard(){
		Debug.Log("Showing");
	}


}
