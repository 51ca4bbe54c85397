// Stand-in for Badge.Plugin's CrossBadge, which no registry here serves: the app icon badge the
// app asks for.
namespace Badge.Plugin
{
    public static class CrossBadge
    {
        public static BadgeImplementation Current { get; } = new BadgeImplementation();
    }
}
