using Chinese.Proxy;
using Forms9Patch;
using Plugin.CrossPlatformTintedImage.Abstractions;
using Plugin.InAppBilling;
using SkiaSharp.Extended.Iconify;
using Syncfusion.SfListView.XForms;
using Syncfusion.XForms.ProgressBar;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;
using Chinese.Parts.Boutiques;
using Syncfusion.XForms.DataForm;
using Chinese.Parts.Classes;
using System.Timers;
using SkiaSharp;
using Plugin.Vibrate;
using FormsGestures;
using Plugin.Geolocator;
using Xamarin.Essentials;
using System.Windows;
using Newtonsoft.Json;
using P42.Utils;
using Syncfusion.XForms.RangeSlider;
using Microsoft.AppCenter.Crashes;
using Plugin.StoreReview;
using Rg.Plugins.Popup.Services;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
    }
}
