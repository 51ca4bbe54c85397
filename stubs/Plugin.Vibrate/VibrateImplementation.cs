// Stand-in for Plugin.Vibrate's vibrator, which no registry here serves. A phone would vibrate;
// this records each request in Vibrations.
using System;
using System.Collections.Generic;

namespace Plugin.Vibrate
{
    public class VibrateImplementation
    {
        readonly List<TimeSpan> vibrations = new List<TimeSpan>();

        /// <summary>
        /// The length of each vibration asked for, in order.
        /// </summary>
        public IReadOnlyList<TimeSpan> Vibrations
        {
            get { lock (vibrations) return vibrations.ToArray(); }
        }

        public void Vibration(TimeSpan duration)
        {
            lock (vibrations)
                vibrations.Add(duration);
        }
    }
}
