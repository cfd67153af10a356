using System;
using System.Linq;
using UnityEngine;

namespace Host
{
	// Scene 0, the menu scene: the singletons, each on its own object (a reload of the scene builds them again and
	// AySingleton destroys the duplicate's whole object), the UI camera with the MasterPanelManager and one panel per
	// MasterPanelManager name, and GameFactory/GameObjectFactory with their prefabs. Blank placeholder art only.
	//
	// Tappable names (unique in the scene), per panel:
	//   [Panel] MainMenu            PlayButton StoreButton StatsButton OptionsButton InfoButton MoreButton
	//   [Panel] GameSelection       ChallengeButton SurvivalButton QuickPlayButton GameSelectionBackButton
	//   [Panel] BikeSelection       BikeRadio0..BikeRadio3 BuyBike1Button..BuyBike3Button BikeNextButton
	//                               BikeScrollLeft BikeScrollRight BikeBackButton BikeBuyBitsButton
	//                               BikePopupOk BikePopupCancel
	//   [Panel] ArenaSelection      Arena0Button..Arena8Button ArenaNextButton ArenaScrollLeft ArenaScrollRight
	//                               ArenaBackButton
	//   [Panel] PowerUPScreen       Buy<Type>Button Use<Type>Button, Type: Acceleration Jump Ghost Juggernaut Missile
	//                               FireRing; StartingSlot0..StartingSlot4 (active while filled: tap removes);
	//                               PowerupPlayButton PowerupHelpButton PowerupHelpClose PowerupScrollLeft
	//                               PowerupScrollRight PowerupBackButton PowerupBuyBitsButton PowerupPopupOk
	//                               PowerupPopupCancel
	//   [Panel] OptionsScreen       MusicOption SoundFxOption ScreamsOption RandomsOption PowerupsOption
	//                               NotificationsOption Fps30 Fps45 Fps60 OptionsBackButton
	//   [Panel] AboutScreen         CreditsButton AboutBackButton
	//   [Panel] CreditScreen        CreditsMainMenuButton CreditsBackButton
	//   [Panel] StoreSelectScreen   BikeStoreButton PowerupStoreButton BuyBitsButton StoreSelectBackButton
	//   [Panel] StoreScreen         StoreBuyBitsButton StoreBackButton
	//   [Panel] PurchaseBitsScreen  BitsPack0..BitsPack4 PurchaseBitsBackButton
	//   [Panel] GameHUD             see GameHud.cs
	//   outside the panels          AppPopupOk AppPopupCancel (MasterPanelManager.appPopup)
	public static class MenuScene
	{
		// The inventory slots of the powerup screen: the types ActivatedStartingSlot has icons for.
		static readonly PowerupType[] shopPowerups =
		{
			PowerupType.Acceleration, PowerupType.Jump, PowerupType.Ghost,
			PowerupType.Juggernaut, PowerupType.Missile, PowerupType.FireRing
		};

		public static void Build()
		{
			Singletons();
			Factories();

			GameObject cameraObject = Obj("UICamera", null);
			Transform ui = cameraObject.transform;
			MasterPanelManager master = Obj("MasterPanelManager", null).AddComponent<MasterPanelManager>();
			master.uiCamera = cameraObject.AddComponent<Camera>();
			master.panelManager = Obj("Panels", ui).AddComponent<UIPanelManager>();
			master.loadingScreen = Obj("LoadingScreen", ui);
			Text("LoadingText", master.loadingScreen.transform, "LOADING...");
			master.verifyingPurchaseMessageBox = Obj("VerifyingPurchaseMessageBox", ui);
			Text("VerifyingPurchaseText", master.verifyingPurchaseMessageBox.transform);
			master.appPopup = Popup("AppPopup", ui);

			Transform panels = master.panelManager.transform;
			MainMenu(Obj("[Panel] MainMenu", panels));
			Store(Obj("[Panel] StoreScreen", panels));
			BikeSelection(Obj("[Panel] BikeSelection", panels));
			GameSelection(Obj("[Panel] GameSelection", panels));
			GameObject hud = Obj("[Panel] GameHUD", panels);
			hud.AddComponent<GameScreen>();
			GameHud.Build(hud.transform);
			Options(Obj("[Panel] OptionsScreen", panels));
			About(Obj("[Panel] AboutScreen", panels));
			Credits(Obj("[Panel] CreditScreen", panels));
			PowerupShop(Obj("[Panel] PowerUPScreen", panels));
			ArenaSelection(Obj("[Panel] ArenaSelection", panels));
			PurchaseBits(Obj("[Panel] PurchaseBitsScreen", panels));
			StoreSelect(Obj("[Panel] StoreSelectScreen", panels));
		}

