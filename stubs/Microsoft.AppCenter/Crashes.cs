// Stand-in for Microsoft.AppCenter.Crashes' Crashes, which no registry here serves. Errors go
// nowhere; this records each one in Errors. No session has crashed: there is no last crash report.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        static readonly List<TrackedError> errors = new List<TrackedError>();

        /// <summary>
        /// The errors tracked, in order.
        /// </summary>
        public static IReadOnlyList<TrackedError> Errors
        {
            get { lock (errors) return errors.ToArray(); }
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            lock (errors)
                errors.Add(new TrackedError(exception, properties));
        }

        public static Task<bool> HasCrashedInLastSessionAsync()
        {
            return Task.FromResult(false);
        }

        public static Task<ErrorReport> GetLastSessionCrashReportAsync()
        {
            return Task.FromResult<ErrorReport>(null);
        }
    }

    /// <summary>
    /// One error as the app tracked it.
    /// </summary>
    public class TrackedError
    {
        public TrackedError(Exception exception, IDictionary<string, string> properties)
        {
            Exception = exception;
            Properties = properties == null ? null : new Dictionary<string, string>(properties);
        }

        public Exception Exception { get; }

        public IReadOnlyDictionary<string, string> Properties { get; }
    }
}
