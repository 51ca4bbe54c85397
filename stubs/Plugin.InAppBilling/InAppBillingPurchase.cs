// Stand-in for Plugin.InAppBilling's InAppBillingPurchase, which no registry here serves: a
// purchase as the store returns it.
using System;

namespace Plugin.InAppBilling
{
    public class InAppBillingPurchase
    {
        public string Id { get; set; }

        public string ProductId { get; set; }

        public string PurchaseToken { get; set; }

        public PurchaseState State { get; set; }

        public bool AutoRenewing { get; set; }

        public DateTime TransactionDateUtc { get; set; }

        // The kind of item bought, to list purchases by kind.
        internal ItemType ItemType { get; set; }
    }
}
