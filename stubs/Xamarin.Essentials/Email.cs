// Stand-in for Xamarin.Essentials' Email, which throws on this platform. A phone opens a mail
// composer; this keeps each composed message in Composed.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Email
    {
        static readonly List<EmailMessage> composed = new List<EmailMessage>();

        /// <summary>
        /// The messages composed, in order.
        /// </summary>
        public static IReadOnlyList<EmailMessage> Composed
        {
            get { lock (composed) return composed.ToArray(); }
        }

        public static Task ComposeAsync(EmailMessage message)
        {
            lock (composed)
                composed.Add(message);
            return Task.CompletedTask;
        }
    }
}
