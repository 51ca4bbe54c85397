// Stand-in for Plugin.InAppBilling's store connection, which no registry here serves. It answers
// as a store for an account that has paid for nothing: connecting works, the products asked for
// are listed, there are no purchases, and a purchase is declined as an invalid payment. Only a
// test's own call to SetPurchaseForTests gives the account a purchase. Every call is recorded in
// Calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public class InAppBillingImplementation
    {
        // Name and price of a product, by the end of its id; "sixmonthly" comes before
        // "monthly", which it ends with.
        static readonly (string Suffix, string Name, string Price)[] products =
        {
            ("sixmonthly", "Half-yearly", "$19.99"),
            ("monthly", "Monthly", "$4.99"),
            ("yearly", "Yearly", "$29.99"),
        };

        readonly object sync = new object();
        readonly List<string> calls = new List<string>();
        readonly List<InAppBillingPurchase> purchases = new List<InAppBillingPurchase>();

        /// <summary>
        /// The calls made, in order, e.g. "ConnectAsync(True)" or "PurchaseAsync(id, Subscription, )".
        /// </summary>
        public IReadOnlyList<string> Calls
        {
            get { lock (sync) return calls.ToArray(); }
        }

        /// <summary>
        /// For tests only: the account has paid for productId, so GetPurchasesAsync lists it and
        /// PurchaseAsync for it succeeds. Nothing in the host or the app may call this.
        /// </summary>
        public static InAppBillingPurchase SetPurchaseForTests(string productId, PurchaseState state = PurchaseState.Purchased)
        {
            var implementation = CrossInAppBilling.Current;
            lock (implementation.sync)
            {
                var purchase = new InAppBillingPurchase
                {
                    Id = "purchase-" + (implementation.purchases.Count + 1),
                    ProductId = productId,
                    PurchaseToken = Guid.NewGuid().ToString("N"),
                    State = state,
                    AutoRenewing = true,
                    TransactionDateUtc = DateTime.UtcNow,
                    ItemType = ItemType.Subscription,
                };
                implementation.purchases.Add(purchase);
                return purchase;
            }
        }

        /// <summary>
        /// For tests only: the account has paid for nothing again, and Calls is emptied.
        /// </summary>
        public static void ClearPurchasesForTests()
        {
            var implementation = CrossInAppBilling.Current;
            lock (implementation.sync)
            {
                implementation.purchases.Clear();
                implementation.calls.Clear();
            }
        }

        public Task<bool> ConnectAsync(bool enablePendingPurchases)
        {
            Record("ConnectAsync(" + enablePendingPurchases + ")");
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            Record("DisconnectAsync()");
            return Task.CompletedTask;
        }

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            Record("GetProductInfoAsync(" + itemType + ", " + string.Join(", ", productIds) + ")");
            var list = new List<InAppBillingProduct>();
            foreach (var productId in productIds)
            {
                var known = products.FirstOrDefault(x => productId.EndsWith(x.Suffix, StringComparison.OrdinalIgnoreCase));
                list.Add(new InAppBillingProduct
                {
                    ProductId = productId,
                    Name = known.Name ?? productId,
                    LocalizedPrice = known.Price ?? "$0.99",
                });
            }
            return Task.FromResult<IEnumerable<InAppBillingProduct>>(list);
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            Record("GetPurchasesAsync(" + itemType + ")");
            lock (sync)
                return Task.FromResult<IEnumerable<InAppBillingPurchase>>(purchases.Where(x => x.ItemType == itemType).ToList());
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload)
        {
            Record("PurchaseAsync(" + productId + ", " + itemType + ", " + payload + ")");
            InAppBillingPurchase purchase;
            lock (sync)
                purchase = purchases.FirstOrDefault(x => x.ProductId == productId && x.ItemType == itemType);
            if (purchase == null)
                return Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.PaymentInvalid));
            return Task.FromResult(purchase);
        }

        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken)
        {
            Record("AcknowledgePurchaseAsync(" + purchaseToken + ")");
            lock (sync)
                return Task.FromResult(purchases.Any(x => x.PurchaseToken == purchaseToken));
        }

        public Task<bool> FinishTransaction(InAppBillingPurchase purchase)
        {
            Record("FinishTransaction(" + purchase?.Id + ")");
            lock (sync)
                return Task.FromResult(purchases.Contains(purchase));
        }

        void Record(string call)
        {
            lock (sync)
                calls.Add(call);
        }
    }
}
