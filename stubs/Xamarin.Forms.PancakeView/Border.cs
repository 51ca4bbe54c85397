// Stand-in for PancakeView's Border (Xamarin.Forms.PancakeView), which no registry here serves:
// the colour and thickness of a PancakeView's border.
namespace Xamarin.Forms.PancakeView
{
    public class Border
    {
        public Color Color { get; set; }

        public int Thickness { get; set; }
    }
}
