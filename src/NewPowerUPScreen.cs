/*
 * Powerup equip panel: inventory rows list owned powerups, and the starting slots hold the ones
 * taken into a race, stored in Purchasables by slot index. Using an inventory row fills the next
 * free starting slot and flies a copy of that row's quantity ring to it. Tapping a filled slot
 * flies the slot itself back to the ring, then clears it. Buying passes through a confirm popup to
 * FinalizePurchase. OnPanelActivate rebuilds the slot state from the saved data and the player's
 * slot count, and Update copies each slot's animationActive flag onto its activator every frame.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class NewPowerUPScreen : AyPanel
{
	/// <summary>
	/// type reads and writes Purchasables through slotIndex, so the saved slot is the real state.
	/// Because this is a struct, changes must go through startingPowerupSlots[i], since a local
	/// copy would not write back to the array.
	/// </summary>
	struct StartingPowerupSlot
	{
		/// <summary>
		/// Shared by every slot and set by the first Default call. type and IsOccupied need it, so
		/// Default must run first.
		/// </summary>
		static Purchasables purchables;
		
		public PowerupType type
		{
			get
			{
				return purchables.GetStartingPowerupInventorySlot(slotIndex);
			}
			set
			{
				purchables.SetStartingPowerupInventorySlot(slotIndex, value);
			}
		}
		
		public bool IsOccupied()
		{
			return purchables.GetStartingPowerupInventorySlot(slotIndex) != PowerupType.None;
		}
		
		public GameObject powerUPObject;
		/// <summary>
		/// When true, Update turns on the matching occupied slot's activator. When false, it keeps
		/// it off.
		/// </summary>
		public bool animationActive;
		// Set while the slot's button flies back to the inventory.
		public bool returning;
		
		private int slotIndex;
		
		public void Default(int index)
		{
			if (purchables == null)
			{
				purchables = AySingleton<LSApplication>.instance.purchases;
			}
			slotIndex = index;
		}
	}
	
	#region INSPECTOR

	public ActivatedStartingSlot[] occupiedSlots;
	public UIButton playButton;
	public InventorySlot[] inventorySlots;
	public GameObject popUpScreen;
	public UIButton helpButton;
	public SimplePopup helpPopup;

	#endregion

	private PowerupType buyingPowerUpType;

	/// <summary>
	/// Filled slots, kept at or below numOfActiveStartingSlots, which comes from the player's slot
	/// count in OnPanelActivate.
	/// </summary>
	private int numOfActiveStartingSlotsTaken;
	private int numOfActiveStartingSlots;

	private Purchasables purchables;
	private OkCancelPopup.Settings confirmPurchaseSettings;
	private OkCancelPopup.Settings notEnoughSettings;

	public OkCancelPopup popupScript;
	public Transform startingSlotsPivot;

	public Renderer[] emptyStartingSlotRenderers;

	AyUtil.Activator playButtonActivator;
	AyUtil.Activator backButtonActivator;

	StartingPowerupSlot[] startingPowerupSlots;

	/// <summary>
	/// Each frame a flight covers deltaTime * 10 of the remaining distance: at 30 fps about a
	/// third, so it slows as it nears the target.
	/// </summary>
	private float flyingSpeed = 10f;

	private void Start()
	{
		// One entry longer than occupiedSlots. The loop below calls Default only for the indices
		// that have an occupied slot.
		startingPowerupSlots = new StartingPowerupSlot[(occupiedSlots.Length+1)];
		
		playButtonActivator = new AyUtil.Activator(playButton.gameObject);
		playButton.SetInputDelegate(PlayButtonPress);

		purchables = AySingleton<LSApplication>.instance.purchases;

		foreach (InventorySlot slot in inventorySlots)
		{
			slot.Initialize(OnInventoryBuy, OnInventoryUsage);
		}

		int index;
		for (index = 0; index < occupiedSlots.Length; ++index)
		{
			// The lambda captures this per-iteration copy, because all iterations share the for
			// loop's own variable.
			int slotIndex = index;

			startingPowerupSlots[index].Default(index);
			occupiedSlots[index].inputButton.AddInputDelegate(
				(ref POINTER_INFO ptr) =>
			{
				if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
				{
					DeselectPowerUP(slotIndex);
				}
			});
		}
		
		//build the settings for arming confirm popup
		confirmPurchaseSettings = new OkCancelPopup.Settings();
		confirmPurchaseSettings.cancelMessage = "No";
		confirmPurchaseSettings.okMessage = "Yes";
		confirmPurchaseSettings.mainMessage = "CONFIRM PURCHASE?";
		confirmPurchaseSettings.okCallback = FinalizePurchase;
		
		//build the settings for not enough bits popup
		notEnoughSettings = new OkCancelPopup.Settings();
		notEnoughSettings.cancelMessage = "No";
		notEnoughSettings.okMessage = "Yes";
		notEnoughSettings.mainMessage = "You do not have enough bits\nwould you like to buy more?";
		// Yes on the not-enough-bits popup opens the bits purchase panel.
		notEnoughSettings.okCallback = () =>
		{
			AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.PURCHASE_BITS);
		};

		BackButton backButton = GetComponentInChildren<BackButton>();
		if (backButton != null)
		{
			backButtonActivator = new AyUtil.Activator(backButton.gameObject);
		}
		helpButton.SetInputDelegate(HelpButtonInput);
		GetComponentInChildren<LSScrollMenu>().CanCenterEdgeItems = false;
	}
	
	void HelpButtonInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			helpPopup.Show();
		}
	}
	
	void PlayButtonPress(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// Powerups are equipped only when the current game mode is a TelvetroGameMode; the
			// game panel opens either way.
			TelvetroGameMode gm = AySingleton<GameMode>.instance as TelvetroGameMode;
			if (gm != null)
			{
				gm.EquipPowerupsFromPurchasables();
			}
			AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.GAME);
		}
	}

	private void OnInventoryUsage(PowerupType selectedType)
	{
		int num = purchables.NumOfPowerupsInInventory(selectedType);
		
		// With none owned, tapping use behaves like tapping buy.
		if (num <= 0)
		{
			OnInventoryBuy( selectedType );
		}
		else if (num > 0 && numOfActiveStartingSlotsTaken < numOfActiveStartingSlots)
		{
			int startingSlotNum = FindUnoccupiedPowerupSlot();
			
			if (startingSlotNum != -1)
			{
				InventorySlot inventorySlot = FindInventorySlotByType(selectedType);

				// Writes straight to the saved starting slot in Purchasables.
				startingPowerupSlots[startingSlotNum].type = selectedType;
				// The row's quantity ring is both the flight's starting point and the target for a
				// later return flight.
				startingPowerupSlots[startingSlotNum].powerUPObject = inventorySlot.qtyRing;
				
				occupiedSlots[startingSlotNum].SetPowerupType(selectedType);

				numOfActiveStartingSlotsTaken++;

				// animationActive is still false here, so Update keeps the slot hidden until the
				// flying copy arrives.
				StartCoroutine(FlyingPowerUP(startingSlotNum));
				
				inventorySlot.UpdateQty();
			}
		}
	}
	
	/// <summary>
	/// The chosen type is stored in a field because the popup's ok callback, FinalizePurchase,
	/// takes no argument.
	/// </summary>
	private void OnInventoryBuy(PowerupType selectedType)
	{
		if ( CanAffordPowerup(selectedType) == true )
		{
			buyingPowerUpType = selectedType;
			popupScript.Popup(confirmPurchaseSettings);
		}
		else
		{
			popupScript.Popup(notEnoughSettings);
		}
	}

	/// <summary>
	/// Returns null when no inventory row has that type.
	/// </summary>
	private InventorySlot FindInventorySlotByType(PowerupType type)
	{
		foreach (InventorySlot slot in inventorySlots)
		{
			if (slot.powerupType == type)
			{
				return slot;
			}
		}

		return null;
	}

	/// <summary>
	/// Tries the slot at index equal to the taken count first, then scans every usable slot.
	/// Example: slots 0 and 2 filled after slot 1 was returned gives a taken count of 2; slot 2 is
	/// occupied, so the scan returns 1.
	/// </summary>
	private int FindUnoccupiedPowerupSlot()
	{
		if (!startingPowerupSlots[numOfActiveStartingSlotsTaken].IsOccupied())
		{
			return numOfActiveStartingSlotsTaken;
		}
		
		for (int i = 0; i < numOfActiveStartingSlots; ++i)
		{
			if (!startingPowerupSlots[i].IsOccupied())
			{
				return i;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Equal balance and price counts as affordable.
	/// </summary>
	private bool CanAffordPowerup(PowerupType type)
	{
		return AySingleton<LSApplication>.instance.purchases.bits.val >= LSPrices.GetPowerupCost(type);
	}
		
	/// <summary>
	/// The count drops at once, but the slot only clears when FlyingInventory finishes; a slot
	/// already on its way back is left alone.
	/// </summary>
	private void DeselectPowerUP(int startingSlotIndex)
	{
		// The returning flag stops a second tap from starting another flight and lowering the
		// count twice.
		if (numOfActiveStartingSlotsTaken > 0 && !startingPowerupSlots[startingSlotIndex].returning)
		{
			numOfActiveStartingSlotsTaken--;
			startingPowerupSlots[startingSlotIndex].returning = true;
			
			StartCoroutine( FlyingInventory(startingSlotIndex) );
		}
	}

	//Fly the found inventoryItem to the main area where you can see what you have for inventory
	IEnumerator FlyingInventory(int startingSlotIndex)
	{
		// The occupied slot's own button flies to the quantity ring, then is hidden and put back
		// at its starting position.
		Transform inventoryButtonTransform = occupiedSlots[startingSlotIndex].transform;
		Transform powerUpAnimationTransform = startingPowerupSlots[startingSlotIndex].powerUPObject.transform;

		Vector3 buttonInitialPos = inventoryButtonTransform.position;

		// Lerp only approaches the target, so the loop stops within 0.2 units instead of waiting
		// for an exact match.
		while ( Vector3.Distance(inventoryButtonTransform.position, powerUpAnimationTransform.position) > 0.2F )
		{
			inventoryButtonTransform.position = Vector3.Lerp(inventoryButtonTransform.position, powerUpAnimationTransform.position, Time.deltaTime * flyingSpeed);
			yield return null;
		}
			
		PowerupType beingRemoved = startingPowerupSlots[startingSlotIndex].type;
		// The saved slot is cleared only after the flight, so until then FindUnoccupiedPowerupSlot
		// still sees it as occupied.
		startingPowerupSlots[startingSlotIndex].type = PowerupType.None;
		startingPowerupSlots[startingSlotIndex].animationActive = false;
		startingPowerupSlots[startingSlotIndex].returning = false;
		
		// animationActive is now false too, so Update keeps the slot hidden on later frames.
		occupiedSlots[startingSlotIndex].activator.active = false;
		occupiedSlots[startingSlotIndex].transform.position = buttonInitialPos;

		//Update the inventories icons and text
		FindInventorySlotByType(beingRemoved).UpdateQty();

		yield return null;
	}

	/* Fly the powerup from main menu inventory to the inventory gameobject 
	 * fire off animation on inventory.
	 */
	IEnumerator FlyingPowerUP(int startingSlotIndex)
	{
		// The flight uses a copy, so the row's ring stays in place.
		GameObject flyingPowerUP = UnityEngine.Object.Instantiate(
			startingPowerupSlots[startingSlotIndex].powerUPObject,
			startingPowerupSlots[startingSlotIndex].powerUPObject.transform.position,
			startingPowerupSlots[startingSlotIndex].powerUPObject.transform.rotation) as GameObject;
		
		Transform tcache = flyingPowerUP.transform;
		
		tcache.localScale = new Vector3(1F, 1F, 1F);

		//Fly from inventory to the in use inventory starting slots
		while ( Vector3.Distance(tcache.position, occupiedSlots[startingSlotIndex].transform.position) > 0.2F )
		{
			tcache.position = Vector3.Lerp(tcache.position, occupiedSlots[startingSlotIndex].transform.position, Time.deltaTime * flyingSpeed);
			yield return null;
		}

		// From the next frame, Update shows the slot's icon.
		startingPowerupSlots[startingSlotIndex].animationActive = true;
		
		UnityEngine.Object.Destroy(flyingPowerUP.gameObject);
		
		yield return null;
	}

	/// <summary>
	/// Checks again at confirm time, so a balance that dropped after the popup opened buys nothing.
	/// </summary>
	private void FinalizePurchase()
	{
		PowerupType powerupType = buyingPowerUpType;
		
		//Add a check to see that bits meet, or don't exceed the proper value.
		if ( CanAffordPowerup(powerupType) )
		{
			//add one to the inventory
			purchables.IncrementPowerupInventory(powerupType, 1);

			InventorySlot inventorySlot = FindInventorySlotByType(powerupType);

			inventorySlot.UpdateQty();
			
			//take away bits
			purchables.bits.val -= LSPrices.GetPowerupCost(powerupType);
			
			purchables.Save();
			
			AySingleton<LSAnalytics>.instance.PowerupPurchase(powerupType);
		}
	}


	private void Update()
	{
		//Handle individual animations
		for (int index = 0; index < occupiedSlots.Length; ++index)
		{
			// Runs every frame, so any other change to these activators is overwritten by the
			// slot's animationActive flag.
			if (occupiedSlots[index].activator != null)
			{
				occupiedSlots[index].activator.active = startingPowerupSlots[index].animationActive;
			}
		}
	}

	public override void OnPanelActivate()
	{
		foreach (InventorySlot inventorySlot in inventorySlots)
		{
			inventorySlot.UpdateQty();
		}

		// Play needs a game mode, and Back needs another panel beneath this one on the stack.
		playButtonActivator.active = AySingleton<GameMode>.instance != null;
		if (backButtonActivator != null)
			backButtonActivator.active = AySingleton<LSApplication>.instance.PanelStackCount() > 1;

		// Without a game mode there are no usable slots, so the loop below hides every slot.
		numOfActiveStartingSlots = (AySingleton<GameMode>.instance != null) ? AySingleton<GameMode>.instance.firstPlayer.NumOfPowerupSlots() : 0;
		
		int maxsize = occupiedSlots.Length;
		
		//Setup the used slots
		{
			int count = numOfActiveStartingSlots;
			// Slots filled earlier (saved, or before a race) count as taken and fly back to their
			// inventory ring when tapped.
			numOfActiveStartingSlotsTaken = 0;
			
			for (int slotIdx = 0; slotIdx < count; ++slotIdx)
			{
				PowerupType type = startingPowerupSlots[slotIdx].type;
				
				occupiedSlots[slotIdx].SetPowerupType(type);

				occupiedSlots[slotIdx].activator.active = (type != PowerupType.None);
				// Update shows the icon from this flag. A flight back stopped with the panel is over.
				startingPowerupSlots[slotIdx].animationActive = (type != PowerupType.None);
				startingPowerupSlots[slotIdx].returning = false;
				if (type != PowerupType.None)
				{
					numOfActiveStartingSlotsTaken++;
					startingPowerupSlots[slotIdx].powerUPObject = FindInventorySlotByType(type).qtyRing;
				}

				// The empty-slot background shows for each usable slot, whether filled or not.
				emptyStartingSlotRenderers[slotIdx].enabled = true;
			}
		}
				
		//Disable the others
		{
			int count = maxsize;
			
			// Slots past the player's count are hidden with their backgrounds.
			for (int slotIdx = numOfActiveStartingSlots; slotIdx < count; ++slotIdx)
			{
				occupiedSlots[slotIdx].activator.active = false;
				emptyStartingSlotRenderers[slotIdx].enabled = false;
			}
		}
		
		
		Vector3 pos = startingSlotsPivot.localPosition;
		
		// Shifts the row by 1.5 units for each unusable slot: two fewer usable slots than
		// Purchasables.numOfPowerupSlots sets x to 3.
		pos.x = (Purchasables.numOfPowerupSlots - numOfActiveStartingSlots) * 1.5f;
		
		startingSlotsPivot.localPosition = pos;
	}

	public override void OnPanelDeactivate ()
	{

	}
}
