// Stand-in for Microsoft.AppCenter.Analytics' Analytics, which no registry here serves. Events
// go nowhere; this records each one in Events.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        static readonly List<TrackedEvent> events = new List<TrackedEvent>();

        /// <summary>
        /// The events tracked, in order.
        /// </summary>
        public static IReadOnlyList<TrackedEvent> Events
        {
            get { lock (events) return events.ToArray(); }
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (events)
                events.Add(new TrackedEvent(name, properties));
        }
    }

    /// <summary>
    /// One event as the app tracked it.
    /// </summary>
    public class TrackedEvent
    {
        public TrackedEvent(string name, IDictionary<string, string> properties)
        {
            Name = name;
            Properties = properties == null ? null : new Dictionary<string, string>(properties);
        }

        public string Name { get; }

        public IReadOnlyDictionary<string, string> Properties { get; }
    }
}
