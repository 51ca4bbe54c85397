using System.Globalization;

namespace Chinese.Interfaces
{
    /// <summary>
    /// The device's culture. Droid/PlatformCultureInfo.cs implements it on Android.
    /// </summary>
    public interface ICultureInfo
    {
        CultureInfo CurrentCulture { get; set; }
        CultureInfo CurrentUICulture { get; set; }
    }
}
