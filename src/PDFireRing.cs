/*
 * Fire-ring powerup. It spawns an effect that follows the activating bike and is tagged and
 * layered as that bike's projectile. The effect is stored under the bike name so that deactivation
 * can destroy it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PDFireRing : PowerupData {
	private Dictionary<string, GameObject> fireRingDict;
	
	public PDFireRing () : base() {
		this.fireRingDict = new Dictionary<string, GameObject>(4);
	}
	
	public override void Activate(BikeScript bikeScript) {
		GameObjectFactory factory = GameObjectFactory.instance;
		GameObject fireRing = factory.BuildPowerupEffect(PowerupType.FireRing);
		fireRing.transform.position = bikeScript.transform.position;
		
		AyFollower follower = fireRing.GetComponent<AyFollower>();
		follower.following = bikeScript.gameObject;
		fireRing.tag = bikeScript.bikeName + "Projectile";
		fireRing.layer = (int) GameModerator.layerMap[bikeScript.bikeName];
		
		fireRingDict[bikeScript.bikeName] = fireRing;
	}
	
	public override void Deactivate(BikeScript bikeScript) {
		string bikeName = bikeScript.bikeName;
		
		// Deactivate expects Activate to have run for this bike name. The entry is set to null
		// rather than removed, so a repeated Deactivate finds null and does nothing.
		if (fireRingDict[bikeName] !=  null) {
			GameObject fireRing = fireRingDict[bikeName];
            Destroy(fireRing);
            fireRingDict[bikeName] = null;
		}
	}
}
