// Stand-in for Microsoft.AppCenter's AppCenter, which no registry here serves. Starting sends
// nothing anywhere; this records the services asked for in StartedServices.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly List<Type> startedServices = new List<Type>();

        /// <summary>
        /// The app secret given to the last Start call.
        /// </summary>
        public static string AppSecret { get; private set; }

        /// <summary>
        /// The services started, in order.
        /// </summary>
        public static IReadOnlyList<Type> StartedServices
        {
            get { lock (startedServices) return startedServices.ToArray(); }
        }

        public static void Start(string appSecret, params Type[] services)
        {
            lock (startedServices)
            {
                AppSecret = appSecret;
                startedServices.AddRange(services);
            }
        }
    }
}
