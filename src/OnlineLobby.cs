/*
 * Runs the networked lobby before a game. The server builds one list entry per player slot through
 * buffered RPCs, then fills free slots through AssignPlayer, starting with itself, and mirrors
 * slot contents and ownership to the other machines; clients only apply these RPCs. OnGUI draws
 * the Start and Cancel buttons and fixed arena and speed labels, or only a loading message once
 * StartLoadingScreen has run.
 */
using UnityEngine;
using System;

[Serializable]
public class OnlineLobby : MonoBehaviour
{
	public GUISkin guiSkin;
	public GUISkin guiSkin2;
	public NetworkView thisNetworkView;
	public GameObject listItemPrefab;
	public GameObject onlinePrefab;

	Rect startGameButtonRectangle;
	Rect cancelButtonRectangle;
	ListItem[] playerListItems;
	ListDimensions listDimensions;
	Rect arenaLabelRectangle;
	Rect speedLabelRectangle;
	Rect centerLabelRectangle;
	OnlineHelper onlineHelper;
	bool isLoading;
	int listBorderY;
	
	public void Start()
	{
		isLoading = false;
	
		// Reuses an object named Online Helper if one exists, and instantiates the prefab only
		// when none is found.
		GameObject onlineObject = GameObject.Find("Online Helper");
		if (onlineObject == null)
		{
			onlineObject = (GameObject)Instantiate(onlinePrefab, Vector3.zero, Quaternion.identity);
		}
		
		onlineHelper = (OnlineHelper)onlineObject.GetComponent(typeof(OnlineHelper));
		
		// Be sure to delete RPCs that we might have sent previously to a prior lobby.
		if (Network.isServer)
		{
			Network.RemoveRPCs(Network.player);			
			onlineHelper.GetComponent<NetworkView>().RPC("JoinLobby", RPCMode.OthersBuffered);			
		}
				
		thisNetworkView = (NetworkView)GetComponent(typeof(NetworkView));
		
		// Decide where to place these manually so we don't have to constantly polling Screen (which might not exist for a while).
		float offsetY = 50;
		float offsetX = 50;
		float buttonW = 200;
		float buttonH = 40;
		startGameButtonRectangle = new Rect(Screen.width - buttonW - offsetX, offsetY, buttonW, buttonH);
		cancelButtonRectangle = new Rect(offsetX, offsetY, buttonW, buttonH);
		
		float loadingW = 300;
		float loadingH = 100;
		centerLabelRectangle = new Rect((Screen.width - loadingW)/2, (Screen.height - loadingH)/2, loadingW, loadingH);
		
		int rectWidth = 200;
		int rectHeight = 40;
		// The halves are integer 20 and 100; on a 1024 by 768 screen localY = 192 − 20 = 172,
		// leftX = 337.92 − 100 = 237.92, and rightX mirrors it at 586.08.
		float localY = 0.25f * Screen.height - rectHeight/2;
		float leftX = 0.33f * Screen.width - rectWidth/2;
		float rightX = Screen.width - leftX - rectWidth;
		
		arenaLabelRectangle = new Rect(leftX, localY, rectWidth, rectHeight);
		speedLabelRectangle = new Rect(rightX, localY, rectWidth, rectHeight);
		
		playerListItems = new ListItem[OnlineHelper.maxPlayers];
		// The player list starts just below the labels, at 212 in that example.
		listBorderY = (int)(localY + rectHeight);
		
		if (Network.isServer)
		{
			CreateListOfPlayers();
			// Relies on the server's own entries from CreateListOfPlayers being in place, because
			// AssignPlayer reads each slot's script.
			AssignPlayer(onlineHelper.GetPlayerInfo(Network.player));
		}
	}
	
	public void Update()
	{
	}
	
	/// <summary>
	/// Sends a newly connected player, and only that player, the encoded info of every filled slot.
	/// </summary>
	public void OnPlayerConnected(NetworkPlayer player)
	{
		for(int ii = 0; ii < OnlineHelper.maxPlayers; ++ii)
		{
			OnlineLobbyPlayerListItem listItem = playerListItems[ii].script;
			if (listItem.HasPlayer())
			{
				thisNetworkView.RPC("AssignPlayerToIndex", player, ii, listItem.GetPlayer().Encode());	
			}
		}
	}
	
	/// <summary>
	/// Clears only the first slot held by the leaving player, here and on the other machines.
	/// </summary>
	public void OnPlayerDisconnected(NetworkPlayer player)
	{
		for(int ii = 0; ii < OnlineHelper.maxPlayers; ++ii)
		{
			OnlineLobbyPlayerListItem listItem = playerListItems[ii].script;
			if (listItem.HasPlayer())
			{
				if (listItem.GetPlayer().unityPlayer == player)
				{
					listItem.ClearPlayer();
					thisNetworkView.RPC("ClearPlayerAtIndex", RPCMode.Others, ii);
					break;
				}
			}
		}
	}
	
