/*
 * Base for a platform purchase backend that allows one purchase at a time. BuyItem asks the
 * subclass to start the request through SendItemRequest, and only if that succeeds does it record
 * the callback and store id. The subclass reports the outcome through OnPurchaseSuccess,
 * OnPurchaseFail or OnPurchaseCancel, which all go through CallbackResposne. That method runs the
 * callback only if the reported id matches the pending one, then clears both fields so another
 * purchase can start. PaymentResponse carries the outcome, the store id and optional verification
 * data back to the caller.
 */
using UnityEngine;
using System;

//Interface with the phone's native IAP system
public abstract class PaymentMethod {

    //info about an item this payment method knows how to buy
    public class ItemInfo {
        /// <summary>
        /// Only the cost and the android argument are stored, so storeIdentifier is the Android id,
        /// and the ios and fake arguments are dropped.
        /// </summary>
        private float cashCost;
        private string _storeId;
        public ItemInfo(float cashCost_, string ios, string android, string fake)
        {
            cashCost = cashCost_;
            _storeId = android;
        }
        public float cost { get { return cashCost; } }
        public string storeIdentifier { get { return _storeId; } }
    }

    public const string fakeReceipt = "ewoJInNpZ25hdHVyZSIgPSAiQWlCTmY4dVM2NU5nTUxtTlJ6emN0blBjcVk2ZytrOTZsdmpsR2dSenZQaFhxODEvVC94N3RDMlYrcXB4SGRLVVZBRlhrNWk3Vnc0WGRqN01DOGdWYm1uZllpYk02WUhQZmg5SVhBVnM3d3VwVzBGeEtMdlNLUTRVcDlOU2FWelY3UWVxN3RGNnltSGlQeXRHVlQxQ2xnOGdzL1pyTTFXdFBQL1ZBZHMzYWxuZEFBQURWekNDQTFNd2dnSTdvQU1DQVFJQ0NHVVVrVTNaV0FTMU1BMEdDU3FHU0liM0RRRUJCUVVBTUg4eEN6QUpCZ05WQkFZVEFsVlRNUk13RVFZRFZRUUtEQXBCY0hCc1pTQkpibU11TVNZd0pBWURWUVFMREIxQmNIQnNaU0JEWlhKMGFXWnBZMkYwYVc5dUlFRjFkR2h2Y21sMGVURXpNREVHQTFVRUF3d3FRWEJ3YkdVZ2FWUjFibVZ6SUZOMGIzSmxJRU5sY25ScFptbGpZWFJwYjI0Z1FYVjBhRzl5YVhSNU1CNFhEVEE1TURZeE5USXlNRFUxTmxvWERURTBNRFl4TkRJeU1EVTFObG93WkRFak1DRUdBMVVFQXd3YVVIVnlZMmhoYzJWU1pXTmxhWEIwUTJWeWRHbG1hV05oZEdVeEd6QVpCZ05WQkFzTUVrRndjR3hsSUdsVWRXNWxjeUJUZEc5eVpURVRNQkVHQTFVRUNnd0tRWEJ3YkdVZ1NXNWpMakVMTUFrR0ExVUVCaE1DVlZNd2daOHdEUVlKS29aSWh2Y05BUUVCQlFBRGdZMEFNSUdKQW9HQkFNclJqRjJjdDRJclNkaVRDaGFJMGc4cHd2L2NtSHM4cC9Sd1YvcnQvOTFYS1ZoTmw0WElCaW1LalFRTmZnSHNEczZ5anUrK0RyS0pFN3VLc3BoTWRkS1lmRkU1ckdYc0FkQkVqQndSSXhleFRldngzSExFRkdBdDFtb0t4NTA5ZGh4dGlJZERnSnYyWWFWczQ5QjB1SnZOZHk2U01xTk5MSHNETHpEUzlvWkhBZ01CQUFHamNqQndNQXdHQTFVZEV3RUIvd1FDTUFBd0h3WURWUjBqQkJnd0ZvQVVOaDNvNHAyQzBnRVl0VEpyRHRkREM1RllRem93RGdZRFZSMFBBUUgvQkFRREFnZUFNQjBHQTFVZERnUVdCQlNwZzRQeUdVakZQaEpYQ0JUTXphTittVjhrOVRBUUJnb3Foa2lHOTJOa0JnVUJCQUlGQURBTkJna3Foa2lHOXcwQkFRVUZBQU9DQVFFQUVhU2JQanRtTjRDL0lCM1FFcEszMlJ4YWNDRFhkVlhBZVZSZVM1RmFaeGMrdDg4cFFQOTNCaUF4dmRXLzNlVFNNR1k1RmJlQVlMM2V0cVA1Z204d3JGb2pYMGlreVZSU3RRKy9BUTBLRWp0cUIwN2tMczlRVWU4Y3pSOFVHZmRNMUV1bVYvVWd2RGQ0TndOWXhMUU1nNFdUUWZna1FRVnk4R1had1ZIZ2JFL1VDNlk3MDUzcEdYQms1MU5QTTN3b3hoZDNnU1JMdlhqK2xvSHNTdGNURXFlOXBCRHBtRzUrc2s0dHcrR0szR01lRU41LytlMVFUOW5wL0tsMW5qK2FCdzdDMHhzeTBiRm5hQWQxY1NTNnhkb3J5L0NVdk02Z3RLc21uT09kcVRlc2JwMGJzOHNuNldxczBDOWRnY3hSSHVPTVoydG04bnBMVW03YXJnT1N6UT09IjsKCSJwdXJjaGFzZS1pbmZvIiA9ICJld29KSW05eWFXZHBibUZzTFhCMWNtTm9ZWE5sTFdSaGRHVXRjSE4wSWlBOUlDSXlNREV5TFRBM0xUTXdJREUzT2pBMU9qRXlJRUZ0WlhKcFkyRXZURzl6WDBGdVoyVnNaWE1pT3dvSkluVnVhWEYxWlMxcFpHVnVkR2xtYVdWeUlpQTlJQ0ptT0RBMk9HWXhNRFExTlRVd05XWmtNR1JqWlRjd01qSXdZbVJtTW1Vd01EUXlOMk5qTjJReklqc0tDU0p2Y21sbmFXNWhiQzEwY21GdWMyRmpkR2x2YmkxcFpDSWdQU0FpTVRBd01EQXdNREExTXpZNE5qVTNPQ0k3Q2draVluWnljeUlnUFNBaU1TNHdMakFpT3dvSkluUnlZVzV6WVdOMGFXOXVMV2xrSWlBOUlDSXhNREF3TURBd01EVXpOamcyTlRjNElqc0tDU0p4ZFdGdWRHbDBlU0lnUFNBaU1TSTdDZ2tpYjNKcFoybHVZV3d0Y0hWeVkyaGhjMlV0WkdGMFpTMXRjeUlnUFNBaU1UTTBNelk1TXpFeE1qYzFOeUk3Q2draWNISnZaSFZqZEMxcFpDSWdQU0FpWTI5dExtRjViMmR2TG5GaExteHBaMmgwYzNCbFpXUmxjaTUwWlhOMElqc0tDU0pwZEdWdExXbGtJaUE5SUNJMU5ETTNNelEwTnpFaU93b0pJbUpwWkNJZ1BTQWlZMjl0TG1GNWIyZHZMbkZoTG14cFoyaDBjM0JsWldSbGNpSTdDZ2tpY0hWeVkyaGhjMlV0WkdGMFpTMXRjeUlnUFNBaU1UTTBNelk1TXpFeE1qYzFOeUk3Q2draWNIVnlZMmhoYzJVdFpHRjBaU0lnUFNBaU1qQXhNaTB3Tnkwek1TQXdNRG93TlRveE1pQkZkR012UjAxVUlqc0tDU0p3ZFhKamFHRnpaUzFrWVhSbExYQnpkQ0lnUFNBaU1qQXhNaTB3Tnkwek1DQXhOem93TlRveE1pQkJiV1Z5YVdOaEwweHZjMTlCYm1kbGJHVnpJanNLQ1NKdmNtbG5hVzVoYkMxd2RYSmphR0Z6WlMxa1lYUmxJaUE5SUNJeU1ERXlMVEEzTFRNeElEQXdPakExT2pFeUlFVjBZeTlIVFZRaU93cDkiOwoJImVudmlyb25tZW50IiA9ICJTYW5kYm94IjsKCSJwb2QiID0gIjEwMCI7Cgkic2lnbmluZy1zdGF0dXMiID0gIjAiOwp9";

