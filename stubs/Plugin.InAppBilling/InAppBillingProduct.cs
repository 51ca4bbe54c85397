// Stand-in for Plugin.InAppBilling's InAppBillingProduct, which no registry here serves: a
// product as the store lists it.
namespace Plugin.InAppBilling
{
    public class InAppBillingProduct
    {
        public string ProductId { get; set; }

        public string Name { get; set; }

        public string LocalizedPrice { get; set; }
    }
}
