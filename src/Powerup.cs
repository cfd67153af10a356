/*
 * A collectible powerup. SetType fixes its kind and the matching PowerupData and enlarges OneUp
 * pickups. When a bike hits it, PowerupAction optionally spawns a tinted explosion, hands the data
 * to the bike's powerups and destroys the pickup. On the server the hit is also forwarded, so
 * clients replay it.
 */
using UnityEngine;

[System.Serializable]
public class Powerup : MonoBehaviour {
	public MeshRenderer model;
    public PowerupType pType;
	public PowerupFactory parentFactory;
	public bool explosionEnabled; 
	public Explosion explosion;
	public Color explosionColor;
	public StaticAnimator Static;
	
	// Is instantiated from the type
	private PowerupData myData;
	
    [RPC]
    public void SetType(PowerupType type) {
        pType = type;
        myData = GameObjectFactory.instance.GetDataFor(type);
        
		if(pType == PowerupType.OneUp) {
			model.transform.localScale *= 2.0f;
			
			Vector3 pos = model.transform.position;
			// The height is scaled, not offset. For example, a model at y = 2 moves to y = 3.
			pos.y *= 1.5f;
			model.transform.position = pos;
			
			Destroy((Beacon) this.gameObject.GetComponent(typeof(Beacon)));
		}

		if (Static != null) {
			Static.StartStatic(Constants.PowerupStaticTime);	
		}
    }

	// Someone hits the powerup
	public void PowerupAction(BikeScript bike) {
		Debug.Log("Powerup of type " + pType + " hit by " + bike.bikeName);

		if (Network.peerType == NetworkPeerType.Server)
		{
			// Clients run PowerupActionRemote, which calls back into PowerupAction. Their peer
			// type is not Server, so the forward is not repeated.
			networkView.RPC("PowerupActionRemote", RPCMode.Others, bike.networkView.viewID);
		}

		if (explosion == null) {
			Debug.Log("Explosion prefab is null");
		}

		if (explosionEnabled) {
            Explosion e = ((Explosion)Instantiate(explosion, transform.position, transform.rotation));
			
			if (e == null) {
				Debug.Log("Explosion is null");
			}

			e.renderer.material.SetColor("_TintColor", explosionColor);			
		}
		
		// 2 Cases: Powerups apply immediately, second case has all the data and keeps the object around.
        bike.powerups.acceptPowerUp(GetData());
		Destroy(gameObject);
	}

	[RPC]
	public void PowerupActionRemote(NetworkViewID viewID)
	{
		Debug.Log("Remote powerup call");
		PowerupAction(NetworkView.Find(viewID).observed.GetComponent(typeof(BikeScript)) as BikeScript);
	}

    public PowerupData GetData() {
        return myData;
    }
}
