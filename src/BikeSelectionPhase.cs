/*
 * Runs the bike selection panel: a scroll menu of bikes, buy buttons on locked bikes, and a Next
 * button that acts on the centred bike. Taps on a bike, on its buy button or on Next all go to
 * ChooseBike. For an owned bike, ChooseBike colours the GameMode's first player, saves the choice
 * in PlayerPrefs and pushes the next panel after one second. For a locked bike it opens a confirm
 * popup or a not-enough-bits popup. Confirming runs FinalizePurchase, which deducts bits, records
 * and saves the purchase, and refreshes the buy buttons. bikeSelected blocks a second selection
 * until the delayed coroutine clears it.
 */
using UnityEngine;
using System.Collections;

public class BikeSelectionPhase : AyPanel
{
    /// <summary>
    /// PlayerPrefs key for the last chosen bike. It is read on activation to recentre the scroller,
    /// and written on selection and on any tap on a locked bike.
    /// </summary>
    private const string defaultBikeIndexKey = "DefaultBikeIndex";

    public Transform[] bikes;

    public UIRadioBtn[] radioButtion;

    public UIButton nextButton;
    public Material[] bikeMaterials;
    public GameObject[] buyBitsButtons;
    private bool hasInputDelegate;

    private bool bikeSelected = false;
    public SpriteText playerName;

    /// <summary>
    /// By default Next leads to the GAME panel; OnEnable swaps in the GameMode's own settings.
    /// </summary>
    public class Settings {
        public string nextButtonString;
        public MasterPanelManager.Panel nextPanel;

        public Settings() {
            nextButtonString = "Next";
            nextPanel = MasterPanelManager.Panel.GAME;
        }
    }



    private Settings settings;
    private LSScrollMenu scroller;


    /// <summary>
    /// Settings are built again from the current GameMode on every enable where one exists.
    /// </summary>
    void OnEnable () {
        if (AySingleton<GameMode>.instance != null) {
            settings = AySingleton<GameMode>.instance.BuildBikeSelectionSettings();
        }
    }

    

    void Start () {
        AyUtil.CallNext(Initialize);
        scroller = GetComponentInChildren<LSScrollMenu>();
        // Makes the scroller enlarge whichever bike sits in its centre slot.
        scroller.magnifiyCenterObject = true;
    }

    
    float speedPop = 10;
    /// <summary>
    /// Index of the bike that spins fast in Update; 5 means none, and CallSceneDelayed sets it back
    /// to 5.
    /// </summary>
    int bikeNumber = 5;

    float speed = 10;

    /// <summary>
    /// The locked bike waiting on the popup's answer; FinalizePurchase reads it because the popup
    /// callback takes no argument.
    /// </summary>
    private int selectedBikeID;

    /// <summary>
    /// Taken from bike 0 only; CallSceneDelayed resets all four bikes to it.
    /// </summary>
    private Quaternion bikeStartRotation;

