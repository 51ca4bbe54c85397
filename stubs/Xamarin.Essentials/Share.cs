// Stand-in for Xamarin.Essentials' Share, which throws on this platform. A phone opens the share
// sheet; this keeps each request in Requests.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Share
    {
        static readonly List<ShareTextRequest> requests = new List<ShareTextRequest>();

        /// <summary>
        /// The share requests made, in order.
        /// </summary>
        public static IReadOnlyList<ShareTextRequest> Requests
        {
            get { lock (requests) return requests.ToArray(); }
        }

        public static Task RequestAsync(ShareTextRequest request)
        {
            lock (requests)
                requests.Add(request);
            return Task.CompletedTask;
        }
    }
}
