// Stand-in for Plugin.InAppBilling's CrossInAppBilling, which no registry here serves: the one
// billing connection the app asks for.
namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();
    }
}
