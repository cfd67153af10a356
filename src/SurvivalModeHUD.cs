using UnityEngine;

public class SurvivalModeHUD : MonoBehaviour {

	private string m_text = "";
	/// <summary>
	/// Static counters survive scene reloads, so a lost life stays hidden in the next round; each
	/// round starts them from the survival lives left, which a new level or game gives back.
	/// </summary>
	private static int playerValue = 0;
    private static int enemyValue = 0;
	public GameObject[] playerLifes;
	public GameObject[] enemyLifes;
	private SurvivalLevelProgression survivalProgression;

	// Use this for initialization
	void Start () {  
		TelvetroGameMode mode = AySingleton<GameMode>.instance as TelvetroGameMode;
		survivalProgression = (mode == null) ? null : mode.progression as SurvivalLevelProgression;
		if (survivalProgression != null)
		{
			playerValue = 2 - survivalProgression.playerLifes;
			enemyValue = 2 - survivalProgression.enemyLifes;
		}
		if (playerValue == 1) 
		{
			Destroy(playerLifes[0].gameObject);
		}     
		if (playerValue == 2)
		{
			playerValue = 0;
		}
		if (enemyValue == 1) 
		{
			Destroy(enemyLifes[0].gameObject);
		}
		if (enemyValue == 2) 
		{
			enemyValue = 0;
		}
	}
	
	// Update is called once per frame
	void Update ()  
	{      
	}

	/// <summary>
	/// A count of 1 removes the first life icon and 0 the second; each is expected to arrive once
	/// per side.
	/// </summary>
	public void ChangeScore(int playerLivesNumber, int enemyLivesNumber)
	{
		if(playerLivesNumber == 1)
		{
			Destroy(playerLifes[0].gameObject);
			playerValue++;
		}
		else if(playerLivesNumber == 0)
		{
			playerValue++;
			Destroy(playerLifes[1].gameObject);
		}
		if(enemyLivesNumber == 1)
		{
			enemyValue++;
			Destroy(enemyLifes[0].gameObject);
		}
		else if(enemyLivesNumber == 0)
		{
			enemyValue++;
			Destroy(enemyLifes[1].gameObject);
		}
	}
	
	public void DestroyObject()
	{
		Destroy (this.gameObject); 
	}
}
