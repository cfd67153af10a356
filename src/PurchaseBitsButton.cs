/*
 * A button that buys one in-app bits package. SetItem stores the package and shows its bits and
 * price. A tap asks the platform store to buy it, and on a successful store response the purchase
 * goes to the backend for verification. Bits are credited and saved only when that verification
 * reports success.
 */
using UnityEngine;


/*
Utility script for each bits purchase button on the purchase bits screen
*/
public class PurchaseBitsButton : MonoBehaviour
{
	/// <summary>
	/// Set only by SetItem, which must run before a tap can buy anything.
	/// </summary>
	private LSInAppPurchasesStore.LSItemDesc myItem = null;
	public SpriteText bitsText;
	public SpriteText dollarText;
	public UIButton mainButton;

	public void SetItem(LSInAppPurchasesStore.LSItemDesc item)
	{
		myItem = item;
		bitsText.Text = item.bitsEarned.ToString();
		// Always two decimals: a cost of 2 shows "$2.00".
		dollarText.Text = "$" + item.cost.ToString("0.00");
	}

	void Start()
	{
		if (mainButton == null)
		{
			mainButton = GetComponent<UIButton>();
		}
		mainButton.SetInputDelegate(OnButtonInput);
	}

	private void OnButtonInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			ExecutePurchase();
		}
	}

	private void ExecutePurchase()
	{
		// Any store result except SUCCESSFUL goes straight to OnFinishedTransaction with false. On
		// success, the backend request calls OnFinishedTransaction when it finishes.
		System.Action<PaymentResponse> storePurchaseCallback = (response) =>
		{
			Debug.Log("response type: " + response.type);
			
			if (response.type == PaymentResponse.Type.SUCCESSFUL) // if IAP is successful
			{
				Debug.Log("Sending verification");
				AySingleton<LSApplication>.instance.messageBoxContents = "VERIFYING PURCHASE...";
				AySingleton<BackendDispatcher>.instance.Dispatch(
					new ConfirmBitsPurchase(myItem.name, response, OnFinishedTransaction)
				);
			}
			else
			{
				OnFinishedTransaction(false);
			}
		};

		// The status text stays until OnFinishedTransaction clears it, whatever the outcome.
		AySingleton<LSApplication>.instance.messageBoxContents = "WAITING FOR STORE...";
		AySingleton<LSApplication>.instance.store.BuyItem(myItem.name, storePurchaseCallback);
	}

	private void OnFinishedTransaction(bool success)
	{
		Debug.Log("Transaction finished: " + success);
		
		if (success)
		{
			// Bits are added only after the backend confirms, then saved together with the
			// purchase data.
			AySingleton<LSApplication>.instance.purchases.bits.val += myItem.bitsEarned;
			AySingleton<LSAnalytics>.instance.BitsPurchase(myItem.name);
			AySingleton<LSApplication>.instance.purchases.Save();
		}
		
		AySingleton<LSApplication>.instance.messageBoxContents = string.Empty;
	}
}
