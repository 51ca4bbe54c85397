// Stand-in for the Android head's Chinese.Droid.MainActivity (src/Droid, which needs
// Xamarin.Android and is not built here), for the one member shared files call. A phone asks the
// user for storage permission; this counts the requests in PermissionRequests.
using System.Threading;

namespace Chinese.Droid
{
    public class MainActivity
    {
        int permissionRequests;

        public static MainActivity Instance { get; } = new MainActivity();

        /// <summary>
        /// How many times the app asked for storage permission.
        /// </summary>
        public int PermissionRequests => permissionRequests;

        public void RequestPermissions()
        {
            Interlocked.Increment(ref permissionRequests);
        }
    }
}
