// Stand-in for Forms9Patch's PopupBase (Forms9Patch), which no registry here serves: the base of
// the popups. There is no popup layer without a platform renderer, so "showing" a popup means:
// setting IsVisible to true adds it to VisiblePopups (in the order shown), parents it to the
// main page (so DynamicResources resolve and its content's Navigation reaches the app's pages)
// and lays it out centred on the main page, as large as it measures; IsVisible = false takes it
// out again. A host or test finds the popup on screen with VisiblePopups (the last one is on top)
// and reads its Content; it taps outside the popup with SendBackgroundClicked() and presses back
// with Popup.SendBackPressed().
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Forms9Patch
{
    public abstract class PopupBase : ContentView, IDisposable
    {
        static readonly List<PopupBase> visiblePopups = new List<PopupBase>();

        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(
            nameof(HasShadow), typeof(bool), typeof(PopupBase), false);

        public static readonly BindableProperty OutlineWidthProperty = BindableProperty.Create(
            nameof(OutlineWidth), typeof(float), typeof(PopupBase), 0f);

        public static readonly BindableProperty OutlineRadiusProperty = BindableProperty.Create(
            nameof(OutlineRadius), typeof(float), typeof(PopupBase), 0f);

        public static readonly BindableProperty OutlineColorProperty = BindableProperty.Create(
            nameof(OutlineColor), typeof(Color), typeof(PopupBase), Color.Default);

        public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(
            nameof(BorderRadius), typeof(float), typeof(PopupBase), 0f);

        public static readonly BindableProperty IsAnimationEnabledProperty = BindableProperty.Create(
            nameof(IsAnimationEnabled), typeof(bool), typeof(PopupBase), true);

        public static readonly BindableProperty PageOverlayColorProperty = BindableProperty.Create(
            nameof(PageOverlayColor), typeof(Color), typeof(PopupBase), Color.Default);

        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(
            nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupBase), true);

        readonly TimeSpan popAfter;
        int showCount;
        bool disposed;

        /// <summary>
        /// Raised when the popup is dismissed by the user (background click or back), not when the
        /// code sets IsVisible to false.
        /// </summary>
        public event EventHandler Cancelled;

        /// <summary>
        /// Raised when the user taps outside the popup.
        /// </summary>
        public event EventHandler BackgroundClicked;

        /// <summary>
        /// A popup starts hidden. With a popAfter above zero it hides itself that long after it
        /// is shown.
        /// </summary>
        protected PopupBase(VisualElement target, TimeSpan popAfter)
        {
            Target = target;
            this.popAfter = popAfter;
            IsVisible = false;
        }

        /// <summary>
        /// The popups shown now, oldest first.
        /// </summary>
        public static IReadOnlyList<PopupBase> VisiblePopups
        {
            get
            {
                lock (visiblePopups)
                {
                    return visiblePopups.ToArray();
                }
            }
        }

        /// <summary>
        /// The element the popup was opened for.
        /// </summary>
        public VisualElement Target { get; }

        public bool HasShadow
        {
            get { return (bool)GetValue(HasShadowProperty); }
            set { SetValue(HasShadowProperty, value); }
        }

        public float OutlineWidth
        {
            get { return (float)GetValue(OutlineWidthProperty); }
            set { SetValue(OutlineWidthProperty, value); }
        }

        public float OutlineRadius
        {
            get { return (float)GetValue(OutlineRadiusProperty); }
            set { SetValue(OutlineRadiusProperty, value); }
        }

        public Color OutlineColor
        {
            get { return (Color)GetValue(OutlineColorProperty); }
            set { SetValue(OutlineColorProperty, value); }
        }

        public float BorderRadius
        {
            get { return (float)GetValue(BorderRadiusProperty); }
            set { SetValue(BorderRadiusProperty, value); }
        }

        public bool IsAnimationEnabled
        {
            get { return (bool)GetValue(IsAnimationEnabledProperty); }
            set { SetValue(IsAnimationEnabledProperty, value); }
        }

        /// <summary>
        /// Colour laid over the page behind the popup.
        /// </summary>
        public Color PageOverlayColor
        {
            get { return (Color)GetValue(PageOverlayColorProperty); }
            set { SetValue(PageOverlayColorProperty, value); }
        }

        /// <summary>
        /// Whether a tap outside the popup (or back) cancels it.
        /// </summary>
        public bool CloseWhenBackgroundIsClicked
        {
            get { return (bool)GetValue(CloseWhenBackgroundIsClickedProperty); }
            set { SetValue(CloseWhenBackgroundIsClickedProperty, value); }
        }

        /// <summary>
        /// Hides the popup and raises Cancelled.
        /// </summary>
        public void Cancel()
        {
            IsVisible = false;
            Cancelled?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// What a tap outside the visible popup does: raises BackgroundClicked, then cancels the
        /// popup if CloseWhenBackgroundIsClicked.
        /// </summary>
        public void SendBackgroundClicked()
        {
            if (!IsVisible)
                return;
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (CloseWhenBackgroundIsClicked)
                Cancel();
        }

        /// <summary>
        /// Hides the popup and lets go of its content.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;
            IsVisible = false;
            Content = null;
            disposed = true;
        }

        internal static PopupBase TopPopup
        {
            get
            {
                lock (visiblePopups)
                {
                    return visiblePopups.Count > 0 ? visiblePopups[visiblePopups.Count - 1] : null;
                }
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == IsVisibleProperty.PropertyName)
            {
                if (IsVisible)
                    Show();
                else
                    Hide();
            }
            else if (IsVisible && (propertyName == ContentProperty.PropertyName || propertyName == WidthRequestProperty.PropertyName || propertyName == HeightRequestProperty.PropertyName))
            {
                Arrange();
            }
        }

        void Show()
        {
            if (disposed)
                return;
            lock (visiblePopups)
            {
                if (visiblePopups.Contains(this))
                    return;
                visiblePopups.Add(this);
            }

            // Under the main page, so the content's Navigation reaches the app's pages.
            if (Parent == null)
                Parent = (Element)Application.Current.MainPage ?? Application.Current;
            Arrange();

            if (popAfter > TimeSpan.Zero)
            {
                var shown = ++showCount;
                Device.StartTimer(popAfter, () =>
                {
                    if (shown == showCount)
                        IsVisible = false;
                    return false;
                });
            }
        }

        void Hide()
        {
            lock (visiblePopups)
            {
                visiblePopups.Remove(this);
            }
            showCount++;
        }

        // Centres the popup on the main page at the size it measures, within the page.
        void Arrange()
        {
            var page = Application.Current?.MainPage;
            if (page == null || page.Width <= 0 || page.Height <= 0)
                return;

            var request = Measure(page.Width, page.Height, MeasureFlags.IncludeMargins).Request;
            var width = Math.Max(0, Math.Min(request.Width, page.Width) - Margin.HorizontalThickness);
            var height = Math.Max(0, Math.Min(request.Height, page.Height) - Margin.VerticalThickness);
            Layout(new Rectangle((page.Width - width) / 2, (page.Height - height) / 2, width, height));
        }
    }
}
