using System.Collections.Generic;

namespace Chinese.Interfaces
{
    /// <summary>
    /// Services of the platform the app runs on (screen, theme, files, notifications, store).
    /// Droid/PlatformSpecific.cs implements it on Android.
    /// </summary>
    public interface IPlatformSpecific
    {
        double BottomNavifationBarHeight();
        bool HasNotch();
        Theme GetTheme();
        double ScreenWidth();
        double ScreenHeight();
        double WindowWidth();
        double WindowHeight();
        void DisableSleep(bool disable);
        void OpenApp(string path);
        bool CheckAppExists(string path);
        bool IsSimulator();
        void RegisterNotification(string id, long time, string title, string body);
        void UnregisterNotification();
        string LoadFile(string data);
        void SaveFile(string file, string data);
        void DeleteFile(string file);
        SortedDictionary<string, object> DecodeAppStoreToken(string token);
        void RateApp();
        void OpenAppSettings();
    }
}
