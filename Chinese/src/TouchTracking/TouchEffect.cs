using Xamarin.Forms;

namespace TouchTracking
{
    /// <summary>
    /// Reports the fingers touching the element it is attached to. The platform effect exported
    /// as "Chinese.TouchEffect" calls OnTouchAction for each touch.
    /// </summary>
    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        public TouchEffect() : base("Chinese.TouchEffect")
        {
        }

        /// <summary>
        /// Keeps reporting a touch to this element after the finger leaves it.
        /// </summary>
        public bool Capture { get; set; }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }
    }
}
