// Stand-in for Forms9Patch's FlyoutPopup (Forms9Patch), which no registry here serves: a popup that
// slides in over the page (see PopupBase for how it shows).
using System;

namespace Forms9Patch
{
    public class FlyoutPopup : PopupBase
    {
        public FlyoutPopup() : base(null, TimeSpan.Zero)
        {
        }
    }
}
