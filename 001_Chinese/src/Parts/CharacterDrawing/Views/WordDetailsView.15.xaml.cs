using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese;
using SkiaSharp;
using Syncfusion.XForms.ProgressBar;
using Syncfusion.XForms.EffectsView;
using Chinese.Parts.Classes;
using Chinese.Parts.CharacterDrawing.Controls;
using System.Runtime.CompilerServices;
using Chinese.Parts.Classes.Histories;
using Chinese.Parts.Classes.StrokesOrder;
using Chinese.Parts.CharacterDrawing.ViewModels;
using System.Runtime.CompilerServices;
using SkiaSharp;
using Xamarin.Forms;
using Chinese;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Diagrams;
using Syncfusion.RangeSlider.XForms;
using Rectangle = Xamarin.Forms.Rectangle;
using Syncfusion.XForms.TabView;


namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
    }
}
