// Stand-in for Microsoft.AppCenter.Crashes' ErrorReport, which no registry here serves: the
// report of a crash in an earlier session.
namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport
    {
        public Device Device { get; set; }

        public string StackTrace { get; set; }
    }
}