    /// <summary>
    /// Non-null exactly while a purchase is pending, which makes it the busy flag that BuyItem
    /// checks.
    /// </summary>
    private Action<PaymentResponse> activeCallback;
    /// <summary>
    /// Store id of the pending purchase that responses are matched against, or empty when nothing
    /// is pending.
    /// </summary>
    private string activeProductId;

    /// <summary>
    /// Returns whether the native request started. On false, nothing is recorded, so the caller can
    /// try again.
    /// </summary>
    protected abstract bool SendItemRequest(ItemInfo item);
    public abstract void Activate();
    public abstract void Deactivate();

    public PaymentMethod () : base ()
	{
        activeCallback = null;
        activeProductId = string.Empty;
	}
    
    //returns true if no other purchase is in progress and the sent item / callback is valid
    internal bool BuyItem(ItemInfo item, Action<PaymentResponse> callback)
    {
        bool didSucceedInStartingPurchase = false;
        // A second call while a purchase is pending returns false without contacting the store. A
        // null callback is refused too, so a pending purchase always has a callback to deliver to.
        if (activeCallback == null && callback != null) {
            didSucceedInStartingPurchase = SendItemRequest(item);
            // State is recorded only after SendItemRequest returns. A subclass that reported its
            // result synchronously inside SendItemRequest would reach CallbackResposne with no
            // callback set, and that result would be logged and lost.
            if (didSucceedInStartingPurchase) {
                activeCallback = callback;
                activeProductId = item.storeIdentifier;
            }
        }
        return didSucceedInStartingPurchase;
    }

