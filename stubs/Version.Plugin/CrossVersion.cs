// Stand-in for Version.Plugin's CrossVersion, which no registry here serves: the app version the
// app asks for.
namespace Version.Plugin
{
    public static class CrossVersion
    {
        public static VersionImplementation Current { get; } = new VersionImplementation();
    }
}