    private void Initialize() {
        bikeStartRotation = bikes[0].transform.rotation;
        var purchasables = AySingleton<LSApplication>.instance.purchases;

        for (int i = 0; i < 4; i++) {

            // A per-iteration copy, so each lambda captures its own bike rather than the shared
            // loop variable's final value.
            int index = i;

            var isPurchased = purchasables.IsBikePurchased(index);
            // Only locked bikes with a buy button get this handler. It checks ownership again at
            // tap time, because the bike may be bought after wiring.
            if (buyBitsButtons[index] != null && !isPurchased ) {


                UIButton button = buyBitsButtons[index].GetComponent<UIButton>();
                if (button != null) {
                    button.SetInputDelegate((ref POINTER_INFO ptr) => {
                        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && !purchasables.IsBikePurchased(index)) {

                            ChooseBike(index);
                        }


                    });
                }
     
                       
            }

            radioButtion[index].AddInputDelegate((ref POINTER_INFO ptr) => {
                if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
                    ChooseBike(index);
                }
            });
        }
    



        UpdateBikeMaterialsBuyButtonsAndPrice();
        nextButton.SetInputDelegate(OnPlayInput);

        // Both popups are built once. Yes on the first runs FinalizePurchase; Yes on the second
        // pushes the bits purchase panel.
        confirmPurchaseSettings = new OkCancelPopup.Settings();
        confirmPurchaseSettings.cancelMessage = "No";
        confirmPurchaseSettings.okMessage = "Yes";
        confirmPurchaseSettings.mainMessage = "buy bike and\nadditional powerup slot?";
        confirmPurchaseSettings.okCallback = FinalizePurchase;

        notEnoughSettings = new OkCancelPopup.Settings();
        notEnoughSettings.cancelMessage = "No";
        notEnoughSettings.okMessage = "Yes";
        notEnoughSettings.mainMessage = "You do not have enough bits\nwould you like to buy more?";
        notEnoughSettings.okCallback = () => AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.PURCHASE_BITS);

    }

    public override void OnPanelActivate() {
        // Defaults to bike 0 when nothing is stored. SetCenterIndex moves the scroller by the
        // difference from its current centre.
        int bikeId = PlayerPrefs.GetInt(defaultBikeIndexKey, 0);

        scroller.SetCenterIndex(bikeId);
    }

    public override void OnPanelDeactivate() {

    }



    private void ChooseBike(int i) {
        if (AySingleton<LSApplication>.instance.purchases.IsBikePurchased(i)) {
                // Selection also needs a GameMode, because SelectBike writes to its first player.
                if (bikeSelected == false && AySingleton<GameMode>.instance != null) {
                    scroller.SetCenterIndex(i);
                    SelectBike(i);
                }
        } else {
            selectedBikeID = i;
            if (this.CanAffordBike(i)) {
                popup.Popup(confirmPurchaseSettings);
            } else {
                popup.Popup(notEnoughSettings);
            }
            // Stored even though the bike is not yet owned, so the scroller recentres on it next
            // time.
            PlayerPrefs.SetInt(defaultBikeIndexKey, i);
        }
    }



    private void SelectBike(int bikeIndex) {
        if (bikeSelected)
            return;


        bikeSelected = true;
        bikeNumber = bikeIndex;


        // GetColor gives null for any index outside 0 to 3.
        AySingleton<GameMode>.instance.firstPlayer.color = GetColor(bikeNumber);

        PlayerPrefs.SetInt(defaultBikeIndexKey, bikeIndex);

        // Waits one second before moving on; the coroutine resets the state afterwards.
        StartCoroutine(CallSceneDelayed(1));
    }

    private bool popUpActivated;
    public OkCancelPopup popup;

    private OkCancelPopup.Settings confirmPurchaseSettings;
    private OkCancelPopup.Settings notEnoughSettings;
    public bool CanAffordBike(int bikeId) {
        // Affordable when the balance is at least the cost, e.g. 500 bits covers a cost of 500.
        return AySingleton<LSApplication>.instance.purchases.bits.val >= LSPrices.GetBikeCost(bikeId);
    }
    private void FinalizePurchase() {

        int bikeId = selectedBikeID;
        // Checked again at confirm time. If the bits fall short, nothing is bought and nothing is
        // shown.
        if (CanAffordBike(bikeId)) {
            int cost = LSPrices.GetBikeCost(bikeId);
            // The purchases object is saved only after the deduction and the bike record are both
            // made.
            AySingleton<LSApplication>.instance.purchases.bits.val -= cost;

            var purchases = AySingleton<LSApplication>.instance.purchases;
            purchases.PurchaseBike(bikeId);
            purchases.Save();
            AySingleton<LSAnalytics>.instance.BikePurchase(bikeId, cost);
            UpdateBikeMaterialsBuyButtonsAndPrice();
        }
    }


    private void UpdateBikeMaterialsBuyButtonsAndPrice() {
        Purchasables purchases = AySingleton<LSApplication>.instance.purchases;

        // Starts at bike 1, so bike 0's buy button is never hidden or priced here.
        for (int i = 1; i < 4; i++) {
            if (purchases.IsBikePurchased(i) && buyBitsButtons[i] != null) {
                // Once a bike is owned, this hides the button's renderer and the renderers of its
                // direct children.
                foreach (Transform child in buyBitsButtons[i].transform) {
                    buyBitsButtons[i].renderer.enabled = false;
                    child.renderer.enabled = false;
                }
            }
            if (buyBitsButtons[i] == null)
                continue;
            // Writes the bike's cost into the button's bikeCostText child, whether or not the bike
            // is owned.
            Transform childTransform = buyBitsButtons[i].transform.FindChild("bikeCostText");
            var spriteText = childTransform.GetComponent<SpriteText>();
            spriteText.Text = LSPrices .GetBikeCost(i).ToString();

         }
    }



    IEnumerator CallSceneDelayed(float time) { 
        yield return new WaitForSeconds(time); 
        // Pushes the panel from the GameMode settings, then resets the spin and rotations so the
        // panel looks fresh when it is shown again.
        AySingleton<LSApplication>.instance.PushGUIPanel(settings.nextPanel);

        bikeNumber = 5;
        for (int i = 0; i < 4; i++) {
            bikes[i].transform.rotation = bikeStartRotation;
        }

        // Cleared last, so ChooseBike can select again only after the push.
        bikeSelected = false;
        yield return null; 
    }


    void OnPlayInput(ref POINTER_INFO ptr) {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {

            // Acts on the bike in the centre slot, owned or not.
            var i = scroller.GetCenterIndex();

            ChooseBike(i);
        }
    }


    void RotateBike(int bikeIndex) {

        // 1000 degrees per second around the panel's up axis, on top of the slow spin in Update.
        bikes[bikeIndex].transform.RotateAround(bikes[bikeIndex].transform.position, transform.up, Time.deltaTime * 1000f); 
    }

    string GetColor(int bikeIndex) {
        if (bikeIndex == 3)
            return "Green";
        else if (bikeIndex == 2)
            return "Yellow";
        else if (bikeIndex == 1)
            return "Pink";
        else if (bikeIndex == 0)
            return "Blue";
        else
            return null;
    }

    void Update () {
        if (enabled && bikeNumber != 5) {
            RotateBike(bikeNumber);
        }

        // Each owned bike turns at 45 degrees per second about its own position.
        for (int i = 0; i < bikes.Length; i++) {
            if (AySingleton<LSApplication>.instance.purchases.IsBikePurchased(i))
                bikes[i].transform.RotateAround(bikes[i].transform.position, transform.up, Time.deltaTime * 45); 
        }
    }
}
