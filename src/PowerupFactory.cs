using System.Collections;
using UnityEngine;

[System.Serializable]
public class PowerupFactory : MonoBehaviour {
    
	public GameObject powerupPrefab;

	public float meanSpawnInterval;
    public float arenaSizeX;
    public float arenaSizeZ;
	public bool powerupsEnabled;
	public int maxPowerupCount;
	public bool spawnOnStart;
	
	// Object is spawned within a boxed region and not within a forbidden zone
	public Rect[] forbiddenZones;
	
	// Instance data:
    private int numOfSpawnedPowerups;
    private ArrayList spawnLocations;
    private float timeToNextSpawn;
	public float varianceSpawnInterval;
	public bool noMaximum;
	public PowerupType powerupTypeToClear;
	public bool spawnInDeathMatch;
	
	private ArenaDesc arena;

	public bool spawnNow;
	
	/// <summary>
	/// Defaults set here are replaced by values serialized in the inspector when Unity loads the
	/// component.
	/// </summary>
	public PowerupFactory() {
		powerupsEnabled = true;
		maxPowerupCount = 2;
	}
	
	public void SpawnForTutorial(Vector3[] positions, PowerupType[] types) {		
		NetworkViewID viewID = NetworkViewID.unassigned;

		PowerupType type = PowerupType.Juggernaut;
		int index = 0;
		foreach (Vector3 v in positions) {
			// Positions that have no matching type fall back to Juggernaut.
			type = (index < types.Length) ? types[index] : PowerupType.Juggernaut;
			// Spawn
			SpawnAt(v.x, v.y, v.z, (int) type, viewID);
			++index;
		}
	}

    public void Start() {
        spawnLocations = new ArrayList();
        timeToNextSpawn = meanSpawnInterval;
		
		powerupsEnabled = LSApplication.instance.powerupsEnabled;

		arena = (ArenaDesc)transform.parent.GetComponent(typeof(ArenaDesc));
		
		if (spawnOnStart) {
			Spawn();	
		}
    }

	// Only the server or an offline game spawns; clients receive spawns
    public void Update() {
		// Only the server or an offline game counts down and spawns; clients receive spawns
		// through the SpawnAt RPC.
		if (Network.peerType != NetworkPeerType.Client)
		{
	        if (powerupsEnabled) {
	            timeToNextSpawn -= Time.deltaTime;
	        }

			if (spawnNow) {
				Spawn();
				spawnNow = false;
			}
			
	        // When the cap is reached the timer stays at zero or below, so a spawn happens as soon
	        // as the count allows one.
	        if (timeToNextSpawn <= 0) {
				if (numOfSpawnedPowerups < maxPowerupCount || noMaximum) {
		            Spawn();
				}
	        }
		}
    }
	
	/// <summary>
	/// The y parameter is tested as the rectangle's second axis.
	/// </summary>
	private bool inForbiddenZone(float x, float y) {
		Vector2 testPos = new Vector2(0, 0);
		foreach (Rect r in forbiddenZones) {
			testPos.Set(x, y);
			if (r.Contains(testPos)) {
				return true;
			}
		}
		return false;
	}

    public void Spawn() {
        timeToNextSpawn = meanSpawnInterval;

		Vector3 v = arena.CalculatePowerupSpawnPoint();
		// The height is fixed at 1.5 whatever the arena's spawn point returns.
		v.y = 1.5f;

		// Initialize in place since these must maintain the same value on all views
		NetworkViewID viewID = NetworkViewID.unassigned;

		// Only generate a unique id if you are the server.  Otherwise it is a simple spawn for a client.
		if (Network.peerType == NetworkPeerType.Server) {
			viewID = Network.AllocateViewID();			
		}

        PowerupType nextType = AySingleton<GameMode>.instance.CalculateNextPowerupType();
        SpawnAt(v.x, v.y, v.z, (int) nextType, viewID);
		
		if (Network.peerType == NetworkPeerType.Server) {
			// Position, type and view id are sent to the others, so every peer builds the same
			// powerup with one shared id.
			networkView.RPC("SpawnAt", RPCMode.Others, v.x, v.y, v.z, (int) nextType, viewID);
		}
    }
	
	[RPC]
	public void SpawnAt(float x, float y, float z, int powerUpType, NetworkViewID viewID) {
        Vector3 v = new Vector3(x,y,z);

        // Is there any powerup that prevents other powerups from being advertised?
        if ( noMaximum) {
            // Go thru them all and delete the ones that are of the type we wish to avoid.
            Powerup[] currentPowerups = (Powerup[]) FindObjectsOfType(typeof(Powerup));
            foreach( Powerup existingPowerup in currentPowerups) {
                // Only powerups of the cleared type made by this factory are removed before the
                // new one is spawned.
                if (existingPowerup.pType == powerupTypeToClear && existingPowerup.parentFactory == this) {
                    Destroy( existingPowerup.gameObject);
                }
            }
        }

        PowerupType type = (PowerupType) powerUpType;
        Powerup p = GameObjectFactory.instance.BuildPowerup(type, this, viewID);

        Transform t = p.transform;
        
        // Translate moves in local space, so the result depends on the rotation the prefab is
        // built with.
        t.Translate( v);
        spawnLocations.Add(t.position);

        // This counter only goes up, so once the cap is reached spawning waits for noMaximum to be
        // set.
        numOfSpawnedPowerups++;

        Debug.Log("Powerup spawn");
    }
}