		// Also built by the online scenes: each scene holds the singletons, and a reload keeps the first of each.
		internal static void Singletons()
		{
			Single<LSApplication>();
			Single<AyEZGUI>().screenHeight = 10f;
			Single<ChHighscores>();
			Single<TutorialGameRules>();
			Single<MovingObstaclesDetector>();
			Single<LSAnalytics>();
			MusicPlayer music = Single<MusicPlayer>();
			music.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "Music" };
			music.gameObject.AddComponent<AudioListener>();
			music.screams = new[] { new AudioClip { name = "Scream0" }, new AudioClip { name = "Scream1" } };
			Single<BackendDispatcher>();
		}

		// The factories of a round with their prefabs.
		internal static GameFactory Factories()
		{
			GameObjectFactory objects = Single<GameObjectFactory>();
			GameObject games = Obj("GameFactory", null);
			games.AddComponent<NetworkView>();
			GameFactory factory = games.AddComponent<GameFactory>();
			Prefabs.Fill(objects, factory);
			return factory;
		}

		static void MainMenu(GameObject panel)
		{
			// In SplashScreen.LoadThings order.
			panel.AddComponent<SplashScreen>().buttons = new[] { "PlayButton", "StoreButton", "StatsButton", "OptionsButton",
				"InfoButton", "MoreButton" }.Select(name => Button(name, panel.transform)).ToArray();
		}

		static void GameSelection(GameObject panel)
		{
			Transform t = panel.transform;
			GameSelectionScreen screen = panel.AddComponent<GameSelectionScreen>();
			screen.challengeButton = Button("ChallengeButton", t);
			screen.survivalButton = Button("SurvivalButton", t);
			screen.quickPlayButton = Button("QuickPlayButton", t);
			screen.backButton = Button("GameSelectionBackButton", t);
		}

		// A carousel item per bike: the model, its radio button and, for bikes 1-3, the buy badge with its price.
		static void BikeSelection(GameObject panel)
		{
			Transform t = panel.transform;
			Transform pivot = Scroller(panel, "Bike", 4);
			BikeSelectionPhase screen = panel.AddComponent<BikeSelectionPhase>();
			screen.bikes = new Transform[4];
			screen.radioButtion = new UIRadioBtn[4];
			screen.buyBitsButtons = new GameObject[4];
			screen.bikeMaterials = new Material[4];
			for (int i = 0; i < 4; i++)
			{
				Transform item = Obj("Bike" + i, pivot).transform;
				item.gameObject.AddComponent<LSScrollMenuItem>();
				Renderer model = Shape("Bike" + i + "Model", item);
				model.sharedMaterial = screen.bikeMaterials[i] = Host.Build.Blank();
				screen.bikes[i] = model.transform;
				screen.radioButtion[i] = Radio("BikeRadio" + i, item);
				screen.radioButtion[i].SetGroup(pivot.gameObject);
				if (i == 0) continue; // bike 0 is owned from the start
				UIButton buy = Button("BuyBike" + i + "Button", item);
				Text("bikeCostText", buy.transform);
				screen.buyBitsButtons[i] = buy.gameObject;
			}
			screen.nextButton = Button("BikeNextButton", t);
			screen.popup = Popup("BikePopup", t);
			Back("BikeBackButton", t);
			BuyBits("BikeBuyBitsButton", t);
			Bits("Bike", t);
		}

		static void ArenaSelection(GameObject panel)
		{
			Transform t = panel.transform;
			Transform pivot = Scroller(panel, "Arena", 9);
			ArenaSelectionScreen screen = panel.AddComponent<ArenaSelectionScreen>();
			screen.arenaButtons = Enumerable.Range(0, 9).Select(i => Arena("Arena" + i, pivot)).ToArray();
			screen.nextButton = Button("ArenaNextButton", t);
			screen.unlockDescriptionPosition = Obj("ArenaUnlockHint", t).transform;
			screen.unlockDescriptionText = Text("ArenaUnlockText", screen.unlockDescriptionPosition);
			Back("ArenaBackButton", t);
		}

