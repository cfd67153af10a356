/*
 * Online variant of the game moderator: on the server the game-over event sends the winner's
 * network view ID to every peer, waits endGamePowerDownDelay and then, instead of powering bikes
 * down, asks the "Online Helper" object to reload the level for everyone. The server also relays
 * human crashes to the other peers, and several RPCs simply forward to the OnlineHelper found by
 * name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnlineGameModerator : GameModerator {
	
	/* Menu Transforms */
	public bool menu;
	
	public void Restart () {
		((OnlineHelper)GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))).Reload();
	}
	
	/// <summary>
	/// Disconnects and destroys the helper before the base class loads the menu.
	/// </summary>
	public override void LoadMenu() {
		Network.Disconnect();
		
		Destroy(GameObject.Find("Online Helper"));
		base.LoadMenu();
	}
	
	protected override void PowerDownBikes () {
		if (!bikesPoweredDown) {
			Restart();
		}
	}
	
	protected override IEnumerator GameOverEvent () {
		
		Debug.Log("Online Game moderator: Game Over Event");
		if(Network.isServer)
		{
			if (!gameOver) {
				// Stays unassigned when no bike is left, which tells peers there is no winner.
				NetworkViewID viewId = NetworkViewID.unassigned;
				if (bikesLeft.Count > 0) {
					GameObject lastPlayer = ((BikeScript)bikesLeft[0]).gameObject;
					viewId = (lastPlayer.GetComponent(typeof(NetworkView)) as NetworkView).viewID;
				}
				
				networkView.RPC("NetworkGameOverEvent", RPCMode.All, viewId);
				yield return new WaitForSeconds (endGamePowerDownDelay);
				PowerDownBikes();
			}
		}
	}
	
	[RPC]
	public void NetworkGameOverEvent(NetworkViewID winner) {
		gameOver = true;
		if(winner != NetworkViewID.unassigned)
		{
			GameObject winningBike = NetworkView.Find(winner).observed.gameObject;
			// humanWon is set only when the winning bike carries a P1Control component.
			if (winningBike.GetComponent(typeof(P1Control))) {
				humanWon = true;
			}
		}
	}
	
	[RPC]
	public void LoadLevel (int i) {
		((OnlineHelper)GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))).StartCoroutine(
			((OnlineHelper)GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))).LoadLevel(i)
		);
	}
	
	[RPC]
	public void SetPlayerInfo(NetworkPlayer player, string playerName, string bikeColor, int jumpSpeed) {
		((OnlineHelper)GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))).SetPlayerInfo(player, playerName, bikeColor, jumpSpeed);
	}
	
	[RPC]
	public override void HumanCrashed() {
		base.HumanCrashed();
		if(Network.isServer) {
			// Clients run this through the RPC and do not relay again, since only the server sends
			// it.
			networkView.RPC("HumanCrashed", RPCMode.Others);
		}
	}
}
