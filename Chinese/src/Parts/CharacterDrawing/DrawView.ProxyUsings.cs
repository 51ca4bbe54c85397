using Chinese.Proxy;
using Xamarin.Forms;
using Chinese.Parts.Classes;
using System.Timers;
using SkiaSharp;
using System.Windows;
using Newtonsoft.Json;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
    }
}
