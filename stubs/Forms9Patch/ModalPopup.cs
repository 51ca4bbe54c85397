// Stand-in for Forms9Patch's ModalPopup (Forms9Patch), which no registry here serves: a popup
// shown over the page (see PopupBase for how it shows).
using System;
using Xamarin.Forms;

namespace Forms9Patch
{
    public class ModalPopup : PopupBase
    {
        public ModalPopup() : base(null, TimeSpan.Zero)
        {
        }

        protected ModalPopup(VisualElement target, TimeSpan popAfter) : base(target, popAfter)
        {
        }
    }
}