    /// <summary>
    /// verify is passed through unchanged so the caller can attach it to a server request.
    /// </summary>
    protected void OnPurchaseSuccess(string productId, PaymentResponse.PurchaseVerification verify)
    {
        CallbackResposne(new PaymentResponse(PaymentResponse.Type.SUCCESSFUL, productId, verify));
    }

    protected void OnPurchaseFail(string productId)
    {
        CallbackResposne(new PaymentResponse(PaymentResponse.Type.FAILED, productId));
    }

    protected void OnPurchaseCancel(string productId)
    {
        CallbackResposne(new PaymentResponse(PaymentResponse.Type.CANCELLED, productId));
    }

    private void CallbackResposne(PaymentResponse resp)
    {
        // Example: pending id "a" and a response for "b" logs an error but keeps the callback. The
        // purchase stays pending, and BuyItem keeps refusing until a response for "a" arrives.
        if (activeCallback != null && resp.storeIdentifier == activeProductId) {
            activeCallback(resp);
            // Cleared after the callback runs. If the callback itself calls BuyItem, that call is
            // refused because activeCallback is still set at that point.
            activeCallback = null;
            activeProductId = string.Empty;
        } else {
            Debug.LogError("Purchase protocol failed.  Unexepected product ID or no callback assigned");
            if (activeCallback != null)
                Debug.Log("expected: " + activeProductId + ", got: " + resp.storeIdentifier);
        }
    }
}

//Object returned
public class PaymentResponse {
    /// <summary>
    /// Verification data from the store that the caller adds to an outgoing client request.
    /// </summary>
    public interface PurchaseVerification
    {
        void AppendVerificationToRequest(AyogoUnityClient.Request req);
    }

    public enum Type {
        SUCCESSFUL,
        CANCELLED,
        FAILED,
    }

    //default return for failing and on editor.
    public static bool inIOSSandbox = true;

    public PaymentResponse.PurchaseVerification verification;
    public PaymentResponse.Type type;
    public string storeIdentifier;
    /// <summary>
    /// verify defaults to null, which is how fail and cancel responses are built.
    /// </summary>
    public PaymentResponse(PaymentResponse.Type type_, string id, PaymentResponse.PurchaseVerification verify = null)
    {
		type = type_;
		storeIdentifier = id;
		verification = verify;
    }
}
