using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese;
using SkiaSharp;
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
using Rectangle = Xamarin.Forms.Rectangle;


namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
    }
}
