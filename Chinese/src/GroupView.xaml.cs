/*
 * Builds a titled card layout: a grid with an optional title row, icon, separator, favourite
 * marker, four shadow edges and hosted content views, all configured through bindable properties.
 * Most properties route to a private Set method from their change callback, and OnPropertyChanged
 * sends most of the same names to the same methods. Properties present in both paths therefore run
 * their Set method twice per change, which is harmless because each method only copies current
 * values into controls. The constructor calls the Set methods once, because change callbacks do
 * not fire for default values. SetTitle drives the layout: it decides whether the title row exists
 * and then defers to SetNoMargin and SetSeparatorVisibility.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese
{
    public partial class GroupView : ContentView
    {
        #region bindable properties
        /// <summary>
        /// The default colour is looked up in the application resources when this static field
        /// initialises. Application.Current must therefore exist and hold
        /// "listViewItemBackgroundColor" before GroupView is first used, or the lookup fails. There
        /// is no change callback; only OnPropertyChanged repaints OuterFrame, InnerFrame and
        /// ContentGrid.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
                                    BindableProperty.Create(nameof(Color), typeof(Color), typeof(GroupView),
                                    (Color)Application.Current.Resources["listViewItemBackgroundColor"],
                                    BindingMode.OneWay, null, null, null);
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <summary>
        /// There is no change callback; only OnPropertyChanged reacts, through SetBrush. Whether
        /// the brush is painted at all depends on the platform and on KeepBrush.
        /// </summary>
        public static readonly BindableProperty BrushProperty =
                                    BindableProperty.Create(nameof(Brush), typeof(Brush), typeof(GroupView), null,
        BindingMode.OneWay, null, null, null);
        public Brush Brush
        {
            get => (Brush)GetValue(BrushProperty);
            set => SetValue(BrushProperty, value);
        }

        /// <summary>
        /// Setting this always makes IconImage and FrameIcon visible, even when the value is null.
        /// </summary>
        public static readonly BindableProperty IconProperty =
                                            BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(GroupView), null,
                                           BindingMode.OneWay, null, null, null);
        public ImageSource Icon
        {
            get => (ImageSource)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// Title decides the whole grid layout. Null and empty count the same: both collapse the
        /// title row.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
                                           BindableProperty.Create(nameof(Title), typeof(string), typeof(GroupView), null,
                                           BindingMode.OneWay, null, OnTitleChanged, null);
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
        /// <summary>
        /// The type test only yields a typed reference for calling the instance method; the
        /// property is registered on GroupView itself.
        /// </summary>
        private static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is GroupView groupView)
            {
                groupView.SetTitle();
            }
        }

        /// <summary>
        /// Hosted in ContentView. Its grid row and span come from SetTitle and SetNoMargin, not
        /// from this property.
        /// </summary>
        public static readonly BindableProperty ViewProperty =
                                          BindableProperty.Create(nameof(View), typeof(View), typeof(GroupView), null,
                                          BindingMode.OneWay, null, null, null);
        public View View
        {
            get => (View)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        /// <summary>
        /// Hosted in ContentViewRight, which SetTitle hides while the title is empty, so a right
        /// view without a title is not shown.
        /// </summary>
        public static readonly BindableProperty ViewRightProperty =
                                            BindableProperty.Create(nameof(ViewRight), typeof(View), typeof(GroupView), null,
                                            BindingMode.OneWay, null, null, null);
        public View ViewRight
        {
            get => (View)GetValue(ViewRightProperty);
            set => SetValue(ViewRightProperty, value);
        }

        /// <summary>
        /// The default is true. True sizes the content row to its content; false lets the row take
        /// the remaining space.
        /// </summary>
        public static readonly BindableProperty AutoHeightProperty =
                                        BindableProperty.Create(nameof(AutoHeight), typeof(bool), typeof(GroupView), true,
                                        BindingMode.OneWay, null, OnAutoHeightChanged, null);
        public bool AutoHeight
        {
            get => (bool)GetValue(AutoHeightProperty);
            set => SetValue(AutoHeightProperty, value);
        }
        private static void OnAutoHeightChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is GroupView groupView)
            {
                groupView.SetAutoHeight();
            }
        }

        /// <summary>
        /// Takes effect only while Title is non-empty, because SetNoMargin returns early otherwise.
        /// SetTitle reapplies it once a title arrives.
        /// </summary>
        public static readonly BindableProperty NoMarginProperty =
                                            BindableProperty.Create(nameof(NoMargin), typeof(bool), typeof(GroupView), false,
                                            BindingMode.OneWay, null, OnNoMarginChanged, null);
        public bool NoMargin
        {
            get => (bool)GetValue(NoMarginProperty);
            set => SetValue(NoMarginProperty, value);
        }
        private static void OnNoMarginChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is GroupView groupView)
            {
                groupView.SetNoMargin();
            }
        }

        /// <summary>
        /// The default is true. SetTitle calls SetSeparatorVisibility after forcing Separator
        /// visible, so a false value survives a title change.
        /// </summary>
        public static readonly BindableProperty IsSeparatorVisibleProperty =
                                      BindableProperty.Create(nameof(IsSeparatorVisible), typeof(bool), typeof(GroupView), true,
                                       BindingMode.OneWay, null, IsSeparatorVisibleChanged, null);

        public bool IsSeparatorVisible
        {
            get => (bool)GetValue(IsSeparatorVisibleProperty);
            set => SetValue(IsSeparatorVisibleProperty, value);
        }
        private static void IsSeparatorVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is GroupView groupView)
            {
                groupView.SetSeparatorVisibility();
            }
        }


        public static readonly BindableProperty HasShadowProperty =
                                      BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(GroupView), false,
                                       BindingMode.OneWay, null, HasShadowChanged, null);

        public bool HasShadow
        {
            get => (bool)GetValue(HasShadowProperty);
            set => SetValue(HasShadowProperty, value);
        }
        private static void HasShadowChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is GroupView groupView)
            {
                groupView.SetHasShadow();
            }
        }

        /// <summary>
        /// Applied as OuterFrame's margin. The default is 2 on every side.
        /// </summary>
        public static readonly BindableProperty InnerMarginProperty =
                                      BindableProperty.Create(nameof(InnerMargin), typeof(Thickness), typeof(GroupView), new Thickness(2),
                                       BindingMode.OneWay, null, OnInnerMarginChanged, null);

        public Thickness InnerMargin
        {
            get => (Thickness)GetValue(InnerMarginProperty);
            set => SetValue(InnerMarginProperty, value);
        }
        private static void OnInnerMarginChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is GroupView groupView)
            {
                groupView.SetInnerMargin();
            }
        }

        /// <summary>
        /// Handled only by its change callback; OnPropertyChanged has no branch for it.
        /// </summary>
        public static readonly BindableProperty TitleMarginProperty =
                                      BindableProperty.Create(nameof(TitleMargin), typeof(Thickness), typeof(GroupView), new Thickness(0),
                                       BindingMode.OneWay, null, OnTitleMarginChanged, null);

        public Thickness TitleMargin
        {
            get => (Thickness)GetValue(TitleMarginProperty);
            set => SetValue(TitleMarginProperty, value);
        }
        private static void OnTitleMarginChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is GroupView groupView)
            {
                groupView.SetTitleMargin();
            }
        }

        public static readonly BindableProperty IsFavoriteProperty =
                                    BindableProperty.Create(nameof(IsFavorite), typeof(bool), typeof(GroupView), false,
                                     BindingMode.OneWay, null, IsFavoriteChanged, null);

        public bool IsFavorite
        {
            get => (bool)GetValue(IsFavoriteProperty);
            set => SetValue(IsFavoriteProperty, value);
        }
        private static void IsFavoriteChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is GroupView groupView)
            {
                groupView.SetIsFavorite();
            }
        }

        /// <summary>
        /// Any alignment other than Center, including End and Fill, gives start-aligned label text;
        /// see SetTitleAlignment.
        /// </summary>
        public static readonly BindableProperty TitleAlignmentProperty =
                                BindableProperty.Create(nameof(TitleAlignment), typeof(LayoutOptions), typeof(GroupView), LayoutOptions.Start,
                                BindingMode.OneWay, null, OnTitleAlignmentChanged, null);

        public LayoutOptions TitleAlignment
        {
            get => (LayoutOptions)GetValue(TitleAlignmentProperty);
            set => SetValue(TitleAlignmentProperty, value);
        }
        private static void OnTitleAlignmentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is GroupView groupView)
            {
                groupView.SetTitleAlignment();
            }
        }

        public static readonly BindableProperty LightTitleProperty =
                                      BindableProperty.Create(nameof(LightTitle), typeof(bool), typeof(GroupView), false,
                                       BindingMode.OneWay, null, OnLightTitleChanged, null);

        public bool LightTitle
        {
            get => (bool)GetValue(LightTitleProperty);
            set => SetValue(LightTitleProperty, value);
        }
        private static void OnLightTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is GroupView groupView)
            {
                groupView.SetLightTitle();
            }
        }

        /// <summary>
        /// Handled only by its callback, which reruns SetBrush. On platforms other than iOS, it
        /// chooses between painting Brush and painting solid theme colours.
        /// </summary>
        public static readonly BindableProperty KeepBrushProperty =
                                      BindableProperty.Create(nameof(KeepBrush), typeof(bool), typeof(GroupView), false,
                                       BindingMode.OneWay, null, OnKeepBrushChanged, null);

        public bool KeepBrush
        {
            get => (bool)GetValue(KeepBrushProperty);
            set => SetValue(KeepBrushProperty, value);
        }
        private static void OnKeepBrushChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is GroupView groupView)
            {
                groupView.SetBrush();
            }
        }
        #endregion


        /// <summary>
        /// A plain auto-property, not bindable: it raises no change notification and cannot be a
        /// binding target.
        /// </summary>
        public SwipeDirection Direction { get; set; }
        
        public GroupView()
        {
            InitializeComponent();

            // Android gets a fixed 18×18 icon. The same size is reapplied whenever a non-empty
            // Icon is set.
            if (Device.RuntimePlatform == Device.Android)
            {
                IconImage.HeightRequest = 18;
                IconImage.WidthRequest = 18;
            }

            // Assigning the default value triggers no callback, so the next line applies the row
            // height itself.
            AutoHeight = true;
            SetAutoHeight();
            // Defaults never reach the callbacks, so each setting is applied once here. With the
            // default empty Title, SetTitle takes its collapsed branch and calls neither
            // SetNoMargin nor SetSeparatorVisibility. Color's default is not pushed to the frames
            // here.
            SetTitle();
            SetHasShadow();
            SetInnerMargin();
            SetTitleMargin();
            SetIsFavorite();
            SetTitleAlignment();
            SetLightTitle();
            // Brush and KeepBrush still hold their defaults, null and false. On iOS nothing is
            // painted; on every other platform the frames take the solid theme colours.
            SetBrush();
        }

        /// <summary>
        /// Runs for every property change after the base notification. Properties that also have
        /// change callbacks get their Set method called a second time here.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == ColorProperty.PropertyName)
            {
                OuterFrame.BackgroundColor = Color;
                InnerFrame.BackgroundColor = Color;
                ContentGrid.BackgroundColor = Color;
            }
            else if (propertyName == BrushProperty.PropertyName)
            {
                SetBrush();
            }
            else if (propertyName == IconProperty.PropertyName)
            {
                // IconImage and FrameIcon become visible whatever the value. Setting Icon after an
                // empty Title therefore shows the image again, even though SetTitle hid it.
                IconImage.Source = Icon;
                IconImage.IsVisible = true;
                FrameIcon.IsVisible = true;
                
                
                // ToString serves only as a presence test here: a null Icon gives null and skips
                // the resize.
                if (!string.IsNullOrEmpty(Icon?.ToString()) && Device.RuntimePlatform == Device.Android)
                {
                    IconImage.HeightRequest = 18;
                    IconImage.WidthRequest = 18;
                }
                
            }
            else if (propertyName == TitleProperty.PropertyName)
            {
                SetTitle();
            }
            else if (propertyName == ViewProperty.PropertyName)
            {
                // Only the hosted content changes; its row and span stay as SetTitle and
                // SetNoMargin left them.
                ContentView.Content = View;
            }
            else if (propertyName == ViewRightProperty.PropertyName)
            {
                ContentViewRight.Content = ViewRight;
            }
            else if (propertyName == AutoHeightProperty.PropertyName)
            {
                SetAutoHeight();
            }
            else if (propertyName == NoMarginProperty.PropertyName)
            {
                SetNoMargin();
            }
            else if (propertyName == IsSeparatorVisibleProperty.PropertyName)
            {
                SetSeparatorVisibility();
            }
            else if (propertyName == HasShadowProperty.PropertyName)
            {
                SetHasShadow();
            }
            else if (propertyName == InnerMarginProperty.PropertyName)
            {
                SetInnerMargin();
            }
            else if (propertyName == IsFavoriteProperty.PropertyName)
            {
                SetIsFavorite();
            }
            else if (propertyName == TitleAlignmentProperty.PropertyName)
            {
                SetTitleAlignment();
            }
            else if (propertyName == LightTitleProperty.PropertyName)
            {
                SetLightTitle();
            }
        }

        /// <summary>
        /// On iOS, or when KeepBrush is true, a non-null Brush goes onto InnerFrame. On Android
        /// with KeepBrush it also goes onto OuterFrame and ContentGrid. A null Brush leaves every
        /// background as it was. Otherwise all three elements get a solid colour.
        /// </summary>
        private void SetBrush() { 
            if (Device.RuntimePlatform == Device.iOS || KeepBrush) {
                if (Brush != null) {
                    InnerFrame.Background = Brush;
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        OuterFrame.Background = Brush;
                        ContentGrid.Background = Brush;
                    }
                }
            }
            else if (!KeepBrush)
            {
                #region android
                // Dark theme uses "modalBackgroundColor"; light theme uses white. This overwrites
                // any BackgroundColor set from Color, and a later Color change overwrites it in
                // turn, so whichever runs last decides.
                OuterFrame.BackgroundColor = App.IsDarkTheme ? (Color)Application.Current.Resources["modalBackgroundColor"] : Color.White;
                InnerFrame.BackgroundColor = App.IsDarkTheme ? (Color)Application.Current.Resources["modalBackgroundColor"] : Color.White;
                ContentGrid.BackgroundColor = App.IsDarkTheme ? (Color)Application.Current.Resources["modalBackgroundColor"] : Color.White;
                #endregion
			}
        }

        /// <summary>
        /// Only the favourite marker changes; nothing else in the layout reacts.
        /// </summary>
        private void SetIsFavorite()
        {
            BoxViewIsFavorite.IsVisible = IsFavorite;
        }

        private void SetLightTitle()
        {
            // A light title takes the "grayTextColor" resource, any other the XAML's
            // "defaultTextColor". Both keys must exist in the application resources.
            TitleLabel.TextColor = (Color)Application.Current.Resources[LightTitle ? "grayTextColor" : "defaultTextColor"];
        }
        private void SetTitleAlignment()
        {
            TitleLabel.HorizontalOptions = TitleAlignment;
            // Only the Alignment part of the options is compared. CenterAndExpand also centres the
            // text, while Start, End, Fill and their Expand forms all give TextAlignment.Start.
            TitleLabel.HorizontalTextAlignment = TitleLabel.HorizontalOptions.Alignment == LayoutOptions.Center.Alignment ? TextAlignment.Center : TextAlignment.Start;
        }

        /// <summary>
        /// All four shadow edges toggle together; there is no per-edge control.
        /// </summary>
        private void SetHasShadow()
        {
            GroupShadowTop.IsVisible = HasShadow;
            GroupShadowBottom.IsVisible = HasShadow;
            GroupShadowLeft.IsVisible = HasShadow;
            GroupShadowRight.IsVisible = HasShadow;
        }


        /// <summary>
        /// With a title, the title row gets auto height, its pieces show, and the content goes into
        /// row 2 with a span of one. SetNoMargin may then widen that, and SetSeparatorVisibility
        /// may hide the separator just shown; this order lets both settings override the defaults
        /// set here. Without a title, the title row gets zero height and the content spans rows 0
        /// to 3.
        /// </summary>
        private void SetTitle()
        {
            if (!string.IsNullOrEmpty(Title))
            {
                TitleLabel.Text = Title;
                RowTitleSeparator.Height = new GridLength(1, GridUnitType.Auto);
                TitleBackground.IsVisible = true;
                TitleLabel.IsVisible = true;
                ContentViewRight.IsVisible = true;
                Separator.IsVisible = true;
                // These are the defaults for the titled layout, kept in step with the non-NoMargin
                // branch of SetNoMargin.
                Grid.SetRow(ContentView, 2);
                Grid.SetRowSpan(ContentView, 1);
                SetNoMargin();
                SetSeparatorVisibility();
            }
            else
            {
                RowTitleSeparator.Height = new GridLength(0);
                TitleBackground.IsVisible = false;
                TitleLabel.IsVisible = false;
                // IconImage is hidden here, but FrameIcon keeps its current visibility.
                IconImage.IsVisible = false;
                ContentViewRight.IsVisible = false;
                Separator.IsVisible = false;
                Grid.SetRow(ContentView, 0);
                // Spanning all four rows from row 0 lets the content fill the card where the title
                // would be.
                Grid.SetRowSpan(ContentView, 4);
            }
        }

        /// <summary>
        /// Auto with weight 1 sizes the content row to its content. Star with weight 1 gives it the
        /// space left after the other rows.
        /// </summary>
        private void SetAutoHeight()
        {
            if (AutoHeight)
                RowContent.Height = new GridLength(1, GridUnitType.Auto);
            else
                RowContent.Height = new GridLength(1, GridUnitType.Star);
        }

        private void SetNoMargin()
        {
            // The early return keeps the no-title layout, row 0 with span 4, from being
            // overwritten.
            if (string.IsNullOrEmpty(Title))
                return;
            // True moves the content up so it spans rows 1 to 3 under the title row, instead of
            // occupying row 2 alone.
            if (NoMargin)
            {
                Grid.SetRow(ContentView, 1);
                Grid.SetRowSpan(ContentView, 3);
            }
            else
            {
                Grid.SetRow(ContentView, 2);
                Grid.SetRowSpan(ContentView, 1);
            }
        }

        /// <summary>
        /// Only OuterFrame's margin changes; InnerFrame and ContentGrid keep theirs.
        /// </summary>
        private void SetInnerMargin()
        {
            OuterFrame.Margin = InnerMargin;
        }

        private void SetTitleMargin()
        {
            TitleLabel.Margin = TitleMargin;
        }

        /// <summary>
        /// Nothing here checks Title, so setting IsSeparatorVisible to true while Title is empty
        /// shows the separator that SetTitle hid.
        /// </summary>
        private void SetSeparatorVisibility()
        {
            Separator.IsVisible = IsSeparatorVisible;
        }
    }
}
