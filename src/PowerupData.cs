using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PowerupData : MonoBehaviour {
	// Shield effects per bike, kept for deactivation
	private Dictionary<string, GameObject> shieldObjects = new Dictionary<string, GameObject>();

    public PowerupType ptype;
    public Material color;
    public Color rgbColor;
    public string message;
    public float length;
    public bool hasCountdown;
    public bool hasTrail;
    public bool hasSmoke;
    public Color smokeColor;
    public Color trailColor;

    // Scale the acceleration of the bike by this amount:
    public float accelerationBonus;

    // Adjust the jumping ability of the bike by this much
    public float jumpBonus;

    // When object is ghosted, the bike passes thru walls:
    public bool ghosted;

    // Give the bike a shield, can't take a hit:
    public bool juggernauted;

    // Slow time for all the objects in the scene.
    public bool timeSlowed;
    public float timeFactor;

    // Scale the walls of the bike:
    public float wallScaleFactor;

    // Fire a bunch of stuff:
    public bool fireMissile;

    // Reverse the controls temporarily:
    public bool flipped;

    // Describing what to show during this power-up's effect.
    public GameObject artPrefab;

    public virtual void Activate(BikeScript bikeScript) {
		// Build shield objects if necessary
		if (juggernauted || ghosted || accelerationBonus > 0.0f || jumpBonus > 0.0f) {
			GameObjectFactory factory = GameObjectFactory.instance;
			
			GameObject shield = factory.BuildPowerupEffect(ptype);
			
			Transform bikeTransform = bikeScript.transform;
			
			Transform effectTransform = shield.transform;
			effectTransform.position = bikeTransform.position;
			effectTransform.rotation = bikeTransform.rotation;
			
			AyFollower follower = shield.GetComponent<AyFollower>();
			follower.following = bikeScript.gameObject;
			
			// Save for deactivation
			shieldObjects[bikeScript.bikeName] = shield;
		}

        if (jumpBonus > 0) {
            bikeScript.Jump();
        }
		
        if (hasSmoke) {
			GameObject go = (GameObject) Instantiate(bikeScript.fireTrailPrefab);
            ((FireTrail) go.GetComponent(typeof(FireTrail))).BeginTrail(bikeScript, length, smokeColor, false);
        }

        if (hasTrail) {
            bikeScript.ChangeWallColor(trailColor);
        }

        if (ghosted) {
            // Only walls owned by this bike are switched to the ghost material and shown with
            // static.
            WallScript[] walls = (WallScript[]) FindObjectsOfType(typeof(WallScript));

            for (int i = 0, len = walls.Length; i < len; i++)
            {
                WallScript w = walls[i];
                if (w.owner == bikeScript) {
                    w.renderer.material = bikeScript.ghostedMaterial;
                    w.GetComponent<StaticAnimator>().StartStatic(.5f);
                }
            }

            Transform t = bikeScript.transform.Find("Light_Wheel_Lights_GEO");
            t.renderer.material = bikeScript.ghostedMaterial;              

            t = bikeScript.transform;
            t.renderer.material = bikeScript.ghostedMaterial;

            StaticAnimator sa = (StaticAnimator)
                    bikeScript.transform.Find("Light_Wheel_Main_Body_GEO").GetComponent(typeof(StaticAnimator));
             sa.StartStatic(length);
        }

        // Flash!
        GameObject o = (GameObject)Instantiate(bikeScript.flash, bikeScript.transform.position, bikeScript.transform.rotation);
        o.transform.parent = bikeScript.transform;

        if (wallScaleFactor != 1.0f) {
            bikeScript.ChangeWallSize(wallScaleFactor);
        }

        // Update sound
        if (accelerationBonus == 0) {
            if ( timeSlowed) {
                bikeScript.audioSource.PlayOneShot(bikeScript.powerUpBulletTime);
            } else if (fireMissile) {
            } else {
            }
        } else  if (accelerationBonus > 0) {
            bikeScript.audioSource.PlayOneShot(bikeScript.accelerateSound);
        } else {
            bikeScript.audioSource.PlayOneShot(bikeScript.powerDownSound);
        }

        if (fireMissile) {
			GameObjectFactory factory = GameObjectFactory.instance;
            GameObject missile = null;
			
			Vector3 bikeLeftDir = bikeScript.BikeLeftDirection();
			Vector3 bikeFwdDir = bikeScript.BikeForwardDirection();

			// The volley starts at the bike's position, three units ahead along the bike's forward
			// direction and one unit up.
			Vector3 origin = bikeScript.transform.position + Vector3.up + bikeFwdDir * 3.0f;
            
			MissileProjectile script = null;
			// Seven missiles spaced 1.2 units apart sideways, from -3.6 to +3.6, each fired at 30
			// plus three times the bike's speed.
			for (int i=-3; i <= 3; i++) {
				missile = GameObjectFactory.VanillaInstantiate(factory.missilePrefab);
				missile.transform.position = origin + bikeLeftDir * (i * 1.2f);
				script = missile.GetComponent<MissileProjectile>();
				script.BeginProjectile(bikeFwdDir, 30 + bikeScript.speed * 3);
			}
        }
    }

    public virtual void Deactivate(BikeScript bikeScript) {
        if (ghosted) {
            WallScript[] walls = (WallScript[])FindObjectsOfType(typeof(WallScript));
            foreach (WallScript w in walls) {
                if (w.owner == bikeScript) {
                    w.renderer.material = bikeScript.wallMaterial;
                    w.staticAnimation.StartStatic(.5f);
                }
            }

            Transform t = bikeScript.transform.Find("Light_Wheel_Lights_GEO");
            t.renderer.material = bikeScript.wallMaterial;

            t = bikeScript.transform;
            t.renderer.material = bikeScript.wallMaterial;
        }
		if (juggernauted || ghosted || accelerationBonus > 0.0f || jumpBonus > 0.0f) {
			string bikeName = bikeScript.bikeName;
			// Activate stored a shield for this bike under the same condition.
			if (shieldObjects[bikeName] != null) {
	            GameObject shieldObject = shieldObjects[bikeName];
	            Destroy(shieldObject);
	            shieldObjects[bikeName] = null;
			}
		}

        if (flipped) {
            // Mirrors the height, so a bike at y 2 ends at y -2.
            bikeScript.transform.position = new Vector3(bikeScript.transform.position.x,
                                                        -bikeScript.transform.position.y,
                                                        bikeScript.transform.position.z);
        }

		// Remove wall scale factor
        if (wallScaleFactor != 1.0f) {
            bikeScript.ChangeWallSize(1.0f);
        }
		
        // Resets wall color to original color
        bikeScript.ChangeWallColor(bikeScript.lastColor);
    }
}
