// Stand-in for Syncfusion's GroupResult (Syncfusion.DataSource.Portable), which no registry here
// serves: one group built by DataSource, with its key, records and nested groups.
using System.Collections.Generic;

namespace Syncfusion.DataSource.Extensions
{
    public class GroupResult
    {
        internal GroupResult(object key, int level)
        {
            Key = key;
            Level = level;
        }

        public object Key { get; }

        /// <summary>Nesting depth: 1 for a top-level group.</summary>
        public int Level { get; }

        /// <summary>The group's records, those of its sub-groups included.</summary>
        public List<object> Items { get; internal set; } = new List<object>();

        public int Count => Items.Count;

        /// <summary>Groups of the next group descriptor; empty at the last level.</summary>
        public List<GroupResult> SubGroups { get; internal set; } = new List<GroupResult>();

        public override string ToString()
        {
            return Key?.ToString() ?? string.Empty;
        }
    }
}
