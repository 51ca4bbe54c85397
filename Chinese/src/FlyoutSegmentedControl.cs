/*
 * A Forms9Patch SegmentedControl with an added plain Tag property that is not bindable and
 * defaults to null.
 */
using Xamarin.Forms;
using Forms9Patch;

namespace Chinese
{
    public class FlyoutSegmentedControl : SegmentedControl
    {
		public FlyoutSegmentedControl() { }

        public object Tag { get; set; } = null;
    }
}
