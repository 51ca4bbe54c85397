/*
 * Enumerates three icon styles: Normal, Dark and Light, in that order.
 */
namespace Chinese
{
    public enum AppIcon
    {
        Normal,
        Dark,
        Light
    }
}
