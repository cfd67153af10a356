/*
 * Contract for a powerup effect applied to a BikeScript and removed from it, with a wall-hit hook
 * and a usage check.
 */
using UnityEngine;

public interface IPowerupEffect 
{
	void OnWallHit();
	void Activate(BikeScript bike);
	void Deactivate(BikeScript bike);
	
	bool ShouldUse(BikeScript bike);
}
