using Chinese.Proxy;
using Forms9Patch;
using Plugin.CrossPlatformTintedImage.Abstractions;
using SkiaSharp.Extended.Iconify;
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
using FormsGestures;
using Plugin.Geolocator;
using System.Windows;
using Newtonsoft.Json;
using P42.Utils;
using Syncfusion.SfChart.XForms;
using Syncfusion.XForms.RangeSlider;
using Rg.Plugins.Popup.Services;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
    }
}
