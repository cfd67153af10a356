/*
 * Walks the menus of the host's scene by tapping named objects, and checks the panel stack, the
 * options, the choice of mode, the bike and powerup shops, arena selection and the save behind
 * them. Each test starts on a fresh data folder with the 200 bits a new save gives. Restart quits
 * and starts again on that folder, so values read after it come from what was saved. Tap lets
 * frames run after each tap, while TapNow only sends it, which catches animations and popups
 * midway.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Jobs 1-4, 7-9 and 21: the menus from the start up to Play, and what they save.
public class MenuTests : InGame
{
	[Fact]
	public void StartsOnTheMainMenuAndBackButtonsPopToThePreviousPanel()
	{
		Assert.Equal(MasterPanelManager.Panel.MAIN_MENU, Panel);
		Tap("StoreButton");
		Assert.Equal(MasterPanelManager.Panel.STORE_SELECTION, Panel);
		Tap("BikeStoreButton");
		Assert.Equal(MasterPanelManager.Panel.BIKE_SELECTION, Panel);
		Tap("BikeBackButton");
		Assert.Equal(MasterPanelManager.Panel.STORE_SELECTION, Panel);
		Tap("PowerupStoreButton");
		Assert.Equal(MasterPanelManager.Panel.BUY_POWERUPS, Panel);
		Taps("PowerupBackButton", "StoreSelectBackButton");
		Assert.Equal(MasterPanelManager.Panel.MAIN_MENU, Panel);
		// Stats and More leave the main menu in place, and the stack ends with its single entry.
		Taps("StatsButton", "MoreButton");
		Assert.Equal(MasterPanelManager.Panel.MAIN_MENU, Panel);
		Assert.Equal(1, App.PanelStackCount());
	}

	[Fact]
	public void PanelStackPushesOnlyANewTopAndGoesBackToAPanel()
	{
		// Pushing the panel already on top is ignored, so two OPTIONS pushes leave a count of 2
		// with the main menu.
		App.PushGUIPanel(MasterPanelManager.Panel.OPTIONS);
		App.PushGUIPanel(MasterPanelManager.Panel.OPTIONS);
		Assert.Equal(2, App.PanelStackCount());
		App.PushGUIPanel(MasterPanelManager.Panel.INFO);
		App.PushGUIPanel(MasterPanelManager.Panel.CREDITS);
		Engine.Step();
		Assert.True(App.PanelStackContains(MasterPanelManager.Panel.INFO));
		// Drops every panel above OPTIONS, INFO included.
		App.GoBackToGUIPanel(MasterPanelManager.Panel.OPTIONS);
		Engine.Step();
		Assert.Equal(MasterPanelManager.Panel.OPTIONS, Panel);
		Assert.False(App.PanelStackContains(MasterPanelManager.Panel.INFO));
		App.PopGUIPanel();
		App.PopGUIPanel();
		Assert.Equal(1, App.PanelStackCount());
	}

	[Fact]
	public void OptionsPersistAcrossARestart()
	{
		// Music off and 60 fps survive Restart, while sound, never touched, keeps its default of
		// on.
		Taps("OptionsButton", "MusicOption", "Fps60");
		Assert.False(App.musicEnabled);
		Assert.Equal(60, App.TargetFps);
		Restart();
		Assert.False(App.musicEnabled);
		Assert.True(App.soundsEnabled);
		Assert.Equal(60, App.TargetFps);
	}

	[Fact]
	public void AStoredRateThatIsNotOfferedBecomes45()
	{
		// 50 is written straight into PlayerPrefs; after the restart the options screen shows 45
		// instead.
		PlayerPrefs.SetInt("TargetFps", 50);
		Restart();
		Tap("OptionsButton");
		Assert.Equal(45, App.TargetFps);
	}

	[Fact]
	public void AboutCreditsAndBack()
	{
		Taps("InfoButton", "CreditsButton");
		Assert.Equal(MasterPanelManager.Panel.CREDITS, Panel);
		Tap("CreditsBackButton");
		Assert.Equal(MasterPanelManager.Panel.INFO, Panel);
		Taps("CreditsButton", "CreditsMainMenuButton");
		Assert.Equal(MasterPanelManager.Panel.MAIN_MENU, Panel);
	}

	[Fact]
	public void ChoosingAModeReplacesTheModeAndOpensBikeSelection()
	{
		Tap("PlayButton");
		Assert.Equal(MasterPanelManager.Panel.GAME_SELECTION, Panel);
		GameMode challenge = AySingleton<GameMode>.instance;
		Tap("SurvivalButton");
		Assert.Equal(GameMode.Name.SURVIVAL, AySingleton<GameMode>.instance.GetGameModeName());
		// The mode object held before Survival was chosen has been destroyed, so it compares equal
		// to null.
		Assert.True(challenge == null);
		Assert.Equal(MasterPanelManager.Panel.BIKE_SELECTION, Panel);
		Taps("BikeBackButton", "GameSelectionBackButton");
		Assert.Equal(MasterPanelManager.Panel.MAIN_MENU, Panel);
	}

	[Fact]
	public void BuyingALockedBikeTakesBitsAndIsSavedButNotWithTooFewBits()
	{
		// Tapping Buy with only 200 bits buys nothing and takes nothing.
		Taps("PlayButton", "ChallengeButton", "BuyBike2Button");
		Assert.False(App.purchases.IsBikePurchased(2));
		Assert.Equal(200, App.purchases.bits.val);

		// Raised to 1500 so the price fits; the remainder is checked again after Restart to show
		// it was saved.
		App.purchases.bits.val = 1500;
		Taps("BuyBike2Button", "BikePopupOk");
		Assert.True(App.purchases.IsBikePurchased(2));
		Assert.Equal(1500 - LSPrices.GetBikeCost(2), App.purchases.bits.val);
		Restart();
		Assert.True(App.purchases.IsBikePurchased(2));
		Assert.Equal(1500 - LSPrices.GetBikeCost(2), App.purchases.bits.val);
	}

	[Fact]
	public void AnOwnedBikeSetsThePlayersColourAndALockedArenaIsRefused()
	{
		OpenArenaSelection();
		Assert.Equal(MasterPanelManager.Panel.ARENA_SELECT, Panel);
		Assert.Equal("Blue", AySingleton<GameMode>.instance.firstPlayer.color);
		// Arena 5 is locked and leaves the arena screen in place; arena 1 moves on to the powerup
		// screen with challenge level number 2.
		Tap("Arena5Button");
		Assert.Equal(MasterPanelManager.Panel.ARENA_SELECT, Panel);
		Tap("Arena1Button");
		Assert.Equal(MasterPanelManager.Panel.BUY_POWERUPS, Panel);
		var mode = (ChallengeGameMode)AySingleton<GameMode>.instance;
		Assert.Equal(2, mode.progression.CurrentLevelNumber());

		// LSScrollMenu: the items did not fit and were shrunk; the centre one is magnified on top of that.
		Tap("PowerupBackButton");
		Transform pivot = GameObject.Find("ArenaPivot").transform;
		// Child 1 is the centred item at 1.25 times the scale of child 0; after scrolling right
		// the two match, so child 1 is no longer centred.
		Assert.Equal(1.25f * pivot.GetChild(0).localScale.x, pivot.GetChild(1).localScale.x, 3);
		Tap("ArenaScrollRight");
		Assert.Equal(pivot.GetChild(0).localScale, pivot.GetChild(1).localScale);
	}

	[Fact]
	public void PowerupShopBuysUsesAndRemovesAndRefusesWithTooFewBits()
	{
		Taps("StoreButton", "PowerupStoreButton", "BuyJumpButton", "PowerupPopupOk");
		int price = LSPrices.GetPowerupCost(PowerupType.Jump);
		Assert.Equal(200 - price, App.purchases.bits.val);
		Assert.Equal(1, App.purchases.NumOfPowerupsInInventory(PowerupType.Jump));
		// Use moves the one Jump from the inventory into slot 0, and tapping the slot moves it
		// back.
		Tap("UseJumpButton");
		Assert.Equal(PowerupType.Jump, App.purchases.GetStartingPowerupInventorySlot(0));
		Assert.Equal(0, App.purchases.NumOfPowerupsInInventory(PowerupType.Jump));
		Tap("StartingSlot0");
		Assert.Equal(PowerupType.None, App.purchases.GetStartingPowerupInventorySlot(0));
		Assert.Equal(1, App.purchases.NumOfPowerupsInInventory(PowerupType.Jump));

		// PopUpBase: shown again while it is still hiding, the popup comes up whole.
		Transform popup = GameObject.Find("PowerupPopup").transform;
		// The popup opens, Cancel starts hiding it, and one frame later it is reopened; after a
		// second its scale is back to 1.
		Tap("BuyJumpButton");
		Engine.Run(1f);
		TapNow("PowerupPopupCancel");
		Engine.Step();
		TapNow("BuyJumpButton");
		Engine.Run(1f);
		Assert.Equal(1f, popup.localScale.x);
		Tap("PowerupPopupCancel");

		// 10 bits are too few for a Jump, so bits and inventory stay unchanged.
		App.purchases.bits.val = 10;
		Taps("BuyJumpButton", "PowerupPopupOk");
		Assert.Equal(10, App.purchases.bits.val);
		Assert.Equal(1, App.purchases.NumOfPowerupsInInventory(PowerupType.Jump));
	}

	// NewPowerUPScreen: slots left in flight when the screen is left are shown and count as taken when it comes back;
	// two taps send a slot back once.
	[Fact]
	public void StartingSlotsLeftInFlightShowOnReturnAndATapSendsOneBackOnce()
	{
		OpenArenaSelection();
		// Two Jumps are bought and both put into slots with no frames between, and the screen is
		// left at once; on return slot 1 exists, and two taps a frame apart on slot 0 bring back
		// one Jump and leave the slot where it was.
		Taps("Arena1Button", "BuyJumpButton", "PowerupPopupOk", "BuyJumpButton", "PowerupPopupOk");
		TapNow("UseJumpButton");
		TapNow("UseJumpButton");
		TapNow("PowerupBackButton");
		Tap("Arena1Button");
		Engine.Run(1f);
		GameObject slot = GameObject.Find("StartingSlot0");
		Assert.NotNull(GameObject.Find("StartingSlot1"));
		Vector3 at = slot.transform.position;
		TapNow("StartingSlot0");
		Engine.Step();
		TapNow("StartingSlot0");
		Engine.Run(2f);
		Assert.Equal(PowerupType.None, App.purchases.GetStartingPowerupInventorySlot(0));
		Assert.Equal(1, App.purchases.NumOfPowerupsInInventory(PowerupType.Jump));
		Assert.Equal(at, slot.transform.position);

		// Slot 1 is tapped and the screen left in the same frame; after the return its Jump still
		// comes back, making 2 in the inventory, with no exception logged.
		TapNow("StartingSlot1");
		TapNow("PowerupBackButton");
		Tap("Arena1Button");
		Engine.Run(1f);
		Tap("StartingSlot1");
		Engine.Run(2f);
		Assert.Equal(PowerupType.None, App.purchases.GetStartingPowerupInventorySlot(1));
		Assert.Equal(2, App.purchases.NumOfPowerupsInInventory(PowerupType.Jump));
		Assert.Empty(Log(LogType.Exception));
	}

	// A tap without the moment Tap lets the game run on.
	static void TapNow(string name) { Host.Game.Send(name, POINTER_INFO.INPUT_EVENT.TAP); }

	[Fact]
	public void AMissingOrEmptySaveGivesTheDefaults()
	{
		// A new folder gives 200 bits with only bike 0 owned, and an empty GameDataE.dat then
		// loads as the same defaults.
		Assert.Equal(200, App.purchases.bits.val);
		Assert.True(App.purchases.IsBikePurchased(0));
		Assert.False(App.purchases.IsBikePurchased(1));
		File.WriteAllText(Path.Combine(dataDir, "GameDataE.dat"), "");
		Restart();
		Assert.Equal(200, App.purchases.bits.val);
	}
}
