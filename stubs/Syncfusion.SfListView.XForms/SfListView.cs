// Stand-in for Syncfusion's SfListView (Syncfusion.SfListView.XForms), which no registry here
// serves: a view that hands its ItemsSource to a DataSource (which filters, sorts and groups it),
// builds one item view per line from its templates, lays them out in a scroll view, and keeps
// selection and swipes. Taps, swipes and drags that a user's finger would make are the public
// methods TapItem, SwipeItem and Drag; they raise the same events in the same order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Syncfusion.DataSource;
using Syncfusion.DataSource.Extensions;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null,
            propertyChanged: (b, o, n) => ((SfListView)b).DataSource.Source = (IEnumerable)n);

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null,
            propertyChanged: (b, o, n) => ((SfListView)b).RefreshView());

        public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfListView), null,
            propertyChanged: (b, o, n) => ((SfListView)b).RefreshView());

        public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(SfListView), null,
            propertyChanged: (b, o, n) => ((SfListView)b).RefreshView());

        public static readonly BindableProperty LeftSwipeTemplateProperty = BindableProperty.Create(nameof(LeftSwipeTemplate), typeof(DataTemplate), typeof(SfListView), null);

        public static readonly BindableProperty RightSwipeTemplateProperty = BindableProperty.Create(nameof(RightSwipeTemplate), typeof(DataTemplate), typeof(SfListView), null);

        public static readonly BindableProperty AllowSwipingProperty = BindableProperty.Create(nameof(AllowSwiping), typeof(bool), typeof(SfListView), false,
            propertyChanged: (b, o, n) => { if (!(bool)n) ((SfListView)b).ResetSwipe(false); });

        public static readonly BindableProperty SwipeThresholdProperty = BindableProperty.Create(nameof(SwipeThreshold), typeof(double), typeof(SfListView), 100d);

        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SfListView), SelectionMode.Single,
            propertyChanged: (b, o, n) => ((SfListView)b).OnSelectionModeChanged());

        public static readonly BindableProperty SelectionBackgroundColorProperty = BindableProperty.Create(nameof(SelectionBackgroundColor), typeof(Color), typeof(SfListView), Color.FromRgb(0xE4, 0xE4, 0xE4),
            propertyChanged: (b, o, n) => ((SfListView)b).UpdateSelectionBackground());

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfListView)b).OnSelectedItemChanged(n));

        public static readonly BindableProperty LayoutManagerProperty = BindableProperty.Create(nameof(LayoutManager), typeof(LayoutBase), typeof(SfListView), null,
            propertyChanged: (b, o, n) => ((SfListView)b).InvalidateItems());

        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(Orientation), typeof(SfListView), Orientation.Vertical,
            propertyChanged: (b, o, n) => ((SfListView)b).OnOrientationChanged());

        public static readonly BindableProperty ItemSizeProperty = BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfListView), 40d,
            propertyChanged: (b, o, n) => ((SfListView)b).InvalidateItems());

        public static readonly BindableProperty GroupHeaderSizeProperty = BindableProperty.Create(nameof(GroupHeaderSize), typeof(double), typeof(SfListView), 40d,
            propertyChanged: (b, o, n) => ((SfListView)b).InvalidateItems());

        public static readonly BindableProperty ItemSpacingProperty = BindableProperty.Create(nameof(ItemSpacing), typeof(Thickness), typeof(SfListView), new Thickness(0),
            propertyChanged: (b, o, n) => ((SfListView)b).InvalidateItems());

        public static readonly BindableProperty AutoFitModeProperty = BindableProperty.Create(nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), AutoFitMode.None,
            propertyChanged: (b, o, n) => ((SfListView)b).InvalidateItems());

        public static readonly BindableProperty AllowGroupExpandCollapseProperty = BindableProperty.Create(nameof(AllowGroupExpandCollapse), typeof(bool), typeof(SfListView), false,
            propertyChanged: (b, o, n) => ((SfListView)b).OnAllowGroupExpandCollapseChanged());

        /// <summary>
        /// In this stub IsStickyGroupHeader only stores its value and nothing reads it, so group
        /// headers scroll away with their records. In SfListView, the header of the group at the
        /// top stays pinned there while scrolling.
        /// </summary>
        public static readonly BindableProperty IsStickyGroupHeaderProperty = BindableProperty.Create(nameof(IsStickyGroupHeader), typeof(bool), typeof(SfListView), false);

        public static readonly BindableProperty IsScrollBarVisibleProperty = BindableProperty.Create(nameof(IsScrollBarVisible), typeof(bool), typeof(SfListView), true,
            propertyChanged: (b, o, n) => ((SfListView)b).UpdateScrollBars());

        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(SfListView), null);

        public static readonly BindableProperty TapCommandParameterProperty = BindableProperty.Create(nameof(TapCommandParameter), typeof(object), typeof(SfListView), null);

        private readonly VisualContainer container;
        private readonly HashSet<(object Key, int Level)> collapsedGroups = new HashSet<(object Key, int Level)>();
        private ItemGenerator itemGenerator;
        private bool syncingSelection;
        private bool swiping;

        public SfListView()
        {
            DataSource = new DataSource.DataSource();
            DataSource.Refreshed += (s, e) => UpdateLines(false);
            SelectedItems = new ObservableCollection<object>();
            SelectedItems.CollectionChanged += OnSelectedItemsChanged;
            itemGenerator = new ItemGenerator(this);
            container = new VisualContainer(this);
            ScrollView = new ExtendedScrollView { Content = container };
            ScrollView.Scrolled += (s, e) => container.UpdateAppearing();
            Content = ScrollView;
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;

        public event EventHandler<ItemAppearingEventArgs> ItemAppearing;

        public event EventHandler<SwipeStartedEventArgs> SwipeStarted;

        public event EventHandler<SwipingEventArgs> Swiping;

        public event EventHandler<SwipeEndedEventArgs> SwipeEnded;

        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        /// <summary>Filters, sorts and groups ItemsSource; its DisplayItems are what the list shows.</summary>
        public DataSource.DataSource DataSource { get; }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>Template of the records; a DataTemplateSelector chooses per record.</summary>
        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>Template of the line shown above all records, bound to the list's BindingContext.</summary>
        public DataTemplate HeaderTemplate
        {
            get => (DataTemplate)GetValue(HeaderTemplateProperty);
            set => SetValue(HeaderTemplateProperty, value);
        }

        /// <summary>Template of each group's header, bound to its GroupResult.</summary>
        public DataTemplate GroupHeaderTemplate
        {
            get => (DataTemplate)GetValue(GroupHeaderTemplateProperty);
            set => SetValue(GroupHeaderTemplateProperty, value);
        }

        /// <summary>Shown at the left of a record swiped to the right.</summary>
        public DataTemplate LeftSwipeTemplate
        {
            get => (DataTemplate)GetValue(LeftSwipeTemplateProperty);
            set => SetValue(LeftSwipeTemplateProperty, value);
        }

        /// <summary>Shown at the right of a record swiped to the left.</summary>
        public DataTemplate RightSwipeTemplate
        {
            get => (DataTemplate)GetValue(RightSwipeTemplateProperty);
            set => SetValue(RightSwipeTemplateProperty, value);
        }

        public bool AllowSwiping
        {
            get => (bool)GetValue(AllowSwipingProperty);
            set => SetValue(AllowSwipingProperty, value);
        }

        /// <summary>A swipe that ends short of this offset closes again.</summary>
        public double SwipeThreshold
        {
            get => (double)GetValue(SwipeThresholdProperty);
            set => SetValue(SwipeThresholdProperty, value);
        }

        public SelectionMode SelectionMode
        {
            get => (SelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        /// <summary>Background of the selected records' items.</summary>
        public Color SelectionBackgroundColor
        {
            get => (Color)GetValue(SelectionBackgroundColorProperty);
            set => SetValue(SelectionBackgroundColorProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public ObservableCollection<object> SelectedItems { get; }

        /// <summary>LinearLayout (one record per line, the default) or GridLayout.</summary>
        public LayoutBase LayoutManager
        {
            get => (LayoutBase)GetValue(LayoutManagerProperty);
            set => SetValue(LayoutManagerProperty, value);
        }

        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        /// <summary>Extent of a record along the scroll axis when AutoFitMode is None.</summary>
        public double ItemSize
        {
            get => (double)GetValue(ItemSizeProperty);
            set => SetValue(ItemSizeProperty, value);
        }

        public double GroupHeaderSize
        {
            get => (double)GetValue(GroupHeaderSizeProperty);
            set => SetValue(GroupHeaderSizeProperty, value);
        }

        /// <summary>Space around each record.</summary>
        public Thickness ItemSpacing
        {
            get => (Thickness)GetValue(ItemSpacingProperty);
            set => SetValue(ItemSpacingProperty, value);
        }

        public AutoFitMode AutoFitMode
        {
            get => (AutoFitMode)GetValue(AutoFitModeProperty);
            set => SetValue(AutoFitModeProperty, value);
        }

        /// <summary>When true, tapping a group header collapses or expands its group.</summary>
        public bool AllowGroupExpandCollapse
        {
            get => (bool)GetValue(AllowGroupExpandCollapseProperty);
            set => SetValue(AllowGroupExpandCollapseProperty, value);
        }

        public bool IsStickyGroupHeader
        {
            get => (bool)GetValue(IsStickyGroupHeaderProperty);
            set => SetValue(IsStickyGroupHeaderProperty, value);
        }

        public bool IsScrollBarVisible
        {
            get => (bool)GetValue(IsScrollBarVisibleProperty);
            set => SetValue(IsScrollBarVisibleProperty, value);
        }

        /// <summary>Run on a tap, with TapCommandParameter or else the ItemTappedEventArgs.</summary>
        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public object TapCommandParameter
        {
            get => GetValue(TapCommandParameterProperty);
            set => SetValue(TapCommandParameterProperty, value);
        }

        /// <summary>Makes the item views; setting it builds them again.</summary>
        public ItemGenerator ItemGenerator
        {
            get => itemGenerator;
            set
            {
                itemGenerator = value ?? new ItemGenerator(this);
                RefreshView();
            }
        }

        internal ExtendedScrollView ScrollView { get; }

        internal VisualContainer VisualContainer => container;

        internal int Columns => (LayoutManager ?? DefaultLayout).Columns;

        private static readonly LayoutBase DefaultLayout = new LinearLayout();

        /// <summary>Builds every item view again from the templates.</summary>
        public void RefreshView()
        {
            UpdateLines(true);
        }

        /// <summary>Scrolls to an offset along the scroll axis.</summary>
        public void ScrollTo(double offset, bool animated = false)
        {
            ScrollProgrammatically(offset, animated);
        }

        /// <summary>Scrolls so that the line of the given record (or group) is at the given position.</summary>
        public void ScrollTo(object item, ScrollToPosition position, bool animated = false)
        {
            var line = FindLine(item);
            if (line == null)
            {
                return;
            }
            var (offset, extent) = container.GetLineBounds(line);
            var viewport = Orientation == Orientation.Horizontal ? ScrollView.Width : ScrollView.Height;
            var current = container.CurrentScrollOffset;
            double target;
            switch (position)
            {
                case ScrollToPosition.Center:
                    target = offset - (viewport - extent) / 2;
                    break;
                case ScrollToPosition.End:
                    target = offset + extent - viewport;
                    break;
                case ScrollToPosition.MakeVisible:
                    if (viewport <= 0 || offset < current)
                    {
                        target = offset;
                    }
                    else if (offset + extent > current + viewport)
                    {
                        target = offset + extent - viewport;
                    }
                    else
                    {
                        return;
                    }
                    break;
                default:
                    target = offset;
                    break;
            }
            ScrollProgrammatically(target, animated);
        }

        /// <summary>Closes the record that is swiped open.</summary>
        public void ResetSwipe(bool animated = true)
        {
            // This stub ignores the animated argument and closes the swiped item at once.
            // SfListView can animate the item back to its place.
            swiping = false;
            container.CloseSwipe();
        }

        /// <summary>
        /// A finger's tap on the line of itemData (a record, a GroupResult, or null for the header):
        /// raises ItemTapped, runs TapCommand, then collapses/expands a group or updates the selection.
        /// Returns false when no such line is shown.
        /// </summary>
        public bool TapItem(object itemData)
        {
            var line = FindLine(itemData);
            if (line == null)
            {
                return false;
            }
            var (offset, extent) = container.GetLineBounds(line);
            var position = Orientation == Orientation.Horizontal
                ? new Point(offset + extent / 2 - container.CurrentScrollOffset, Height / 2)
                : new Point(Width / 2, offset + extent / 2 - container.CurrentScrollOffset);
            var args = new ItemTappedEventArgs(line.Data, line.Type, position);
            ItemTapped?.Invoke(this, args);
            var command = TapCommand;
            var parameter = TapCommandParameter ?? args;
            if (command?.CanExecute(parameter) == true)
            {
                command.Execute(parameter);
            }
            if (line.Type == ItemType.GroupHeader && line.Data is GroupResult group)
            {
                if (AllowGroupExpandCollapse && !collapsedGroups.Remove((group.Key, group.Level)))
                {
                    collapsedGroups.Add((group.Key, group.Level));
                }
                UpdateLines(false);
            }
            else if (line.Type == ItemType.Record)
            {
                SelectByTap(line.Data);
            }
            return true;
        }

        /// <summary>
        /// A finger's swipe of a record by offset: raises SwipeStarted (a handler may cancel),
        /// Swiping and SwipeEnded; the record then stays open at the ended offset if it reaches
        /// SwipeThreshold, with the swipe template beside it, until ResetSwipe.
        /// Returns false when swiping is off, the line is not a shown record, or the swipe stopped.
        /// </summary>
        public bool SwipeItem(object itemData, SwipeDirection direction, double offset)
        {
            var line = FindLine(itemData);
            if (!AllowSwiping || line == null || line.Type != ItemType.Record)
            {
                return false;
            }
            ResetSwipe(false);
            var index = DataSource.DisplayItems.IndexOf(line.Data);
            var started = new SwipeStartedEventArgs(line.Data, index, direction);
            SwipeStarted?.Invoke(this, started);
            if (started.Cancel)
            {
                return false;
            }
            swiping = true;
            Swiping?.Invoke(this, new SwipingEventArgs(line.Data, index, direction, offset));
            if (!swiping)
            {
                // A handler reset the swipe while the finger was moving.
                return false;
            }
            var ended = new SwipeEndedEventArgs(line.Data, index, direction, offset);
            SwipeEnded?.Invoke(this, ended);
            if (!swiping)
            {
                return true;
            }
            swiping = false;
            if (ended.SwipeOffset > 0 && ended.SwipeOffset >= SwipeThreshold)
            {
                var template = direction == SwipeDirection.Right ? LeftSwipeTemplate : RightSwipeTemplate;
                container.OpenSwipe(line, template == null ? null : CreateView(template, line.Data), direction, ended.SwipeOffset);
            }
            return true;
        }

        /// <summary>A finger's drag of the list by distance along its scroll axis: Dragging, then Idle.</summary>
        public void Drag(double distance)
        {
            ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(ScrollState.Dragging));
            ScrollToOffset(container.CurrentScrollOffset + distance, false);
            ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(ScrollState.Idle));
        }

        internal void RaiseItemAppearing(object itemData)
        {
            ItemAppearing?.Invoke(this, new ItemAppearingEventArgs(itemData));
        }

        private void ScrollProgrammatically(double offset, bool animated)
        {
            ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(ScrollState.Programmatic));
            ScrollToOffset(offset, animated);
            ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(ScrollState.Idle));
        }

        private void ScrollToOffset(double offset, bool animated)
        {
            offset = Math.Max(0, offset);
            if (Orientation == Orientation.Horizontal)
            {
                ScrollView.ScrollToAsync(offset, ScrollView.ScrollY, animated);
            }
            else
            {
                ScrollView.ScrollToAsync(ScrollView.ScrollX, offset, animated);
            }
        }

        private void SelectByTap(object data)
        {
            var removed = new List<object>();
            var added = new List<object>();
            var isSelected = SelectedItems.Contains(data);
            switch (SelectionMode)
            {
                case SelectionMode.None:
                    return;
                case SelectionMode.Single:
                    if (isSelected)
                    {
                        return;
                    }
                    removed.AddRange(SelectedItems);
                    added.Add(data);
                    break;
                case SelectionMode.SingleDeselect:
                    if (isSelected)
                    {
                        removed.Add(data);
                    }
                    else
                    {
                        removed.AddRange(SelectedItems);
                        added.Add(data);
                    }
                    break;
                case SelectionMode.Multiple:
                    if (isSelected)
                    {
                        removed.Add(data);
                    }
                    else
                    {
                        added.Add(data);
                    }
                    break;
            }
            syncingSelection = true;
            try
            {
                foreach (var item in removed)
                {
                    SelectedItems.Remove(item);
                }
                foreach (var item in added)
                {
                    SelectedItems.Add(item);
                }
                SelectedItem = added.Count > 0 ? added[0] : SelectedItems.LastOrDefault();
            }
            finally
            {
                syncingSelection = false;
            }
            UpdateSelectionBackground();
            SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs(added, removed));
        }

        private void OnSelectedItemChanged(object newValue)
        {
            if (syncingSelection)
            {
                return;
            }
            syncingSelection = true;
            try
            {
                if (newValue == null)
                {
                    SelectedItems.Clear();
                }
                else if (SelectionMode == SelectionMode.Multiple)
                {
                    if (!SelectedItems.Contains(newValue))
                    {
                        SelectedItems.Add(newValue);
                    }
                }
                else
                {
                    SelectedItems.Clear();
                    SelectedItems.Add(newValue);
                }
            }
            finally
            {
                syncingSelection = false;
            }
            UpdateSelectionBackground();
        }

        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (syncingSelection)
            {
                return;
            }
            syncingSelection = true;
            try
            {
                if (SelectedItem != null && !SelectedItems.Contains(SelectedItem))
                {
                    SelectedItem = SelectedItems.LastOrDefault();
                }
            }
            finally
            {
                syncingSelection = false;
            }
            UpdateSelectionBackground();
        }

        private void OnSelectionModeChanged()
        {
            if (SelectionMode == SelectionMode.None)
            {
                SelectedItem = null;
                SelectedItems.Clear();
            }
            else if (SelectionMode != SelectionMode.Multiple && SelectedItems.Count > 1)
            {
                var keep = SelectedItem ?? SelectedItems.Last();
                SelectedItems.Clear();
                SelectedItems.Add(keep);
                SelectedItem = keep;
            }
        }

        private void UpdateSelectionBackground()
        {
            if (container == null)
            {
                return;
            }
            foreach (var line in container.Lines)
            {
                if (line.Type == ItemType.Record)
                {
                    line.Item.BackgroundColor = SelectedItems.Contains(line.Data) ? SelectionBackgroundColor : Color.Default;
                }
            }
        }

        private void OnOrientationChanged()
        {
            ScrollView.Orientation = Orientation == Orientation.Horizontal ? ScrollOrientation.Horizontal : ScrollOrientation.Vertical;
            RefreshView();
        }

        private void OnAllowGroupExpandCollapseChanged()
        {
            if (!AllowGroupExpandCollapse && collapsedGroups.Count > 0)
            {
                collapsedGroups.Clear();
                UpdateLines(false);
            }
        }

        private void UpdateScrollBars()
        {
            var visibility = IsScrollBarVisible ? ScrollBarVisibility.Default : ScrollBarVisibility.Never;
            ScrollView.VerticalScrollBarVisibility = visibility;
            ScrollView.HorizontalScrollBarVisibility = visibility;
        }

        private void InvalidateItems()
        {
            container?.Rearrange();
        }

        private Line FindLine(object itemData)
        {
            foreach (var line in container.Lines)
            {
                if (line.Type == ItemType.Header)
                {
                    if (itemData == null)
                    {
                        return line;
                    }
                }
                else if (line.Type == ItemType.GroupHeader && itemData is GroupResult group && line.Data is GroupResult shown)
                {
                    if (Equals(group.Key, shown.Key) && group.Level == shown.Level)
                    {
                        return line;
                    }
                }
                else if (itemData != null && Equals(line.Data, itemData))
                {
                    return line;
                }
            }
            return null;
        }

        /// <summary>
        /// Makes the lines from DataSource.DisplayItems: the header, then each group header and the
        /// records of expanded groups. Item views of records and headers already shown are kept,
        /// unless rebuild is set.
        /// </summary>
        private void UpdateLines(bool rebuild)
        {
            if (container == null)
            {
                return;
            }
            var old = new Dictionary<object, ListViewItem>();
            if (!rebuild)
            {
                foreach (var line in container.Lines)
                {
                    var key = LineKey(line.Type, line.Data);
                    if (key != null && !old.ContainsKey(key))
                    {
                        old[key] = line.Item;
                    }
                }
            }
            // This stub builds a ListViewItem and a template view for every shown line. SfListView
            // virtualizes instead: it creates item views only for the lines near the viewport and
            // reuses them while scrolling.
            var lines = new List<Line>();
            if (HeaderTemplate != null)
            {
                lines.Add(MakeLine(old, lines.Count, ItemType.Header, null, HeaderTemplate));
            }
            int hiddenBelowLevel = int.MaxValue;
            foreach (var data in DataSource.DisplayItems)
            {
                if (data is GroupResult group)
                {
                    if (group.Level > hiddenBelowLevel)
                    {
                        continue;
                    }
                    hiddenBelowLevel = collapsedGroups.Contains((group.Key, group.Level)) ? group.Level : int.MaxValue;
                    lines.Add(MakeLine(old, lines.Count, ItemType.GroupHeader, group, GroupHeaderTemplate));
                }
                else if (hiddenBelowLevel == int.MaxValue)
                {
                    lines.Add(MakeLine(old, lines.Count, ItemType.Record, data, ItemTemplate));
                }
            }
            container.SetLines(lines);
            UpdateSelectionBackground();
        }

        private static object LineKey(ItemType type, object data)
        {
            switch (type)
            {
                case ItemType.Header:
                    return typeof(HeaderItem);
                case ItemType.GroupHeader:
                    // Groups are built anew on each refresh; a header is kept by its key and level.
                    var group = (GroupResult)data;
                    return (group.Key ?? typeof(GroupResult), group.Level);
                default:
                    return data;
            }
        }

        private Line MakeLine(Dictionary<object, ListViewItem> old, int index, ItemType type, object data, DataTemplate template)
        {
            var key = LineKey(type, data);
            if (key != null && old.TryGetValue(key, out var item))
            {
                old.Remove(key);
                if (type == ItemType.GroupHeader)
                {
                    item.BindingContext = data;
                }
            }
            else
            {
                item = itemGenerator.CreateListViewItem(index, type, data);
                item.Content = CreateView(template, data, type);
                if (type != ItemType.Header)
                {
                    item.BindingContext = data;
                }
            }
            return new Line(item, type, data);
        }

        /// <summary>The view of a template for the data; without a template, a label showing it.</summary>
        private View CreateView(DataTemplate template, object data, ItemType type = ItemType.Record)
        {
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(data, this);
            }
            if (template == null)
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, type == ItemType.GroupHeader ? nameof(GroupResult.Key) : ".");
                return label;
            }
            var content = template.CreateContent();
            return content is ViewCell cell ? cell.View : content as View;
        }
    }
}
