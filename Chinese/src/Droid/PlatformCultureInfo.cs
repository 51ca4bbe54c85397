/*
 * Exposes the current thread's culture and UI culture for reading and setting, so a change affects
 * only the calling thread and not others.
 */
using Chinese.Interfaces;
using System.Globalization;
using System.Threading;

namespace Chinese.Droid
{
    public class PlatformCultureInfo : ICultureInfo
    {
        public CultureInfo CurrentCulture
        {
            get
            {
                return Thread.CurrentThread.CurrentCulture;
            }
            set
            {
                Thread.CurrentThread.CurrentCulture = value;
            }
        }

        public CultureInfo CurrentUICulture
        {
            get
            {
                return Thread.CurrentThread.CurrentUICulture;
            }
            set
            {
                Thread.CurrentThread.CurrentUICulture = value;
            }
        }
    }
}
