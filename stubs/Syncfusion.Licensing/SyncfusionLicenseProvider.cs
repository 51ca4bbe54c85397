// Stand-in for Syncfusion's licence registration (Syncfusion.Licensing), which no registry here
// serves: it keeps the key it is given and checks nothing.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>The last key registered.</summary>
        public static string LicenseKey { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            LicenseKey = licenseKey;
        }
    }
}
