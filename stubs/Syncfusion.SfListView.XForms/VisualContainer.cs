// Stand-in for the inner views of Syncfusion's SfListView (Syncfusion.SfListView.XForms), which no
// registry here serves: the scroll view of the list and the container that lays out one
// ListViewItem per line (header, group headers, records), tells which lines are in view and
// raises their appearing.
using System;
using System.Collections.Generic;
using Syncfusion.GridCommon.ScrollAxis;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    /// <summary>The list's scroll view; it carries out its own scroll requests, as a platform would.</summary>
    public class ExtendedScrollView : ScrollView
    {
        internal ExtendedScrollView()
        {
            ScrollToRequested += OnScrollToRequested;
        }

        /// <summary>
        /// Unlike the Xamarin.Forms platform renderers, this handler ignores ShouldAnimate and the
        /// requested ScrollToPosition. It jumps straight to the clamped offset and at once reports
        /// the scroll as finished, so an awaited ScrollToAsync completes without animation. For an
        /// element it always brings the element's own X and Y to the start of the view, where a
        /// renderer would honour Center, End or MakeVisible.
        /// </summary>
        private void OnScrollToRequested(object sender, ScrollToRequestedEventArgs e)
        {
            double x = e.ScrollX;
            double y = e.ScrollY;
            if (e.Mode == ScrollToMode.Element && e.Element is VisualElement element)
            {
                x = element.X;
                y = element.Y;
            }
            var controller = (IScrollViewController)this;
            controller.SetScrolledPosition(Clamp(x, ContentSize.Width - Width), Clamp(y, ContentSize.Height - Height));
            controller.SendScrollFinished();
        }

        /// <summary>Keeps an offset within the content, once the view has a size.</summary>
        private double Clamp(double value, double max)
        {
            if (Width > 0 && Height > 0)
            {
                value = Math.Min(value, Math.Max(0, max));
            }
            return Math.Max(0, value);
        }
    }

    /// <summary>Lays out the list's lines along the scroll axis, records SpanCount per line in a grid layout.</summary>
    public class VisualContainer : Layout<View>
    {
        private readonly SfListView listView;
        private List<Line> lines = new List<Line>();
        private readonly List<Row> rows = new List<Row>();
        private readonly HashSet<ListViewItem> appeared = new HashSet<ListViewItem>();
        private bool arranged;
        private double arrangedCross;

        internal VisualContainer(SfListView listView)
        {
            this.listView = listView;
            ScrollRows = new ScrollAxisBase(this);
        }

        /// <summary>The rows along the scroll axis.</summary>
        public ScrollAxisBase ScrollRows { get; }

        internal IReadOnlyList<Line> Lines => lines;

        /// <summary>The open swipe view, if any, with the item it belongs to.</summary>
        internal View SwipeView { get; private set; }

        internal Line SwipedLine { get; private set; }

        internal double SwipeOffset { get; private set; }

        internal SwipeDirection SwipeDirection { get; private set; }

        private bool Horizontal => listView.Orientation == Orientation.Horizontal;

        /// <summary>How far the list is scrolled along its axis.</summary>
        internal double CurrentScrollOffset => Horizontal ? listView.ScrollView.ScrollX : listView.ScrollView.ScrollY;

        /// <summary>Puts the given lines in place of the old ones (items kept by the caller are reused).</summary>
        internal void SetLines(List<Line> newLines)
        {
            var keep = new HashSet<ListViewItem>();
            foreach (var line in newLines)
            {
                keep.Add(line.Item);
            }
            foreach (var line in lines)
            {
                if (!keep.Contains(line.Item))
                {
                    Children.Remove(line.Item);
                    appeared.Remove(line.Item);
                }
            }
            if (SwipedLine != null && !keep.Contains(SwipedLine.Item))
            {
                CloseSwipe();
            }
            // A new list, so that a layout going through the old one does not see the change.
            lines = new List<Line>(newLines);
            foreach (var line in lines)
            {
                if (line.Item.Parent != this)
                {
                    Children.Add(line.Item);
                }
            }
            InvalidateLayout();
        }

        /// <summary>Works the rows out again at the next layout (sizes or layout manager changed).</summary>
        internal void Rearrange()
        {
            InvalidateLayout();
        }

        internal void OpenSwipe(Line line, View swipeView, SwipeDirection direction, double offset)
        {
            CloseSwipe();
            SwipedLine = line;
            SwipeView = swipeView;
            SwipeDirection = direction;
            SwipeOffset = offset;
            line.Item.TranslationX = direction == SwipeDirection.Right ? offset : -offset;
            if (swipeView != null)
            {
                swipeView.BindingContext = line.Data;
                Children.Add(swipeView);
            }
            InvalidateLayout();
        }

        internal void CloseSwipe()
        {
            if (SwipedLine != null)
            {
                SwipedLine.Item.TranslationX = 0;
            }
            if (SwipeView != null)
            {
                Children.Remove(SwipeView);
            }
            SwipedLine = null;
            SwipeView = null;
            SwipeOffset = 0;
        }

        /// <summary>Offset and extent of a line along the scroll axis, arranging the lines if needed.</summary>
        internal (double Offset, double Extent) GetLineBounds(Line line)
        {
            EnsureArranged(CurrentCross());
            var row = rows[line.Row];
            return (row.Offset, row.Extent);
        }

        internal double TotalExtent
        {
            get
            {
                EnsureArranged(CurrentCross());
                return rows.Count == 0 ? 0 : rows[rows.Count - 1].Offset + rows[rows.Count - 1].Extent;
            }
        }

        /// <summary>Index of the first row shown at the given scroll offset.</summary>
        internal int FirstVisibleRow(double scrollOffset)
        {
            EnsureArranged(CurrentCross());
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Offset + rows[i].Extent > scrollOffset)
                {
                    return i;
                }
            }
            return Math.Max(0, rows.Count - 1);
        }

        /// <summary>Raises the appearing of the lines that came into view since the last call.</summary>
        internal void UpdateAppearing()
        {
            var scrollView = listView.ScrollView;
            var viewport = Horizontal ? scrollView.Width : scrollView.Height;
            if (viewport <= 0 || rows.Count == 0)
            {
                return;
            }
            var start = Horizontal ? scrollView.ScrollX : scrollView.ScrollY;
            var end = start + viewport;
            var newlyVisible = new List<Line>();
            foreach (var line in lines)
            {
                var row = rows[line.Row];
                var visible = row.Offset < end && row.Offset + row.Extent > start;
                if (!visible)
                {
                    appeared.Remove(line.Item);
                }
                else if (appeared.Add(line.Item))
                {
                    newlyVisible.Add(line);
                }
            }
            foreach (var line in newlyVisible)
            {
                line.Item.Appear();
                listView.RaiseItemAppearing(line.Data);
            }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var cross = Horizontal ? heightConstraint : widthConstraint;
            if (double.IsInfinity(cross))
            {
                cross = CurrentCross();
            }
            arranged = false;
            EnsureArranged(cross);
            var extent = rows.Count == 0 ? 0 : rows[rows.Count - 1].Offset + rows[rows.Count - 1].Extent;
            return Horizontal ? new SizeRequest(new Size(extent, cross)) : new SizeRequest(new Size(cross, extent));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var cross = Horizontal ? height : width;
            EnsureArranged(cross);
            var columns = listView.Columns;
            var cellCross = cross / columns;
            foreach (var line in lines)
            {
                var row = rows[line.Row];
                var spacing = line.Type == ItemType.Record ? listView.ItemSpacing : new Thickness(0);
                double lineCross = line.Type == ItemType.Record ? cellCross : cross;
                double crossStart = line.Type == ItemType.Record ? line.Column * cellCross : 0;
                var bounds = Horizontal
                    ? new Rectangle(x + row.Offset, y + crossStart, row.Extent, lineCross)
                    : new Rectangle(x + crossStart, y + row.Offset, lineCross, row.Extent);
                bounds = new Rectangle(bounds.X + spacing.Left, bounds.Y + spacing.Top,
                    Math.Max(0, bounds.Width - spacing.HorizontalThickness), Math.Max(0, bounds.Height - spacing.VerticalThickness));
                LayoutChildIntoBoundingRegion(line.Item, bounds);
                if (SwipedLine == line && SwipeView != null)
                {
                    var swipeX = SwipeDirection == SwipeDirection.Right ? bounds.X : bounds.Right - SwipeOffset;
                    LayoutChildIntoBoundingRegion(SwipeView, new Rectangle(swipeX, bounds.Y, SwipeOffset, bounds.Height));
                }
            }
            UpdateAppearing();
        }

        protected override void InvalidateLayout()
        {
            arranged = false;
            base.InvalidateLayout();
        }

        private double CurrentCross()
        {
            if (arranged)
            {
                return arrangedCross;
            }
            var cross = Horizontal ? listView.Height : listView.Width;
            return cross > 0 ? cross : 0;
        }

        /// <summary>Works out the rows: records share a row per span, other lines take a row each.</summary>
        private void EnsureArranged(double cross)
        {
            if (arranged && arrangedCross == cross)
            {
                return;
            }
            arranged = true;
            arrangedCross = cross;
            rows.Clear();
            var columns = listView.Columns;
            var cellCross = cross / columns;
            double offset = 0;
            Row current = null;
            int column = 0;
            foreach (var line in lines)
            {
                if (line.Type == ItemType.Record)
                {
                    if (current == null || column == columns)
                    {
                        if (current != null)
                        {
                            offset += current.Extent;
                        }
                        current = new Row { Offset = offset };
                        rows.Add(current);
                        column = 0;
                    }
                    line.Row = rows.Count - 1;
                    line.Column = column++;
                    current.Extent = Math.Max(current.Extent, RecordExtent(line, cellCross));
                }
                else
                {
                    if (current != null)
                    {
                        offset += current.Extent;
                    }
                    current = new Row { Offset = offset, Extent = HeaderExtent(line, cross) };
                    rows.Add(current);
                    line.Row = rows.Count - 1;
                    line.Column = 0;
                    column = columns;
                }
            }
        }

        private double RecordExtent(Line line, double cellCross)
        {
            var spacing = listView.ItemSpacing;
            var spacingExtent = Horizontal ? spacing.HorizontalThickness : spacing.VerticalThickness;
            if (listView.AutoFitMode == AutoFitMode.None || cellCross <= 0)
            {
                return listView.ItemSize + spacingExtent;
            }
            var available = Math.Max(0, cellCross - (Horizontal ? spacing.VerticalThickness : spacing.HorizontalThickness));
            return Measure(line.Item, available) + spacingExtent;
        }

        private double HeaderExtent(Line line, double cross)
        {
            if (line.Type == ItemType.GroupHeader)
            {
                return listView.GroupHeaderSize;
            }
            return cross > 0 ? Measure(line.Item, cross) : 0;
        }

        private double Measure(View view, double cross)
        {
            var request = Horizontal
                ? view.Measure(double.PositiveInfinity, cross, MeasureFlags.IncludeMargins).Request
                : view.Measure(cross, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request;
            return Horizontal ? request.Width : request.Height;
        }

        internal sealed class Row
        {
            public double Offset;
            public double Extent;
        }
    }

    /// <summary>One line of the list: its item view, kind and data.</summary>
    internal sealed class Line
    {
        public Line(ListViewItem item, ItemType type, object data)
        {
            Item = item;
            Type = type;
            Data = data;
        }

        public ListViewItem Item { get; }

        public ItemType Type { get; }

        public object Data { get; }

        public int Row { get; set; }

        public int Column { get; set; }
    }
}

namespace Syncfusion.GridCommon.ScrollAxis
{
    /// <summary>The rows of a list along its scroll axis.</summary>
    public class ScrollAxisBase
    {
        private readonly Syncfusion.ListView.XForms.VisualContainer container;

        internal ScrollAxisBase(Syncfusion.ListView.XForms.VisualContainer container)
        {
            this.container = container;
        }

        /// <summary>Index of the first row in view.</summary>
        public int ScrollLineIndex => container.FirstVisibleRow(container.CurrentScrollOffset);
    }
}
