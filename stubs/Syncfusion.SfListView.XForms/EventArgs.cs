// Stand-in for the event arguments of Syncfusion's SfListView (Syncfusion.SfListView.XForms),
// which no registry here serves.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object itemData, ItemType itemType, Point position)
        {
            ItemData = itemData;
            ItemType = itemType;
            Position = position;
        }

        public object ItemData { get; }

        public ItemType ItemType { get; }

        /// <summary>Where the finger touched, relative to the list.</summary>
        public Point Position { get; }
    }

    public class ItemSelectionChangedEventArgs : EventArgs
    {
        public ItemSelectionChangedEventArgs(IList<object> addedItems, IList<object> removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public IList<object> AddedItems { get; }

        public IList<object> RemovedItems { get; }
    }

    public class ItemAppearingEventArgs : EventArgs
    {
        public ItemAppearingEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        public object ItemData { get; }
    }

    public class SwipeStartedEventArgs : EventArgs
    {
        public SwipeStartedEventArgs(object itemData, int itemIndex, SwipeDirection swipeDirection)
        {
            ItemData = itemData;
            ItemIndex = itemIndex;
            SwipeDirection = swipeDirection;
        }

        public object ItemData { get; }

        public int ItemIndex { get; }

        public SwipeDirection SwipeDirection { get; }

        /// <summary>Set by a handler to stop the swipe.</summary>
        public bool Cancel { get; set; }
    }

    public class SwipingEventArgs : EventArgs
    {
        public SwipingEventArgs(object itemData, int itemIndex, SwipeDirection swipeDirection, double swipeOffset)
        {
            ItemData = itemData;
            ItemIndex = itemIndex;
            SwipeDirection = swipeDirection;
            SwipeOffset = swipeOffset;
        }

        public object ItemData { get; }

        public int ItemIndex { get; }

        public SwipeDirection SwipeDirection { get; }

        public double SwipeOffset { get; }
    }

    public class SwipeEndedEventArgs : EventArgs
    {
        public SwipeEndedEventArgs(object itemData, int itemIndex, SwipeDirection swipeDirection, double swipeOffset)
        {
            ItemData = itemData;
            ItemIndex = itemIndex;
            SwipeDirection = swipeDirection;
            SwipeOffset = swipeOffset;
        }

        public object ItemData { get; }

        public int ItemIndex { get; }

        public SwipeDirection SwipeDirection { get; }

        /// <summary>Where the item stays open; a handler may change it (0 closes the item).</summary>
        public double SwipeOffset { get; set; }
    }

    public class ScrollStateChangedEventArgs : EventArgs
    {
        public ScrollStateChangedEventArgs(ScrollState scrollState)
        {
            ScrollState = scrollState;
        }

        public ScrollState ScrollState { get; }
    }
}
