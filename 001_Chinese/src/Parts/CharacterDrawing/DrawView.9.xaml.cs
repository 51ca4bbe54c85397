using Chinese.Proxy;
using Plugin.InAppBilling;
using Syncfusion.SfDataGrid.XForms;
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
using Plugin.Geolocator;
using Xamarin.Essentials;
using System.Windows;
using Newtonsoft.Json;
using Syncfusion.SfChart.XForms;
using Syncfusion.XForms.RangeSlider;
using Microsoft.AppCenter.Crashes;
using Plugin.StoreReview;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
    }
}
