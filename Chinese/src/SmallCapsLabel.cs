/*
 * Subclasses Label without adding any members or behaviour of its own.
 */
using Xamarin.Forms;

namespace Chinese	
{
    public class SmallCapsLabel : Label
    {
        public SmallCapsLabel()
        {
        }
    }
}
