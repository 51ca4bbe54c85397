using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese;
using SkiaSharp;
using Chinese.Parts.Classes;
using System.Runtime.CompilerServices;
using System.Runtime.CompilerServices;
using SkiaSharp;
using Xamarin.Forms;
using Chinese;
using Rectangle = Xamarin.Forms.Rectangle;


namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
    }
}
