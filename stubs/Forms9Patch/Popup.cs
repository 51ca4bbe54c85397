// Stand-in for Forms9Patch's Popup (Forms9Patch), which no registry here serves: the platform
// passes its back button to the popups first.
using System;

namespace Forms9Patch
{
    public static class Popup
    {
        /// <summary>
        /// Gives a back press to the popup on top. Returns true when a popup is visible: it took
        /// the press (and is cancelled if CloseWhenBackgroundIsClicked). Returns false when no
        /// popup is visible: backPressedHandler is not run here, the caller does its own back
        /// handling.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var popup = PopupBase.TopPopup;
            if (popup == null)
                return false;
            if (popup.CloseWhenBackgroundIsClicked)
                popup.Cancel();
            return true;
        }
    }
}
