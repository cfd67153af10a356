/*
 * Creates the game's moderator and loader, then runs the caller's callback. Offline it
 * instantiates the local prefabs. Online only the server acts: it allocates network view IDs and
 * sends buffered RPCs, so every peer, including later joiners, instantiates the online prefabs
 * under the same IDs.
 */
using UnityEngine;

public class GameFactory : MonoBehaviour 
{
	public GameObject gameModeratorPrefab, onlineGameModeratorPrefab, 
		loaderPrefab, onlineLoaderPrefab;
	
	private GameObject loader, moderator;
	private bool isOnline;
	
	private System.Action callback;
	
	public void StartGame(System.Action callback_)
	{
		callback = callback_;
		// Online mode is chosen only by whether OnlineHelper.instance exists.
		isOnline = OnlineHelper.instance != null;
		
		BuildModerator();
		// The moderator is built at once, while the loader and the callback go through
		// AyUtil.CallNext.
		AyUtil.CallNext(BuildLoader);
	}
	
	[RPC]
	public void CreateOnlineModerator(NetworkViewID moderatorID)
	{
		Debug.Log("create online moderator");
		
		moderator = InstantiatePrefab(onlineGameModeratorPrefab);
		moderator.networkView.viewID = moderatorID;
		moderator.name = "Moderator";
	}
	
	[RPC]
	public void CreateOnlineLoader(NetworkViewID loaderID)
	{
		Debug.Log("create online loader");
		
		loader = InstantiatePrefab(onlineLoaderPrefab);
		loader.networkView.viewID = loaderID;
		
		//Only execute on clients, as the initiation line below will get executed manually on the server
		if (Network.isClient)
		{
			loader.GetComponent<OnlineLoader>().Initiate();
		}
		
		loader.name = "GameLoader";
	}
	
	[RPC]
	public void InitiateOnlineLoader()
	{
		// Relies on loader having been set by CreateOnlineLoader on this peer.
		loader.GetComponent<OnlineLoader>().Initiate();
	}
	
	private void BuildModerator()
	{
		GameObject moderator = null;
		if(isOnline){
			
			if(Network.isServer)
			{
				networkView.RPC("CreateOnlineModerator", RPCMode.AllBuffered, Network.AllocateViewID());
			}
		}else{
			moderator = GameObjectFactory.VanillaInstantiate(gameModeratorPrefab);
			moderator.name = "Moderator";
		}
	}
	
	private void BuildLoader()
	{
		loader = null;
		if(isOnline){
			if (Network.isServer){
				networkView.RPC("CreateOnlineLoader", RPCMode.AllBuffered, Network.AllocateViewID());
				loader.GetComponent<OnlineLoader>().Initiate();
			}
		}else{
			loader = InstantiatePrefab(loaderPrefab);
			loader.name = "GameLoader";
		}
		
		if(callback != null)
		{
			callback();
			// Cleared after one call, so the callback runs at most once per StartGame.
			callback = null;
		}
	}
	
	private GameObject InstantiatePrefab(GameObject prefab)
	{
		return Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
	}
}
