/*
 * Empty BoxView subclass; its distinct type is all it adds.
 */
using Xamarin.Forms;

namespace Chinese
{
    public class BoxViewKeyboardHeight : BoxView
    {
        public BoxViewKeyboardHeight()
        {

        }
    }
}
