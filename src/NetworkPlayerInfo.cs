using UnityEngine;

public class NetworkPlayerInfo {
	
	public string playerName;
	public string bikeColor;
	public int jumpSpeed;
	public NetworkPlayer unityPlayer;
	
	public NetworkPlayerInfo() {
		bikeColor = string.Empty;
	}
	
	public string Encode () {
		return playerName + ":" + bikeColor + ":" + jumpSpeed;
	}
	
	public void Decode (string playerString) {
		string[] info = playerString.Split(":"[0]);
		playerName = info[0];
		bikeColor = info[1];
		jumpSpeed = int.Parse(info[2]);
	}
	
}