		// An arena button (a carousel item): name, score, three stars, locked icon and the two thumbnail sets.
		static ArenaButton Arena(string name, Transform pivot)
		{
			UIButton main = Button(name + "Button", pivot);
			Transform t = main.transform;
			main.gameObject.AddComponent<LSScrollMenuItem>();
			ArenaButton arena = main.gameObject.AddComponent<ArenaButton>();
			arena.mainButton = main;
			arena.lockedIcon = Shape(name + "Locked", t);
			arena.arenaImage = Obj(name + "Image", t).AddComponent<ArenaThumbnail>();
			arena.arenaImage.arenaSet1 = Host.Build.Shown<UIStateToggleBtn>(name + "Set1", arena.arenaImage.transform);
			arena.arenaImage.arenaSet2 = Host.Build.Shown<UIStateToggleBtn>(name + "Set2", arena.arenaImage.transform);
			arena.arenaDesc = Text(name + "Name", t);
			arena.scoreText = Text(name + "Score", t);
			arena.stars = Enumerable.Range(0, 3).Select(j => Button(name + "Star" + j, t)).ToArray();
			return arena;
		}

		static void PowerupShop(GameObject panel)
		{
			Transform t = panel.transform;
			Transform pivot = Scroller(panel, "Powerup", shopPowerups.Length);
			NewPowerUPScreen screen = panel.AddComponent<NewPowerUPScreen>();
			screen.inventorySlots = shopPowerups.Select(type => Inventory(type, pivot)).ToArray();
			Transform slots = screen.startingSlotsPivot = Obj("StartingSlots", t).transform;
			slots.localPosition = new Vector3(0f, -6f, 0f);
			int count = Purchasables.numOfPowerupSlots;
			screen.occupiedSlots = new ActivatedStartingSlot[count];
			screen.emptyStartingSlotRenderers = new Renderer[count];
			for (int i = 0; i < count; i++)
			{
				screen.emptyStartingSlotRenderers[i] = Shape("EmptySlot" + i, slots);
				UIButton button = Button("StartingSlot" + i, slots);
				button.transform.localPosition = screen.emptyStartingSlotRenderers[i].transform.localPosition = new Vector3(3f * i - 6f, 0f, 0f);
				ActivatedStartingSlot slot = button.gameObject.AddComponent<ActivatedStartingSlot>();
				slot.inputButton = button;
				slot.icon = Host.Build.Shown<UIStateToggleBtn>("StartingSlot" + i + "Icon", button.transform);
				screen.occupiedSlots[i] = slot;
			}
			screen.playButton = Button("PowerupPlayButton", t);
			screen.helpButton = Button("PowerupHelpButton", t);
			SimplePopup help = Obj("PowerupHelp", t).AddComponent<SimplePopup>();
			Text("PowerupHelpText", help.transform, "Buy powerups with bits, then use them to fill your starting slots.");
			help.minimizeButton = Button("PowerupHelpClose", help.transform);
			help.transform.localScale = Vector3.zero;
			screen.helpPopup = help;
			screen.popupScript = Popup("PowerupPopup", t);
			Back("PowerupBackButton", t);
			BuyBits("PowerupBuyBitsButton", t);
			Bits("Powerup", t);
		}

		// A carousel item of the powerup screen: buy and use buttons, count, price, icon and the ring that flies to a
		// starting slot.
		static InventorySlot Inventory(PowerupType type, Transform pivot)
		{
			string name = type.ToString();
			Transform t = Obj(name + "Slot", pivot).transform;
			t.gameObject.AddComponent<LSScrollMenuItem>();
			InventorySlot slot = t.gameObject.AddComponent<InventorySlot>();
			slot.powerupType = type;
			slot.buyButton = Button("Buy" + name + "Button", t);
			slot.usageButton = Button("Use" + name + "Button", t);
			slot.qtyText = Text(name + "Qty", t);
			slot.priceText = Text(name + "Price", t);
			slot.powerupIcon = Host.Build.Shown<UIStateToggleBtn>(name + "Icon", t);
			slot.qtyRing = Shape(name + "Ring", t).gameObject;
			return slot;
		}

		static void Options(GameObject panel)
		{
			Transform t = panel.transform;
			OptionsScreen screen = panel.AddComponent<OptionsScreen>();
			screen.backButton = Button("OptionsBackButton", t);
			// In OptionsScreen.OptionName order.
			screen.OptionsButtons = new[] { "Music", "SoundFx", "Screams", "Randoms", "Powerups", "Notifications" }.Select(name =>
			{
				UIButton button = Button(name + "Option", t);
				OptionButton option = button.gameObject.AddComponent<OptionButton>();
				option.ezguiButton = button;
				option.checkmark = Shape(name + "Check", button.transform);
				return option;
			}).ToArray();
			screen.FpsOptionButtons = new[] { 30, 45, 60 }.Select(fps => Radio("Fps" + fps, t)).ToArray();
		}

		static void About(GameObject panel)
		{
			AboutScreen screen = panel.AddComponent<AboutScreen>();
			screen.backButton = Button("AboutBackButton", panel.transform);
			screen.creditsButton = Button("CreditsButton", panel.transform);
		}

