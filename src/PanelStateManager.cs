/*
 * Switches between enum-keyed UI panels through a UIPanelManager. AddPanel registers a GameObject
 * name per key, and Start resolves each name to its object and AyPanel script, so registration has
 * to happen before Start runs. SetPanel hides the current panel, brings in the new one by name and
 * calls the deactivate and activate hooks around the switch; Dismiss hides the current panel and
 * returns to the empty value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelStateManager<TPanelEnum> : MonoBehaviour where TPanelEnum : struct
{
	public UIPanelManager panelManager;
	
	TPanelEnum currentPanel;
	/// <summary>
	/// Sentinel meaning no panel is shown; the hook methods skip it, so it never has to be
	/// registered.
	/// </summary>
	TPanelEnum emptyPanel;
	
	Dictionary<TPanelEnum, PanelData> panelDict = new Dictionary<TPanelEnum, PanelData>();
	
	
	public PanelStateManager (TPanelEnum empty)
	{
		emptyPanel = empty;
		currentPanel = empty;
	}
	
	public void Start()
	{
		foreach(var panel in panelDict)
		{
			panel.Value.Start();
		}
	}
	
	protected void AddPanel(TPanelEnum panelKey, string panelName)
	{
		panelDict.Add(panelKey, new PanelData(panelName));
	}
	
	public virtual void SetPanel(TPanelEnum panel)
	{
		// Requesting the panel already shown, or a key never passed to AddPanel, leaves everything
		// unchanged.
		bool hadPanel = currentPanel.Equals(panel);
		if(!hadPanel && panelDict.ContainsKey(panel))
		{
			// The old panel's hook runs before Dismiss, and the new panel's hook only after
			// BringIn and the state update.
			OnPanelDeactivate(currentPanel);
			panelManager.Dismiss();
			
			panelManager.BringIn(panelDict[panel].objectName);
			currentPanel = panel;
			
			OnPanelActivate(currentPanel);
		}
	}
	
	public TPanelEnum GetPanel()
	{
		return currentPanel;
	}
	
	/// <summary>
	/// Throws KeyNotFoundException for an unregistered key, and returns null before Start has
	/// resolved the object.
	/// </summary>
	public GameObject FindPanelObject(TPanelEnum panel)
	{
		return panelDict[panel].panelGameObject;
	}
	
	public TScript GetPanelScript<TScript>(TPanelEnum panel) where TScript : MonoBehaviour
	{
		return panelDict[panel].panelGameObject.GetComponent<TScript>();
	}
	
	/// <summary>
	/// Unlike SetPanel, this hides the panel before calling its deactivate hook.
	/// </summary>
	public void Dismiss()
	{
		panelManager.Dismiss();
		OnPanelDeactivate(currentPanel);
		currentPanel = emptyPanel;
	}
	
	void OnPanelActivate(TPanelEnum panel)
	{
		if(!emptyPanel.Equals(panel))
		{
			var pData = panelDict[panel];
			if(pData.panelScript != null)
			{
				pData.panelScript.OnPanelActivate();
			}
		}
	}
	
	void OnPanelDeactivate(TPanelEnum panel)
	{
		if(!emptyPanel.Equals(panel))
		{
			var pData = panelDict[panel];
			if(pData.panelScript != null)
			{
				pData.panelScript.OnPanelDeactivate();
			}
		}
	}
}

/// <summary>
/// Base for panel scripts that receive the activate and deactivate hooks from the manager.
/// </summary>
public abstract class AyPanel : MonoBehaviour
{
	public abstract void OnPanelActivate();
	public abstract void OnPanelDeactivate();
}

class PanelData
{
	public PanelData(string name)
	{
		objectName = name;
	}
	
	/// <summary>
	/// GameObject.Find only locates active objects, so the named panel must be active in the scene
	/// when this runs.
	/// </summary>
	public void Start()
	{
		panelGameObject = GameObject.Find(objectName);
		panelScript = panelGameObject.GetComponent<AyPanel>();
	}
	
	public string objectName;
	public GameObject panelGameObject;
	public AyPanel panelScript;
}
