// Stand-in for Version.Plugin's version reader, which no registry here serves. A phone reports
// the installed package's version; here that is the version of the program that runs the app.
using System.Reflection;

namespace Version.Plugin
{
    public class VersionImplementation
    {
        public string Version => Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0.0.0";
    }
}
