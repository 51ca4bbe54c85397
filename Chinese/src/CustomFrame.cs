/*
 * Empty Frame subclass; its distinct type is all it adds.
 */
using Xamarin.Forms;

namespace Chinese {
    public class CustomFrame : Frame {
        public CustomFrame() {
        }
    }
}
