using Chinese.Proxy;
using Xamarin.Forms;
using Chinese.Parts.Boutiques;
using Chinese.Parts.Classes;
using System.Timers;
using SkiaSharp;
using Plugin.Geolocator;
using System.Windows;
using Newtonsoft.Json;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
    }
}
