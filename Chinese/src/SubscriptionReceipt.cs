/*
 * Holds one store subscription purchase: its state, renewal flag, purchase and expiry times,
 * transaction and product ids, token and acknowledgement. Platform is worked out on each read,
 * "Apple" on iOS and "Google" on any other runtime. LastCheckDate starts at the creation time in
 * UTC.
 */
using System;
using Xamarin.Forms;
using Plugin.InAppBilling;

namespace Chinese
{
	public class SubscriptionReceipt
	{
		public string Platform => Device.RuntimePlatform == Device.iOS ? "Apple" : "Google";
		public Subscriptions Subscription { get; set; }

		public PurchaseState PurchaseState { get; set; }
		public bool IsAutoRenewing { get; set; }
		public DateTime PurchaseDate { get; set; }
		public DateTime OriginalPurchaseDate { get; set; }
		public DateTime ExpiresDate { get; set; }
		public string OriginalTransactionId { get; set; } = "";
		public string TransactionId { get; set; } = "";
		public string ProductId { get; set; } = "";
		public string Token { get; set; }
		public bool IsAcknowledged { get; set; }
		public DateTime LastCheckDate { get; set; } = DateTime.Now.ToUniversalTime();
		public string State { get; set; } = "Actif";
	}
}
