using UnityEngine;

/// <summary>
/// Prices in bits. Bike 0 is owned from the start; bikes 1 to 3 are for sale.
/// </summary>
public static class LSPrices
{
	static readonly int[] bikeCosts = { 0, 500, 1000, 2000 };

	public static int GetBikeCost(int bikeId)
	{
		return bikeCosts[bikeId];
	}

	public static int GetPowerupCost(PowerupType type)
	{
		switch (type)
		{
			case PowerupType.Acceleration:
			case PowerupType.Jump:
			case PowerupType.Brakes:
				return 50;
			case PowerupType.Ghost:
			case PowerupType.BigWalls:
			case PowerupType.BulletTime:
				return 75;
			case PowerupType.Juggernaut:
			case PowerupType.Missile:
			case PowerupType.FireRing:
				return 100;
			case PowerupType.OneUp:
				return 150;
			default:
				return 0;
		}
	}
}
