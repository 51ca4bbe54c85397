// Stand-in for Plugin.DeviceInfo's device description, which no registry here serves: the plain
// values of a stand-in phone.
namespace Plugin.DeviceInfo
{
    public class DeviceInfoImplementation
    {
        public string Model => "Stand-in phone";
    }
}
