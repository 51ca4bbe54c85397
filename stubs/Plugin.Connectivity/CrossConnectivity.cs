// Stand-in for Plugin.Connectivity's CrossConnectivity, which no registry here serves: the
// network state the app asks for.
namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }
}
