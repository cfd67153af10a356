// Stand-in for the phone's store (Google Play billing): it never charges; each purchase answers CANCELLED unless a test pre-pays it.
using System;
using System.Threading;

namespace Billing {
	public class PurchaseResult {
		public enum Status { PAID, CANCELLED, FAILED }
		public Status status;
		public string productId;
		public string receipt;   // null unless PAID
	}

	public static class BillingService {
		static string nextReceipt;

		public static bool IsAvailable { get { return true; } }

		/// <summary>
		/// Starts a purchase; the answer comes later on the main thread (through Engine.Post). Returns false, with no
		/// answer to come, for an empty product id or a null callback.
		/// </summary>
		public static bool RequestPurchase(string productId, Action<PurchaseResult> onResult) {
			if (string.IsNullOrEmpty(productId) || onResult == null) return false;
			string receipt = Interlocked.Exchange(ref nextReceipt, null);
			var result = new PurchaseResult {
				status = receipt != null ? PurchaseResult.Status.PAID : PurchaseResult.Status.CANCELLED,
				productId = productId,
				receipt = receipt,
			};
			UnityEngine.Engine.Post(() => onResult(result));
			return true;
		}

		/// <summary>Test use: the next RequestPurchase (only that one) answers PAID with this receipt.</summary>
		public static void PayNextPurchase(string receipt) {
			Volatile.Write(ref nextReceipt, receipt ?? string.Empty);
		}
	}
}
