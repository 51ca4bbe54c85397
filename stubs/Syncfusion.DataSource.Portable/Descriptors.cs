// Stand-in for Syncfusion's sort and group descriptors (Syncfusion.DataSource.Portable), which no
// registry here serves: they name the property (or key selector) that DataSource sorts and
// groups by.
using System;

namespace Syncfusion.DataSource
{
    public enum ListSortDirection
    {
        Ascending,
        Descending
    }

    public enum LiveDataUpdateMode
    {
        Default,
        AllowDataShaping
    }

    public class SortDescriptor
    {
        public SortDescriptor()
        {
        }

        public SortDescriptor(string propertyName, ListSortDirection direction = ListSortDirection.Ascending)
        {
            PropertyName = propertyName;
            Direction = direction;
        }

        public string PropertyName { get; set; }

        public ListSortDirection Direction { get; set; }
    }

    public class GroupDescriptor
    {
        public GroupDescriptor()
        {
        }

        public GroupDescriptor(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; set; }

        /// <summary>When set, gives the group key of a record instead of the property value.</summary>
        public Func<object, object> KeySelector { get; set; }
    }
}
