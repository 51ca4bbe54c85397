// Stand-in for Microsoft.AppCenter's Device, which no registry here serves: the device described
// in a crash report.
namespace Microsoft.AppCenter
{
    public class Device
    {
        public string AppVersion { get; set; }

        public string Model { get; set; }

        public string OsVersion { get; set; }
    }
}
