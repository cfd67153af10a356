/*
 * Command that asks the purchase verification service to confirm an in-app payment. It reports a
 * bool: true on success and false on any error.
 */
using UnityEngine;
using System;

using BelvaviaUnityClient;

public class ConfirmBitsPurchase : Command {
  public const string URL = "verify_purchase.php";

  public ConfirmBitsPurchase(LSInAppPurchasesStore.ItemName name, PaymentResponse resp, Action<bool> callback) : base("https://purchases.example/verify_purchase.php") {
    itemName = name;
    response = resp;
    responseCallback = callback;
  }

  internal override void OnSuccess(BelvaviaUnityClient.JSObject data) {
    if (responseCallback != null)
      responseCallback(true);
  }

  internal override void OnError(string errorCode, string errorMsg) {
    if (responseCallback != null)
      responseCallback(false);
  }

  protected override void AddParametersToRequest(Request req) {
    // Sends the lowercased platform name, which is "android" given AyUtil.platform, plus whatever
    // verification fields the payment response appends.
    req.Add("platform", AyUtil.platform.ToString().ToLower());

    response.verification.AppendVerificationToRequest(req);
  }

  private LSInAppPurchasesStore.ItemName itemName;
  private PaymentResponse response;
  private Action<bool> responseCallback;
}
