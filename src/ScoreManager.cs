/*
 * Adds 3.6 times the target bike's speed to a running total once per second while a timed bonus
 * counts down, then combines both into a final score. The enabled flag marks the bike as still in
 * play: SelfCrashed clears it, which stops scoring and makes later opponent crashes count no more.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScoreManager : MonoBehaviour {
	
	public BikeScript target;
	private float totalPoints;
	private bool finalScoreReady;

	public int oponentsSurvived;

	[System.NonSerialized]
	public static float maxBonusTime = 60f;
	private float timedBonus;
	private bool survived;

	// Use this for initialization
	public void Start () {
		totalPoints = 0;
		oponentsSurvived = 0;
		// 55.5 * 60 * 3.6 = 11988. Losing 199.8 per second, it reaches zero after about 60
		// seconds.
		timedBonus = 55.5f * maxBonusTime * 3.6f;
		finalScoreReady = false;
		enabled = true;
		
		if(target) {
			StartCoroutine(ScorePoints());
		}
	}
	
	public float Score() { return totalPoints; }
	
	public bool FinalScoreReady() { return finalScoreReady; }
	
	public void GameIsOver() {
		if(enabled)
			survived = true;
		finalScoreReady = true;
	}
	
	public float FinalScore() { 
		float survivedValue = (survived ? 1f : 0f);
		// Example: 1000 points, 2 opponents crashed and survived gives 1000 * (1 + 3 * 0.5) =
		// 2500, plus the remaining timedBonus.
		return totalPoints * (1 + (oponentsSurvived + survivedValue) * 0.5f) + timedBonus * survivedValue; 
	}
	
	public int OponentsSurvived() { return oponentsSurvived; }
	
	public IEnumerator OponentCrashed() { 
		yield return new WaitForSeconds(0.1f);

		if(enabled) 
			oponentsSurvived++; 
	}
	
	public void SelfCrashed() {
		enabled = false;
		if(!finalScoreReady) {
			survived = false;
		}
		finalScoreReady = true;
	}
	
	private IEnumerator ScorePoints() {
		while (true) {
			float pointsScored;
			if (target && enabled && !finalScoreReady) {
				pointsScored = 3.6f * target.Speed();
				if(timedBonus > 0) {
					timedBonus = Mathf.Max(0, timedBonus - 199.79999f);
				} else {
					timedBonus = 0;
				}
			} else {
				pointsScored = 0;
			}
			totalPoints += pointsScored;
			
			yield return new WaitForSeconds(1);
		}
	}
	
}
