/*
 * Turns level, round and purchase events into one-line debug log entries: each public method
 * formats its arguments into a detail string and passes it to Track, which writes it with an
 * "[analytics]" prefix.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Analytics events for levels, rounds and purchases. Nothing reads a result back; each event is
/// written to the log.
/// </summary>
public class LSAnalytics : AySingleton<LSAnalytics>
{
	public enum GameResult { WIN, LOSE }

	public void LevelStarted(int levelIndex, Hashtable extra)
	{
		Track("level started", "level " + levelIndex);
	}

	public void LevelFinished(GameResult result)
	{
		Track("level finished", result.ToString());
	}

	public void RoundFinished(GameResult result, int roundNumber, RoundScore score)
	{
		// The enum joins the string by name, so a win in round 3 scoring 1200 logs "WIN, round 3,
		// score 1200".
		Track("round finished", result + ", round " + roundNumber + ", score " + score.CalculateTotal());
	}

	public void BonusRoundFinished(GameResult result, RoundScore score)
	{
		Track("bonus round finished", result + ", score " + score.CalculateTotal());
	}

	public void BikePurchase(int bikeId, int cost)
	{
		Track("bike purchase", "bike " + bikeId + " for " + cost + " bits");
	}

	public void PowerupPurchase(PowerupType type)
	{
		Track("powerup purchase", type.ToString());
	}

	public void BitsPurchase(LSInAppPurchasesStore.ItemName item)
	{
		Track("bits purchase", item.ToString());
	}

	public void ExtraLifePurchased()
	{
		// The detail is fixed text; no cost argument is taken.
		Track("extra life purchase", "250 bits");
	}

	void Track(string eventName, string detail)
	{
		Debug.Log("[analytics] " + eventName + ": " + detail);
	}
}
