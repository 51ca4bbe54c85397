using Chinese.Proxy;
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
using Plugin.Geolocator;
using System.Windows;
using Newtonsoft.Json;
using Syncfusion.XForms.RangeSlider;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
    }
}
