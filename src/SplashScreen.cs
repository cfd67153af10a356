/*
 * Title screen: each button's index in the inspector array selects a LoadThings entry, and
 * ButtonClick pushes the matching panel. Start also creates a CHALLENGE game mode when none
 * exists.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {
	
	public enum LoadThings
	{
		playScene = 0,
		storeScene = 1,
		statsScene = 2,
		optionsScene = 3,
		infoScene = 4,
		moreScene = 5
	}
	
	public UIButton[] buttons;
	
	void Start () 
	{
		for (int i = 0; i < buttons.Length; ++i)
		{
			// A per-iteration copy so each lambda reports its own button index.
			int nTempButton = i;
			buttons[nTempButton].AddInputDelegate(
				(ref POINTER_INFO ptr) =>
			{
				if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
				{
					ButtonClick(nTempButton);
				}
			});
		}
		
		// Other panels check for a game mode, for example to enable Play or count slots, so one is
		// built here when missing.
		if (AySingleton<GameMode>.instance == null)
		{
			GameMode.BuildGameMode(GameMode.Name.CHALLENGE);
		}
	}
	
	void ButtonClick(int buttonIndex)
	{
		// Button index i is read as LoadThings value i: the fourth button (index 3) opens OPTIONS.
		LoadThings load = (LoadThings)buttonIndex;
		
		switch (load)
		{
		case LoadThings.playScene:
			AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.GAME_SELECTION);
			break;
		case LoadThings.storeScene:
			AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.STORE_SELECTION);
			break;
		case LoadThings.infoScene:
			AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.INFO);
			break;
		// The more button only logs, and the stats button does nothing.
		case LoadThings.moreScene:
			Debug.Log("Press");
			break;
		case LoadThings.optionsScene:
			AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.OPTIONS);
			break;
		case LoadThings.statsScene:
			break;
		default:
			break;
		}
		
	}
}
