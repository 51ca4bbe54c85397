/*
 * Button subclass carrying an arbitrary, non-bindable Tag object.
 */
using Xamarin.Forms;

namespace Chinese
{
    public class TagButton : Button
    {
        public object Tag { get; set; }
    }
}