	public void OnGUI() 
	{
		GUI.skin = guiSkin;
		if (isLoading)
		{
			GUI.Label(centerLabelRectangle, "loading...");
		}
		else if (GUI.Button(startGameButtonRectangle, "Start"))
		{
			// This only works because only one component can have RPCs that we want to discard (for now?),
			// so nothing else will be stepped over.
			Network.RemoveRPCsInGroup(0);
			
			// Every machine, this one included, switches to the loading message; the level load is
			// buffered so machines that join later also receive it.
			thisNetworkView.RPC("StartLoadingScreen", RPCMode.All);

			onlineHelper.GetComponent<NetworkView>().RPC("LoadLevel", RPCMode.AllBuffered, 0);			
		}
		else
		{
			if (GUI.Button(cancelButtonRectangle, "Cancel"))
			{
				// Drop the connection.
				onlineHelper.DisconnectFromNetworkGame();
				
				// Get out of here.
				Application.LoadLevel(Constants.OnlineMenu);
			}
			
			GUI.skin = guiSkin2;
			GUI.Label(arenaLabelRectangle, "Arena: 1");
			GUI.Label(speedLabelRectangle, "Speed: 3");
		}
	}
	
	/// <summary>
	/// Puts the player into the first empty slot, broadcasts the slot's contents, and hands control
	/// of it to its owner: by RPC to a remote player, or by a direct call when the player is this
	/// machine. A full list only logs a message.
	/// </summary>
	public void AssignPlayer(NetworkPlayerInfo player)
	{
		for(int ii = 0; ii < OnlineHelper.maxPlayers; ++ii)
		{
			OnlineLobbyPlayerListItem listItem = playerListItems[ii].script;
			if (!listItem.HasPlayer())
			{
				listItem.SetPlayer(player);
				thisNetworkView.RPC("AssignPlayerToIndex", RPCMode.Others, ii, player.Encode());
				
				if (player.unityPlayer != Network.player)
				{
					thisNetworkView.RPC("AssignPlayerOwnership", player.unityPlayer, ii);				
				}
				else
				{
					AssignPlayerOwnership(ii);
				}
				return;
			}
		}
		
		Debug.Log("Player attempted to add, no more slots left???!!!");
	}
	
	private bool IsListIndex(int index)
	{
		// Guards the RPC handlers against indices outside the list and against a list not yet
		// allocated.
		return playerListItems != null && index >= 0 && index < playerListItems.Length;
	}
	
	[RPC]
	public void ClearPlayerAtIndex(int index)
	{
		if (!IsListIndex(index))
		{
			return;
		}
		
		OnlineLobbyPlayerListItem listItem = playerListItems[index].script;
		listItem.ClearPlayer();
	}
	
	[RPC]
	public void StartLoadingScreen()
	{
		isLoading = true;
	}
	
	[RPC]
	public void AssignPlayerToIndex(int index, string playerInfo)
	{
		if (!IsListIndex(index))
		{
			return;
		}
		
		OnlineLobbyPlayerListItem listItem = playerListItems[index].script;
		// A filled slot decodes the new string into its existing info, while an empty one gets a
		// fresh NetworkPlayerInfo.
		if (listItem.HasPlayer())
		{
			listItem.SetPlayerString(playerInfo);
		}
		else
		{
			NetworkPlayerInfo info = new NetworkPlayerInfo();	
			info.Decode(playerInfo);			
			listItem.SetPlayer(info);
		}
	}
	
	[RPC]
	public void AssignPlayerOwnership(int index)
	{
		if (!IsListIndex(index))
		{
			return;
		}
		
		OnlineLobbyPlayerListItem listItem = playerListItems[index].script;
		listItem.DeclareLocalOwnership();
		Debug.Log("Local ownership: " + index);
	}
	
	private void CreateListOfPlayers()
	{
		// We use "all buffered" so late joiners can see them.
		for(int ii = 0; ii < OnlineHelper.maxPlayers; ++ii)
		{
			// Each slot gets a view ID allocated by the server, so the entry's own RPCs reach the
			// same object on every machine.
			thisNetworkView.RPC("InstantiatePlayerEntry", RPCMode.AllBuffered, ii, Network.AllocateViewID());
		}
	}
	
	[RPC]
	public void InstantiatePlayerEntry(int index, NetworkViewID newViewID)
	{
		if (!IsListIndex(index))
		{
			return;
		}
		
		GameObject listItemGO = (GameObject)Instantiate(listItemPrefab, Vector3.zero, Quaternion.identity);
		ListItem item = new ListItem(listItemGO);
		playerListItems[index] = item;
		
		OnlineLobbyPlayerListItem script = item.script;
		// Layout is fixed by the first entry created; later entries share its startX, startY and
		// row spacing.
		if (listDimensions == null)
		{
			listDimensions = new ListDimensions(item, listBorderY, Screen.height - listBorderY);
		}
		
		int startX = listDimensions.startX;
		// The slot index picks the row: with 60-high items, slot 2 sits 120 pixels below slot 0.
		int startY = listDimensions.startY + (index * listDimensions.intervalY);
		
		script.SetPos(startX, startY);
				
		// Ensure ordering. Server initiates all comms.
		NetworkView view = (NetworkView)listItemGO.GetComponent(typeof(NetworkView));
		view.viewID = newViewID;
	}
}
