using System.Runtime.CompilerServices;
using Xamarin.Forms;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using P42.Utils;
using Chinese.Parts.Classes;
using FormsGestures;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
    }
}
