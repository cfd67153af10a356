/*
 * Shared factory that creates bikes, player cameras, score managers, powerups and effect
 * animations from prefabs set in the inspector. It also wires the new objects to each other: the
 * camera follows the bike, and the score manager is linked to both the bike and the camera.
 * Powerup data is looked up by the numeric value of its type.
 */
using UnityEngine;
using System;

[Serializable]
public class GameObjectFactory : AySingleton<GameObjectFactory> {
	private static UnityEngine.Vector3 _origin = UnityEngine.Vector3.zero;
	private static Quaternion _myIdentity = Quaternion.identity;
	
	public GameObject[] bike;
	public GameObject playerCameraPrefab;
	public GameObject scoreManagerPrefab; 
	public GameObject[] newArenas;
	
	/*
	 * Weapons
	 */
	public GameObject missilePrefab;
	public GameObject fireRingPrefab;
	public PowerupData[] powerupTemplates;
	public GameObject newPowerupPrefab;
	public GameObject oldPowerupPrefab;
	public GameObject[] powerupAnimations;
	public GameObject bitsAnimation;
	public GameObject bitsCapsule;

	public BikeScript BuildBike (string bikeName, Transform spawnPoint) {
		return BuildBike(bikeName, spawnPoint.position, spawnPoint.rotation);
	}
	public BikeScript BuildBike (string bikeName, Vector3 position, Quaternion rotation) {
		GameObject bikeObject = (GameObject) Instantiate(ChooseBike(bikeName), position, rotation);
		BikeScript script = bikeObject.GetComponent<BikeScript>();
		script.bikeName = bikeName;	
		return script;
	}
	
	/// <summary>
	/// Maps a colour name to a slot in bike in the same order as LSConstants.allBikeColors. Any
	/// other name returns null.
	/// </summary>
	public GameObject ChooseBike(string skinName) {
		if (skinName == "Pink")
			return bike[0];
		else if (skinName == "Green")
			return bike[1];
		else if (skinName == "Yellow")
			return bike[2];
		else if (skinName == "Blue")
			return bike[3];
		return null;
	}

	public static GameObject VanillaInstantiate(GameObject prefab){
		return Instantiate(prefab, _origin, _myIdentity) as GameObject;
	}
	
	public CameraScript BuildPlayerCamera (BikeScript bikeScript) {
		GameObject bikeObj = bikeScript.gameObject;
		
	 	GameObject playerCamObject = (GameObject) Instantiate(playerCameraPrefab, _origin, _myIdentity);
		CameraScript playerCamScript = playerCamObject.GetComponent<CameraScript>();
		// Raises the camera, spawned at the origin, to the bike's height less 0.84.
		playerCamObject.transform.Translate(0, bikeObj.transform.position.y - 0.84f, 0);
		playerCamScript.target = bikeObj;
		
		bikeScript.bikeCam = playerCamObject.camera;
		
		return playerCamScript;
	}
	
	/// <summary>
	/// Call this after BuildPlayerCamera, because it sets the camera's scoreManager as well as the
	/// bike's.
	/// </summary>
	public ScoreManager BuildScoreManager (BikeScript bikeScript, CameraScript playerCamera) {
		GameObject scoreManager = (GameObject) Instantiate(scoreManagerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
		ScoreManager scoreManagerScript = scoreManager.GetComponent<ScoreManager>();
		scoreManagerScript.target = bikeScript;
		playerCamera.scoreManager = scoreManagerScript;
		bikeScript.scoreManager = scoreManagerScript;
		return scoreManagerScript;
	}

	public PowerupData GetDataFor(PowerupType type) {
		// Treats the enum value as an index into powerupTemplates. Values outside the array return
		// null.
		int typeIndex = (int) type;
		if (typeIndex >= 0 && typeIndex < powerupTemplates.Length)
			return powerupTemplates[typeIndex];
		return null;
	}
	public Powerup BuildPowerup(PowerupType type, PowerupFactory factory, NetworkViewID viewID) {
		GameObject powerupGameObject = null;
		PowerupData data = GetDataFor(type);

		// A template with its own art uses the new prefab plus that art, scaled ×3 as a child.
		// Otherwise the old prefab is used.
		bool hasSpecificArtGeneric = data.artPrefab != null;
		if (hasSpecificArtGeneric) {
			powerupGameObject = GameObjectFactory.VanillaInstantiate(newPowerupPrefab);
			var uniqueArtwork = GameObjectFactory.VanillaInstantiate(data.artPrefab);
			uniqueArtwork.transform.parent = powerupGameObject.transform;
			uniqueArtwork.transform.localScale = new Vector3(3f,3f,3f);
		}
		else {
			powerupGameObject = GameObjectFactory.VanillaInstantiate(oldPowerupPrefab);
		}
		// Gives the object the caller's network view ID so that every peer refers to the same
		// powerup.
		powerupGameObject.networkView.viewID = viewID;
		
		Powerup script = powerupGameObject.GetComponent<Powerup>();
		// Only the old prefab gets the template material as its tint.
		if (script.model != null && !hasSpecificArtGeneric) {
			script.model.material = data.color;
		}
		script.parentFactory = factory;
		script.SetType(type);
		return script;
	}	

	public GameObject BuildPowerupEffect (PowerupType type) {
		int index;
		switch (type) {
			case PowerupType.Jump: index = 0; break;
			case PowerupType.Acceleration: index = 1; break;
			case PowerupType.Juggernaut: index = 2; break;
			case PowerupType.FireRing: index = 3; break;
			// Any other type takes slot 4, so powerupAnimations needs at least five entries.
			default: index = 4; break;
		}
		return GameObjectFactory.VanillaInstantiate(powerupAnimations[index]);
	}
}
