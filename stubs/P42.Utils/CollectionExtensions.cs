// Stand-in for P42.Utils' collection extensions (P42.Utils), which no registry here serves.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace P42.Utils
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds the items at the end, in order (one Add, and one change notification, per item).
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }
    }
}
