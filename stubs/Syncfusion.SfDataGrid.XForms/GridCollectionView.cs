// Stand-in for the view that Syncfusion's SfDataGrid (Syncfusion.SfDataGrid.XForms) puts over its
// ItemsSource, which no registry here serves: it holds the records shown, filtered by Filter once
// RefreshFilter is called, and follows changes of an observable source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Syncfusion.SfDataGrid.XForms
{
    public class GridCollectionView
    {
        readonly IEnumerable source;
        readonly Action changed;
        readonly List<object> records = new List<object>();

        internal GridCollectionView(IEnumerable source, Action changed)
        {
            this.source = source;
            this.changed = changed;
            if (source is INotifyCollectionChanged notify)
            {
                notify.CollectionChanged += SourceCollectionChanged;
            }
            Build();
        }

        /// <summary>
        /// Keeps the records it returns true for; applied by RefreshFilter.
        /// </summary>
        public Predicate<object> Filter { get; set; }

        /// <summary>
        /// The records shown, in source order.
        /// </summary>
        public IReadOnlyList<object> Records => records;

        public void RefreshFilter()
        {
            Refresh();
        }

        public void Refresh()
        {
            Build();
            changed();
        }

        internal void Detach()
        {
            if (source is INotifyCollectionChanged notify)
            {
                notify.CollectionChanged -= SourceCollectionChanged;
            }
        }

        void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        void Build()
        {
            records.Clear();
            Predicate<object> filter = Filter;
            foreach (object item in source)
            {
                if (filter == null || filter(item))
                {
                    records.Add(item);
                }
            }
        }
    }
}
