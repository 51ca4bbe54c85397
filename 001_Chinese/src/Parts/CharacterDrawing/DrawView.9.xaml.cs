using Chinese.Proxy;
using Forms9Patch;
using Plugin.CrossPlatformTintedImage.Abstractions;
using Plugin.InAppBilling;
using SkiaSharp.Extended.Iconify;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Chinese.Parts.Boutiques;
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
using Syncfusion.SfChart.XForms;
using Microsoft.AppCenter.Crashes;
using Plugin.StoreReview;
using Rg.Plugins.Popup.Services;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
    }
}
