// Stand-in for Syncfusion's DataSource (Syncfusion.DataSource.Portable), which no registry here
// serves: it takes a source collection and really filters, sorts and groups it into Items,
// DisplayItems and Groups, again whenever the source, the descriptors or (with data shaping)
// an item changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Syncfusion.DataSource.Extensions;

[assembly: InternalsVisibleTo("Syncfusion.SfListView.XForms")]

namespace Syncfusion.DataSource
{
    public class DataSource : INotifyPropertyChanged, IDisposable
    {
        private IEnumerable source;
        private LiveDataUpdateMode liveDataUpdateMode;
        private readonly List<INotifyPropertyChanged> watchedItems = new List<INotifyPropertyChanged>();
        private bool holdRefreshed;

        public DataSource()
        {
            SortDescriptors = new ObservableCollection<SortDescriptor>();
            GroupDescriptors = new ObservableCollection<GroupDescriptor>();
            SortDescriptors.CollectionChanged += (s, e) => Refresh();
            GroupDescriptors.CollectionChanged += (s, e) => Refresh();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised after Items, DisplayItems and Groups were built again.</summary>
        internal event EventHandler Refreshed;

        /// <summary>The collection the records come from.</summary>
        public IEnumerable Source
        {
            get => source;
            set
            {
                if (ReferenceEquals(source, value))
                {
                    return;
                }
                if (source is INotifyCollectionChanged oldCollection)
                {
                    oldCollection.CollectionChanged -= OnSourceCollectionChanged;
                }
                source = value;
                if (source is INotifyCollectionChanged newCollection)
                {
                    newCollection.CollectionChanged += OnSourceCollectionChanged;
                }
                OnPropertyChanged(nameof(Source));
                Refresh();
            }
        }

        public ObservableCollection<SortDescriptor> SortDescriptors { get; }

        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; }

        /// <summary>Kept records answer true; applied by RefreshFilter and every later refresh.</summary>
        public Predicate<object> Filter { get; set; }

        /// <summary>With AllowDataShaping, a change of an item's property sorts, groups and filters again.</summary>
        public LiveDataUpdateMode LiveDataUpdateMode
        {
            get => liveDataUpdateMode;
            set
            {
                liveDataUpdateMode = value;
                WatchItems();
                OnPropertyChanged(nameof(LiveDataUpdateMode));
            }
        }

        /// <summary>Every record of the source, sorted and in group order, filter not applied.</summary>
        public List<object> Items { get; private set; } = new List<object>();

        /// <summary>What is shown, in display order: each group (a GroupResult) followed by its
        /// sub-groups or records; only the records when there is no grouping. Filter applied.</summary>
        public List<object> DisplayItems { get; private set; } = new List<object>();

        /// <summary>Top-level groups of DisplayItems (empty when there is no group descriptor).</summary>
        public List<GroupResult> Groups { get; private set; } = new List<GroupResult>();

        /// <summary>Sorts, groups and filters the source again.</summary>
        public void Refresh()
        {
            var records = source?.Cast<object>().ToList() ?? new List<object>();
            var sorted = Sort(records);
            if (GroupDescriptors.Count > 0)
            {
                // Records take the order of their groups, keeping the sort order inside a group.
                Items = Flatten(BuildGroups(sorted, 0));
            }
            else
            {
                Items = sorted;
            }
            WatchItems();
            RefreshFilter();
        }

        public Task RefreshAsync()
        {
            Refresh();
            return Task.CompletedTask;
        }

