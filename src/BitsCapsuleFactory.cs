/*
 * Spawns a bits capsule from the shared prefab at a random free point in the given arena once
 * every spawnPeriod seconds, as long as the owner calls Update each frame.
 */
using UnityEngine;

public class BitsCapsuleFactory {

	float timePassedSinceLastSpawn;
	public float spawnPeriod = 5.0f;

	ArenaDesc arena;
	
	public BitsCapsuleFactory (ArenaDesc arena_) {
		arena = arena_;
	}

	public void Update()
	{
		timePassedSinceLastSpawn += Time.deltaTime;
		if (timePassedSinceLastSpawn >= spawnPeriod){
			// Subtracting the period keeps the leftover time, so spawns stay on schedule. At most
			// one capsule spawns per call.
			timePassedSinceLastSpawn -= spawnPeriod;
			SpawnBitCapsule();
		}
	}

	private void SpawnBitCapsule() {
		GameObject prefab = AySingleton<GameObjectFactory>.instance.bitsCapsule;
		Vector3 position = arena.CalculateBitsSpawnPoint();
		Object.Instantiate(prefab, position, Quaternion.identity);
	}
}
