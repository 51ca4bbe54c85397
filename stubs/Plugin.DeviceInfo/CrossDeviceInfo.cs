// Stand-in for Plugin.DeviceInfo's CrossDeviceInfo, which no registry here serves: the device
// description the app asks for.
namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }
}
