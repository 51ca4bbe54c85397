// Stand-in for the enumerations of Syncfusion's SfListView (Syncfusion.SfListView.XForms), which
// no registry here serves.
namespace Syncfusion.ListView.XForms
{
    /// <summary>Kind of a line of the list.</summary>
    public enum ItemType
    {
        Record,
        GroupHeader,
        Header
    }

    public enum SelectionMode
    {
        None,
        Single,
        SingleDeselect,
        Multiple
    }

    public enum ScrollToPosition
    {
        MakeVisible,
        Start,
        Center,
        End
    }

    public enum Orientation
    {
        Vertical,
        Horizontal
    }

    /// <summary>Right: the finger moves to the right (LeftSwipeTemplate shows); Left: the opposite.</summary>
    public enum SwipeDirection
    {
        Left,
        Right
    }

    public enum ScrollState
    {
        Idle,
        Dragging,
        Fling,
        Programmatic
    }

    /// <summary>None: every record is ItemSize high; otherwise records take their measured height.</summary>
    public enum AutoFitMode
    {
        None,
        Height,
        DynamicHeight
    }
}
