// Stand-in for Plugin.Connectivity.Abstractions' ConnectivityChangedEventArgs, which no registry
// here serves: the state after a network change.
using System;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}
