/*
 * Registers each UI panel under a Panel value with a name string, and switches between them
 * through the generic PanelStateManager base, which starts at NONE. After each switch, the UI
 * camera clears to a solid colour. On the GAME panel it clears nothing, so the HUD draws over what
 * is already rendered.
 */
using UnityEngine;
using AyLib;

public class MasterPanelManager : PanelStateManager<MasterPanelManager.Panel> {
	public Camera uiCamera;
	public GameObject verifyingPurchaseMessageBox;
	public GameObject loadingScreen;
	public OkCancelPopup appPopup;


	/// <summary>
	/// NONE is the starting state and has no panel registered for it.
	/// </summary>
	public enum Panel {
		NONE, STORE, BIKE_SELECTION, MAIN_MENU, GAME_SELECTION, GAME, OPTIONS, INFO, CREDITS, BUY_POWERUPS, ARENA_SELECT, PURCHASE_BITS, STORE_SELECTION
	}


	public MasterPanelManager() : base(Panel.NONE) {
		AddPanel(Panel.STORE, "[Panel] StoreScreen");
		AddPanel(Panel.BIKE_SELECTION, "[Panel] BikeSelection");
		AddPanel(Panel.MAIN_MENU, "[Panel] MainMenu");
		AddPanel(Panel.GAME_SELECTION, "[Panel] GameSelection");
		AddPanel(Panel.GAME, "[Panel] GameHUD");
		AddPanel(Panel.OPTIONS, "[Panel] OptionsScreen");
		AddPanel(Panel.INFO, "[Panel] AboutScreen");
		AddPanel(Panel.CREDITS, "[Panel] CreditScreen");
		AddPanel(Panel.BUY_POWERUPS, "[Panel] PowerUPScreen");
		AddPanel(Panel.ARENA_SELECT, "[Panel] ArenaSelection");
		AddPanel(Panel.PURCHASE_BITS, "[Panel] PurchaseBitsScreen");
		AddPanel(Panel.STORE_SELECTION, "[Panel] StoreSelectScreen");
	}

	public override void SetPanel (Panel panel) {
		base.SetPanel (panel);
		if (panel == Panel.GAME) {
			uiCamera.clearFlags = CameraClearFlags.Nothing;
		} else {
			uiCamera.clearFlags = CameraClearFlags.SolidColor;
		}
	}

}
