/// <summary>
/// Holds one round's AI bike count, AI difficulty and speed multiplier; the nested LevelMode enum
/// numbers eight levels from zero.
/// </summary>
public class Round 
{
	public enum LevelMode
	{
		LEVEL1 = 0,
		LEVEL2,
		LEVEL3,
		LEVEL4,
		LEVEL5,
		LEVEL6,
		LEVEL7,
		LEVEL8
	}
	
	public int numOfAI = 0;
    public AIPlayer.DifficultySetting aiDifficulty;
    public float speedMultiplier;

    public Round(int ai, AIPlayer.DifficultySetting difficulty_, float speed)
    {
        numOfAI = ai;
        aiDifficulty = difficulty_;
        speedMultiplier = speed;
    }
}
