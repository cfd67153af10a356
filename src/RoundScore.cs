using UnityEngine;

/// <summary>
/// Calculates round score into clean categories which are shown on the screen
/// </summary>
public class RoundScore
{
    public const int pointsForBitsPickup = 1000;

    public int timeScore;
    public int victoryScore;
    public float killCount;
    public int killScore;
    public int livesScore;
    
    // seconds to complete the round
    public int timeSeconds;

    public int bitsEarned;

    // number of the pickups collected (logically represents number or objective a player completed)
    public int bitsPickupsEarned; 
	
	/// <summary>
	/// Computed lazily on first use by LevelScoreToStarScore, then cached.
	/// </summary>
	private static int maxScoreForStarCalc = 0;
	
    public int CalculateTotal()
    {
        return (this.timeScore + this.victoryScore + killScore + livesScore) + (bitsPickupsEarned * pointsForBitsPickup);
    }

    public static int CalculateScoreFromKillScore(float killScore)
    {
        // killScore is expected in 0.0 to 1.0, giving 0 to 5000 points.
        return Mathf.RoundToInt( killScore * 5000 );
    }

    /// <summary>
    /// killscore for individual rounds are a number between 0.0 and 1.0
    /// </summary>
    public static RoundScore BuildScore(float completionTime, float killScore, bool playerWon, int livesLeft = 0)
    {
        RoundScore score = new RoundScore();

        float totalTime = 30;
        float diffTime = totalTime - completionTime;
        // 300 points per whole second under 30; e.g. 12.4 s leaves 17.6, rounds to 18, gives 5400;
        // 30 s or longer gives 0.
        score.timeScore = diffTime > 0 ? (((int)Mathf.Round(diffTime)) * 300) : 0;

        // Victory rules
        score.victoryScore = playerWon ? 2000 : 0;

        score.killCount = killScore;
       
        // Kill rules
        score.killScore = CalculateScoreFromKillScore(killScore);

        // Seconds
        score.timeSeconds = (int)completionTime;

        // Lives
        score.livesScore = livesLeft * 3000;
        
        return score;
    }

    public static RoundScore BuildBonusScore(float completionTime)
    {
        RoundScore score = new RoundScore();

        float totalTime = 30;
        float diffTime = totalTime - completionTime;
        score.timeScore = diffTime > 0 ? (((int)Mathf.Round(diffTime)) * 300) : 0;

        // Victory rules
        score.victoryScore = 0;

        // Kill rules
        score.killCount = 0;
        score.killScore = 0;

        // Seconds
        score.timeSeconds = (int)completionTime;

        // Lives
        score.livesScore = 0;

        return score;
    }

    public static int LevelScoreToStarScore(int score)
    {
        // if our calculation variable is not set yet
        if (maxScoreForStarCalc == 0)
        {
            // Max is 3 x 25000 + 6000 = 81000, so 3 stars need over 72900, 2 over 52650, 1 over
            // 16200.
            int longestPossTime = 2500 + 3500;

            // best possible round score is 5000 * 5 for kills
            int longestPossGame = (25000 * 3) + longestPossTime;
            maxScoreForStarCalc = longestPossGame;
        }

        // only care about scores > 65% of max, and 90% for 3 stars
        int result = 0;
        if (score > (0.9f * maxScoreForStarCalc))
            result = 3;
        else if (score > (0.65f * maxScoreForStarCalc))
            result = 2;
        else if (score > (0.2f * maxScoreForStarCalc))
            result = 1;

        return result;
    }
}
