using UnityEngine;

public class NetworkPlayerInfo {
	
	public string playerName;
	public string bikeColor;
	public int jumpSpeed;
	public NetworkPlayer unityPlayer;
	
	public NetworkPlayerInfo() {
		bikeColor = string.Empty;
	}
	
	/// <summary>
	/// Colon-joined, e.g. "Rider:Blue:2". Decode reads it back.
	/// </summary>
	public string Encode () {
		return playerName + ":" + bikeColor + ":" + jumpSpeed;
	}
	
	public void Decode (string playerString) {
		// The colour and jump are the last two fields; the name may hold colons itself.
		string[] info = playerString.Split(":"[0]);
		playerName = string.Join(":", info, 0, info.Length - 2);
		bikeColor = info[info.Length - 2];
		// int.Parse throws if the last field is not a number.
		jumpSpeed = int.Parse(info[info.Length - 1]);
	}
	
}
