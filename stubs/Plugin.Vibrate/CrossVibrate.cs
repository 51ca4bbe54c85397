// Stand-in for Plugin.Vibrate's CrossVibrate, which no registry here serves: the vibrator the
// app asks for.
namespace Plugin.Vibrate
{
    public static class CrossVibrate
    {
        public static VibrateImplementation Current { get; } = new VibrateImplementation();
    }
}
