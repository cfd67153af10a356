/*
 * Pairs a spawned list-entry object with its OnlineLobbyPlayerListItem component, which is looked
 * up once at construction.
 */
using UnityEngine;
using System;

[Serializable]
public class ListItem
{
	GameObject _go;
	OnlineLobbyPlayerListItem _script;
	
	public ListItem(GameObject go)
	{
		_go = go;
		_script = (OnlineLobbyPlayerListItem)go.GetComponent(typeof(OnlineLobbyPlayerListItem));
	}
		
	public GameObject go
	{
		get { return _go; }
	}
	
	public OnlineLobbyPlayerListItem script
	{
		get { return _script; }
	}
	
}
