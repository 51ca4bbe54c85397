/*
 * Writes font sizes, corner radii and the chosen Chinese font into the shared
 * Application.Current.Resources dictionary, so anything that looks these keys up gets
 * platform-specific values. The constructor runs ChangeTheme at once. Each later call to
 * ChangeTheme overwrites the same keys and reads App.Settings.ChineseFont again.
 * Application.Current must exist before either is used.
 */
using System;

using Xamarin.Forms;

namespace Chinese.Classes
{
    public class ApplicationStyles
    {
        public ApplicationStyles()
        {
            ChangeTheme();
        }

        public void ChangeTheme()
        {
            
            // On iOS the title sizes follow the platform's named sizes, capped at 28. Other
            // platforms get fixed sizes, and only those platforms set cornerRadius and
            // groupCornerRadius.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Application.Current.Resources["titleFont"] = Math.Clamp(Device.GetNamedSize(NamedSize.Title, typeof(Label)), 0, 28);
                Application.Current.Resources["subtitleFont"] = Math.Clamp(Device.GetNamedSize(NamedSize.Subtitle, typeof(Label)), 0, 28);
            }
            else
            {
                Application.Current.Resources["titleFont"] = 28.0;
                Application.Current.Resources["subtitleFont"] = 22.0;
                Application.Current.Resources["cornerRadius"] = new CornerRadius(6, 6, 6, 6);
                Application.Current.Resources["groupCornerRadius"] = 6F;
            }

            Application.Current.Resources["chineseFont"] = App.Settings.ChineseFont;

            // diff shrinks only the large sizes, and only when the Chinese font is empty or
            // "Songti TC": by 4 points on iOS and 6 elsewhere.
            int diff = 0;
            if(App.Settings.ChineseFont == "" || App.Settings.ChineseFont== "Songti TC")
                diff = (Device.RuntimePlatform == Device.iOS) ? 4 : 6;

            // Each large size is the platform Large size times a factor, clamped to a ceiling,
            // then reduced by diff. For example, Large 20 on iOS with Songti TC gives min(120, 78)
            // - 4 = 74. Because diff is subtracted after the clamp, the result tops out at the
            // ceiling minus diff.
            Application.Current.Resources["xxxxxlargeFont"] = Math.Clamp(Device.GetNamedSize(NamedSize.Large, typeof(Label)) * 6, 0, 78) - diff;
            Application.Current.Resources["xxxxlargeFont"] = Math.Clamp(Device.GetNamedSize(NamedSize.Large, typeof(Label)) * 5, 0, 68) - diff;
            Application.Current.Resources["xxxlargeFont"] = Math.Clamp(Device.GetNamedSize(NamedSize.Large, typeof(Label)) * 4, 0, 58) - diff;
            Application.Current.Resources["xxlargeFont"] = Math.Clamp(Device.GetNamedSize(NamedSize.Large, typeof(Label)) * 3, 0, 42) - diff;
            Application.Current.Resources["xlargeFont"] = Math.Clamp(Device.GetNamedSize(NamedSize.Large, typeof(Label)) * 2, 0, 30) - diff;
            Application.Current.Resources["largeFont"] = Math.Clamp(Device.GetNamedSize(NamedSize.Large, typeof(Label)), 0, 28) - diff;
            Application.Current.Resources["mediumFont"] = Math.Clamp(Device.GetNamedSize(NamedSize.Medium, typeof(Label)), 0, 21);
            Application.Current.Resources["smallFont"] = Math.Clamp(Device.GetNamedSize(NamedSize.Small, typeof(Label)), 0, 17);
            Application.Current.Resources["microFont"] = Math.Clamp(Device.GetNamedSize(NamedSize.Micro, typeof(Label)), 0, 15);
            // extramicroFont and ultramicroFont take the same Micro size as microFont but with
            // lower caps, so they differ from it only when Micro exceeds 10 or 6.
            Application.Current.Resources["extramicroFont"] = Math.Clamp(Device.GetNamedSize(NamedSize.Micro, typeof(Label)), 0, 10);
            Application.Current.Resources["ultramicroFont"] = Math.Clamp(Device.GetNamedSize(NamedSize.Micro, typeof(Label)), 0, 6);

            // headerFont is read back from mediumFont, so it must be set after mediumFont. The
            // cast works because Math.Clamp on a double stores a double.
            Application.Current.Resources["headerFont"] = (double)Application.Current.Resources["mediumFont"] + 4;
            Application.Current.Resources["segmentFont"] = (Device.RuntimePlatform == Device.iOS) ? 13.0 : 16.0;
            Application.Current.Resources["countFont"] = 8.0;

            if (Environment.CurrentDirectory == "_never_POSSIBLE_")
            {
                new System.Globalization.ChineseLunisolarCalendar();
                new System.Globalization.HebrewCalendar();
                new System.Globalization.HijriCalendar();
                new System.Globalization.JapaneseCalendar();
                new System.Globalization.JapaneseLunisolarCalendar();
                new System.Globalization.KoreanCalendar();
                new System.Globalization.KoreanLunisolarCalendar();
                new System.Globalization.PersianCalendar();
                new System.Globalization.TaiwanCalendar();
                new System.Globalization.TaiwanLunisolarCalendar();
                new System.Globalization.ThaiBuddhistCalendar();
                new System.Globalization.UmAlQuraCalendar();
            }
        }
    }
}
