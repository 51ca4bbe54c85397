// Stand-in for Plugin.InAppBilling's InAppBillingPurchaseException, which no registry here
// serves: a purchase the store refused, and why.
using System;

namespace Plugin.InAppBilling
{
    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error)
            : base("The purchase failed: " + error + ".")
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }
}
