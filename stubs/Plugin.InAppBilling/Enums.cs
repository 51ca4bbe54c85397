// Stand-in for Plugin.InAppBilling's enums, which no registry here serves.
namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription,
    }

    public enum PurchaseState
    {
        Purchased,
        Purchasing,
        Restored,
        FreeTrial,
        PaymentPending,
        Unknown,
    }

    public enum PurchaseError
    {
        AlreadyOwned,
        PaymentInvalid,
    }
}