        /// <summary>Applies the current filter to Items and builds the groups of what is left.</summary>
        public void RefreshFilter()
        {
            var filter = Filter;
            var records = filter == null ? new List<object>(Items) : Items.Where(x => filter(x)).ToList();
            if (GroupDescriptors.Count > 0)
            {
                Groups = BuildGroups(records, 0);
                var display = new List<object>();
                AddDisplayItems(display, Groups);
                DisplayItems = display;
            }
            else
            {
                Groups = new List<GroupResult>();
                DisplayItems = records;
            }
            OnPropertyChanged(nameof(DisplayItems));
            OnPropertyChanged(nameof(Groups));
            if (!holdRefreshed)
            {
                Refreshed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            Source = null;
            LiveDataUpdateMode = LiveDataUpdateMode.Default;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change that can move the record (or hide it) shapes the data again, and the
            // list hears of it only when what it shows changed: its rows are not built again.
            var name = e.PropertyName;
            if (string.IsNullOrEmpty(name)
                || Filter != null
                || SortDescriptors.Any(x => IsOnPath(x.PropertyName, name))
                || GroupDescriptors.Any(x => x.KeySelector != null || IsOnPath(x.PropertyName, name)))
            {
                var shown = DisplayItems;
                holdRefreshed = true;
                try
                {
                    Refresh();
                }
                finally
                {
                    holdRefreshed = false;
                }
                if (!shown.SequenceEqual(DisplayItems, ShownComparer.Instance))
                {
                    Refreshed?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Records are the same line when they are the same object, groups when their key, level and size are.</summary>
        private sealed class ShownComparer : IEqualityComparer<object>
        {
            public static readonly ShownComparer Instance = new ShownComparer();

            public new bool Equals(object x, object y)
            {
                return x is GroupResult a && y is GroupResult b
                    ? object.Equals(a.Key, b.Key) && a.Level == b.Level && a.Items.Count == b.Items.Count
                    : ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return 0;
            }
        }

        private static bool IsOnPath(string path, string propertyName)
        {
            return path != null && (path == propertyName || path.StartsWith(propertyName + ".", StringComparison.Ordinal));
        }

        private void WatchItems()
        {
            foreach (var item in watchedItems)
            {
                item.PropertyChanged -= OnItemPropertyChanged;
            }
            watchedItems.Clear();
            if (liveDataUpdateMode != LiveDataUpdateMode.AllowDataShaping)
            {
                return;
            }
            foreach (var item in Items.OfType<INotifyPropertyChanged>())
            {
                item.PropertyChanged += OnItemPropertyChanged;
                watchedItems.Add(item);
            }
        }

        private List<object> Sort(List<object> records)
        {
            if (SortDescriptors.Count == 0)
            {
                return records;
            }
            IOrderedEnumerable<object> ordered = null;
            foreach (var descriptor in SortDescriptors)
            {
                var d = descriptor;
                Func<object, object> key = x => PropertyReader.Read(x, d.PropertyName);
                IComparer<object> comparer = KeyComparer.Instance;
                if (ordered == null)
                {
                    ordered = d.Direction == ListSortDirection.Ascending ? records.OrderBy(key, comparer) : records.OrderByDescending(key, comparer);
                }
                else
                {
                    ordered = d.Direction == ListSortDirection.Ascending ? ordered.ThenBy(key, comparer) : ordered.ThenByDescending(key, comparer);
                }
            }
            return ordered.ToList();
        }

        /// <summary>
        /// Groups records by the descriptor at depth. Groups come in the order their first record
        /// comes, so a sort descriptor on the same property orders the groups too.
        /// </summary>
        private List<GroupResult> BuildGroups(IEnumerable<object> records, int depth)
        {
            var descriptor = GroupDescriptors[depth];
            var groups = new List<GroupResult>();
            var byKey = new Dictionary<object, GroupResult>();
            GroupResult nullGroup = null;
            foreach (var record in records)
            {
                var key = descriptor.KeySelector != null ? descriptor.KeySelector(record) : PropertyReader.Read(record, descriptor.PropertyName);
                GroupResult group;
                if (key == null)
                {
                    group = nullGroup ??= AddGroup(groups, null, depth);
                }
                else if (!byKey.TryGetValue(key, out group))
                {
                    group = AddGroup(groups, key, depth);
                    byKey[key] = group;
                }
                group.Items.Add(record);
            }

            if (depth + 1 < GroupDescriptors.Count)
            {
                foreach (var group in groups)
                {
                    group.SubGroups = BuildGroups(group.Items, depth + 1);
                    group.Items = Flatten(group.SubGroups);
                }
            }
            return groups;
        }

        private static void AddDisplayItems(List<object> display, List<GroupResult> groups)
        {
            foreach (var group in groups)
            {
                display.Add(group);
                if (group.SubGroups.Count > 0)
                {
                    AddDisplayItems(display, group.SubGroups);
                }
                else
                {
                    display.AddRange(group.Items);
                }
            }
        }

        private static GroupResult AddGroup(List<GroupResult> groups, object key, int depth)
        {
            var group = new GroupResult(key, depth + 1);
            groups.Add(group);
            return group;
        }

        private static List<object> Flatten(IEnumerable<GroupResult> groups)
        {
            return groups.SelectMany(x => x.Items).ToList();
        }
    }
}
