/*
 * On start, writes the Standalone particle counts and star-streak settings into the referenced
 * explosion, fire-trail and camera-effects prefab components.
 */
using UnityEngine;

[System.Serializable]
public class PlatformSettings : MonoBehaviour 
{
	public Explosion bigExplosionPrefab;
	public Explosion smallExplosionPrefab;
	public CameraEffects cameraEffectsPrefab;
	public ParticleEmitter fireTrailPrefab;
	
	public int bigExplosionParticleAmount_Standalone;
	public int bigExplosionParticleAmount_iOS;
	
	public int smallExplosionParticleAmount_Standalone;
	public int smallExplosionParticleAmount_iOS;
	
	public int fireTrailParticleAmount_Standalone;
	public int fireTrailParticleAmount_iOS;
	
	public bool useStarStreaks_Standalone = true;
	public int starStreakParticleAmount_Standalone;
	
	public bool useStarStreaks_iOS = true;
	public int starStreakParticleAmount_iOS;
	
	public void Start()
	{
		bigExplosionPrefab.particleNumber = bigExplosionParticleAmount_Standalone;
		smallExplosionPrefab.particleNumber = smallExplosionParticleAmount_Standalone;
		
		// Emission ranges from 60% to 100% of the configured amount; for example, 50 gives a
		// minimum of 30 and a maximum of 50.
		fireTrailPrefab.minEmission = fireTrailParticleAmount_Standalone * 0.6f;
		fireTrailPrefab.maxEmission = fireTrailParticleAmount_Standalone;
		
		cameraEffectsPrefab.starStreaks = useStarStreaks_Standalone;
		cameraEffectsPrefab.numStars = starStreakParticleAmount_Standalone;
	}
}
