using UnityEngine;
using Billing;

/// <summary>
/// Buys through the phone's store (Google Play billing). The store answers later; a paid answer
/// comes with its receipt, which the verification adds to the server request.
/// </summary>
public class AndroidPaymentMethod : PaymentMethod
{
	bool active;

	class ReceiptVerification : PaymentResponse.PurchaseVerification
	{
		string productId, receipt;

		public ReceiptVerification(string productId_, string receipt_)
		{
			productId = productId_;
			receipt = receipt_;
		}

		public void AppendVerificationToRequest(AyogoUnityClient.Request req)
		{
			req.Add("product_id", productId);
			req.Add("receipt", receipt);
		}
	}

	public override void Activate()
	{
		active = BillingService.IsAvailable;
	}

	public override void Deactivate()
	{
		active = false;
	}

	protected override bool SendItemRequest(ItemInfo item)
	{
		if (!active)
		{
			return false;
		}
		return BillingService.RequestPurchase(item.storeIdentifier, OnStoreAnswer);
	}

	void OnStoreAnswer(PurchaseResult result)
	{
		switch (result.status)
		{
			case PurchaseResult.Status.PAID:
				OnPurchaseSuccess(result.productId, new ReceiptVerification(result.productId, result.receipt));
				break;
			case PurchaseResult.Status.CANCELLED:
				OnPurchaseCancel(result.productId);
				break;
			default:
				OnPurchaseFail(result.productId);
				break;
		}
	}
}
