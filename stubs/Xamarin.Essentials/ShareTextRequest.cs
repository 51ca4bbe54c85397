// Stand-in for Xamarin.Essentials' ShareTextRequest: text and an address to share.
using System.Drawing;

namespace Xamarin.Essentials
{
    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Uri { get; set; }

        public Rectangle PresentationSourceBounds { get; set; }
    }
}
