// Stand-in for Badge.Plugin's badge, which no registry here serves. A phone would show the
// number on the app icon; this keeps it in Count.
namespace Badge.Plugin
{
    public class BadgeImplementation
    {
        /// <summary>
        /// The number last set on the app icon; 0 shows none.
        /// </summary>
        public int Count { get; private set; }

        public void SetBadge(int badgeNumber)
        {
            Count = badgeNumber;
        }
    }
}