		static void Credits(GameObject panel)
		{
			CreditsScreen screen = panel.AddComponent<CreditsScreen>();
			screen.mainMenuButton = Button("CreditsMainMenuButton", panel.transform);
			screen.backButton = Button("CreditsBackButton", panel.transform);
		}

		static void Store(GameObject panel)
		{
			StoreScreen screen = panel.AddComponent<StoreScreen>();
			screen.buyMoreBitsButton = Button("StoreBuyBitsButton", panel.transform);
			screen.backButton = Button("StoreBackButton", panel.transform);
		}

		static void StoreSelect(GameObject panel)
		{
			Transform t = panel.transform;
			StoreSelectScreen screen = panel.AddComponent<StoreSelectScreen>();
			screen.bikeStoreButton = Button("BikeStoreButton", t);
			screen.powerupStoreButton = Button("PowerupStoreButton", t);
			BuyBits("BuyBitsButton", t);
			Back("StoreSelectBackButton", t);
			Bits("StoreSelect", t);
		}

		// One pack button per item of LSInAppPurchasesStore.
		static void PurchaseBits(GameObject panel)
		{
			Transform t = panel.transform;
			PurchaseBitsScreen screen = panel.AddComponent<PurchaseBitsScreen>();
			int packs = Enum.GetValues(typeof(LSInAppPurchasesStore.ItemName)).Length;
			screen.bitsButtons = Enumerable.Range(0, packs).Select(i =>
			{
				UIButton button = Button("BitsPack" + i, t);
				PurchaseBitsButton pack = button.gameObject.AddComponent<PurchaseBitsButton>();
				pack.mainButton = button;
				pack.bitsText = Text("BitsPack" + i + "Bits", button.transform);
				pack.dollarText = Text("BitsPack" + i + "Price", button.transform);
				return pack;
			}).ToArray();
			Back("PurchaseBitsBackButton", t);
			Bits("PurchaseBits", t);
		}

		// The carousel sits on the panel itself, added before the panel's script so that it starts first (the powerup
		// screen then turns edge centring off). Returns the pivot that holds the items, in index order.
		static Transform Scroller(GameObject panel, string prefix, int items)
		{
			LSScrollMenu menu = panel.AddComponent<LSScrollMenu>();
			menu.leftButton = Button(prefix + "ScrollLeft", panel.transform);
			menu.rightButton = Button(prefix + "ScrollRight", panel.transform);
			menu.pivot = Obj(prefix + "Pivot", panel.transform).transform;
			menu.numOfItems = items;
			menu.numOfItemsOnScreen = 3;
			menu.otherObjectsToScale = new GameObject[0];
			return menu.pivot;
		}

		// A yes/no popup, hidden (scale 0) until Popup shows it; its buttons are <name>Ok and <name>Cancel.
		static OkCancelPopup Popup(string name, Transform parent)
		{
			OkCancelPopup popup = Obj(name, parent).AddComponent<OkCancelPopup>();
			popup.messageText = Text(name + "Text", popup.transform);
			popup.okButton = Button(name + "Ok", popup.transform);
			popup.okText = Text(name + "OkText", popup.okButton.transform);
			popup.cancelButton = Button(name + "Cancel", popup.transform);
			popup.cancelText = Text(name + "CancelText", popup.cancelButton.transform);
			popup.transform.localScale = Vector3.zero;
			return popup;
		}

		static void Back(string name, Transform parent)
		{
			UIButton button = Button(name, parent);
			button.gameObject.AddComponent<BackButton>().button = button;
		}

		static void BuyBits(string name, Transform parent)
		{
			UIButton button = Button(name, parent);
			button.gameObject.AddComponent<BuyBitsButton>().button = button;
		}

		static void Bits(string prefix, Transform parent)
		{
			BitsCount count = Obj(prefix + "BitsCount", parent).AddComponent<BitsCount>();
			count.bitsCount = Text(prefix + "BitsText", count.transform);
		}

		static T Single<T>() where T : Component { return Obj(typeof(T).Name, null).AddComponent<T>(); }
		static GameObject Obj(string name, Transform parent) { return Host.Build.Obj(name, parent); }
		static UIButton Button(string name, Transform parent) { return Host.Build.Button(name, parent); }
		static UIRadioBtn Radio(string name, Transform parent) { return Host.Build.Shown<UIRadioBtn>(name, parent); }
		static SpriteText Text(string name, Transform parent, string text = "") { return Host.Build.Text(name, parent, text); }

		static Renderer Shape(string name, Transform parent)
		{
			return Host.Build.Paint(Obj(name, parent));
		}
	}
}
