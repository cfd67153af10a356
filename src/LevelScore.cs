/*
 * Collects the RoundScore of each round played in a level and sums their totals; Reset empties the
 * list for a new level.
 */
using System.Collections.Generic;

public class LevelScore
{
    private List<RoundScore> rounds;

    public LevelScore()
    {
        rounds = new List<RoundScore>(3);
    }

    public void AddRound(RoundScore score)
    {
        rounds.Add(score);
    }

    public void Reset()
    {
        rounds.Clear();
    }

    /// <summary>
    /// With no rounds added, this returns 0.
    /// </summary>
    public int CalculateTotalScore()
    {
        int total = 0;
        foreach (RoundScore round in rounds)
        {
            total += round.CalculateTotal();
        }
        return total;
    }
}
