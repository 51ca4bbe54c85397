// Stand-in for Forms9Patch's BubblePopup (Forms9Patch), which no registry here serves: a modal
// popup opened for a target element (see PopupBase for how it shows).
using System;
using Xamarin.Forms;

namespace Forms9Patch
{
    public class BubblePopup : ModalPopup
    {
        public BubblePopup(VisualElement target) : base(target, TimeSpan.Zero)
        {
        }

        /// <summary>
        /// With a popAfter above zero the popup hides itself that long after it is shown.
        /// </summary>
        public BubblePopup(VisualElement target, TimeSpan popAfter) : base(target, popAfter)
        {
        }
    }
}
