using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese;
using Plugin.Connectivity;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using Rg.Plugins.Popup.Extensions;
using SkiaSharp.Views.Forms;
using Rg.Plugins.Popup.Services;
using Chinese.Parts.Classes;
using Xamarin.Essentials;
using FormsGestures;
using Syncfusion.SfPdfViewer.XForms;
using P42.Utils;
using Chinese.Parts.CharacterDrawing.Controls;
using Xamarin.Essentials;
using System.Runtime.CompilerServices;
using Chinese.Parts.Classes.Histories;
using Chinese.Parts.Classes.StrokesOrder;
using Chinese.Parts.CharacterDrawing.ViewModels;
using System.Runtime.CompilerServices;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Chinese;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Diagrams;
using Pen = Syncfusion.Pdf.Graphics.PdfPen;
using Brushes = Syncfusion.Pdf.Graphics.PdfBrushes;
using Forms9Patch;
using Rectangle = Xamarin.Forms.Rectangle;


namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
    }
}
