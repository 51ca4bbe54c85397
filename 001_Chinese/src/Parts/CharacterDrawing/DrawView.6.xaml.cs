using System.Runtime.CompilerServices;
using Xamarin.Forms;
using SkiaSharp;
using Xamarin.Forms.Xaml;
using Chinese.Parts.Classes;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
    }
}
