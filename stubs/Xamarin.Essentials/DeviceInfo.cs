// Stand-in for Xamarin.Essentials' DeviceInfo, which throws on this platform: the plain values
// of a stand-in phone.
namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Model => "Stand-in phone";

        public static string Name => "Stand-in";

        public static System.Version Version => new System.Version(11, 0);
    }
}
