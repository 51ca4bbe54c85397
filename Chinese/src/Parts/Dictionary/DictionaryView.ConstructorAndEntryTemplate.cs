/*
 * Builds the dictionary screen. The constructor puts item, group-header and swipe templates on the
 * result, history, favourite, radical and character lists, builds the rest of the UI, and then
 * hooks up the tab handlers. The current… properties read the selected TabView index each time
 * they are used. Index 2 routes reads and writes to the history controls, 3 to the favourites, and
 * any other index to the dictionary results. EntryTemplateLoader builds one dictionary row in code
 * from shared pieces: a favourite marker, the word, the definition, two concentric progress rings
 * and a tap icon, all bound to the row's data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese.Parts.Classes;
using Chinese.Parts.CharacterDrawing.Views;
using Syncfusion.XForms.Buttons;
using SQLite;
using Syncfusion.XForms.ProgressBar;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        /// <summary>
        /// Each List field has a matching ObservableCollection field, and currentList and
        /// currentView choose the pair for the selected tab.
        /// </summary>
        List<DictionaryEntry> entries;
        List<DictionaryEntry> histories;
        List<DictionaryEntry> favorites;
        ObservableCollection<DictionaryEntry> entriesView;
        ObservableCollection<DictionaryEntry> historiesView;
        ObservableCollection<DictionaryEntry> favoritesView;
        List<DictionaryEntry> radicals;
        ObservableCollection<DictionaryEntry> radicalsView;
        List<DictionaryEntry> radicalCharacters;
        ObservableCollection<DictionaryEntry> radicalCharactersView;

        // Handwriting: finished strokes, strokes being drawn (by finger id), their medians for
        // Matcher, and the characters matched.
        readonly List<SKPath> completePaths = new List<SKPath>();
        readonly Dictionary<long, SKPath> inProgressPaths = new Dictionary<long, SKPath>();
        readonly List<List<List<double>>> inProgressMedians = new List<List<List<double>>>();
        Dictionary<string, CharacterStrokes> selectedCharacters = new Dictionary<string, CharacterStrokes>();
        /// <summary>
        /// One blur filter, with a sigma of 1.5, is made with the view and kept for its lifetime.
        /// </summary>
        readonly SKMaskFilter filter = SKMaskFilter.CreateBlur(SKBlurStyle.Normal, 1.5f);

        bool handleHistory = true;
        bool handleKeyboard = true;
        bool isWordDetailsViewOpened;
        bool writingLayoutUpdated;
        int characterSwipeIndex = -1;
        SfSegmentItem characterSegment;
        string currentSearchUuid;

        public DoneSearchBar doneSearchBar { get; private set; }

        public bool loadedOnce;

        public WordDetailsView CurrentWordDetailsView { get; set; }

        public DictionaryView(CustomNavigationPage np, MainContentPage cp)
        {
            InitializeComponent();
            TabIndex = 1;
            ParentNavigationPage = np;
            ParentContentPage = cp;
            cp.OriginalTitle = cp.Title;

            // Row, header and character templates built in code
            listViewDictionary.ItemTemplate = new DataTemplate(() => new EntryTemplateLoader().LoadDataTemplate());
            // Each factory lambda runs every time the list realises an item, so each row or header
            // gets a new loader and new controls. The header and swipe loaders get this view so
            // their controls can reach it.
            listViewDictionary.GroupHeaderTemplate = new DataTemplate(() => new GroupHeaderTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
            listViewDictionary.LeftSwipeTemplate = new DataTemplate(() => new FavoriteSwipeTemplateLoader { root = this }.LoadDataTemplate());
            listViewHistory.ItemTemplate = new DataTemplate(() => new HistoryItemTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate());
            listViewHistory.LeftSwipeTemplate = new DataTemplate(() => new FavoriteSwipeTemplateLoader { root = this }.LoadDataTemplate());
            listViewFavorites.ItemTemplate = new DataTemplate(() => new EntryTemplateLoader().LoadDataTemplate());
            listViewFavorites.LeftSwipeTemplate = new DataTemplate(() => new FavoriteSwipeTemplateLoader { root = this }.LoadDataTemplate());
            // Both radical lists use the same item factory, so their rows look the same.
            listViewRadicals.ItemTemplate = new DataTemplate(CreateRadicalItemView);
            listViewRadicalCharacters.ItemTemplate = new DataTemplate(CreateRadicalItemView);
            listViewCharacters.ItemTemplate = new DataTemplate(LoadCharacterItemTemplate);
            // The phone character template is stored as a resource built from the same factory as
            // listViewCharacters.
            Resources["PhoneCharacterTemplate"] = new DataTemplate(LoadCharacterItemTemplate);

            BuildUI();

            // Subscribed once the saved tab, search view and radical segment are restored
            TabView.SelectionChanged += TabView_SelectionChanged;
            TabViewSearch.SelectionChanged += TabViewSearch_SelectionChanged;
            TabViewRadicals.SelectionChanged += TabViewRadicals_SelectionChanged;
        }

        /// <summary>
        /// The list, rows, waiting and empty-state views and count of the tab shown: 0 and 1 the
        /// results, 2 the history, 3 the favourites.
        /// </summary>
        CustomListView currentListView => TabView.SelectedIndex == 2 ? listViewHistory : TabView.SelectedIndex == 3 ? listViewFavorites : listViewDictionary;

        List<DictionaryEntry> currentList
        {
            // The tab index is read on every access. For example, index 1 returns entries, the
            // same as index 0, and only 2 and 3 select the other lists.
            get => TabView.SelectedIndex == 2 ? histories : TabView.SelectedIndex == 3 ? favorites : entries;
            set
            {
                // The setter uses the same index mapping as the getter, so a value written here is
                // what the getter returns until the tab changes. It replaces the field itself, not
                // the contents of the old list.
                if (TabView.SelectedIndex == 2) histories = value;
                else if (TabView.SelectedIndex == 3) favorites = value;
                else entries = value;
            }
        }

        ObservableCollection<DictionaryEntry> currentView
        {
            // Same mapping as currentList, so the list and the collection for a tab stay paired as
            // long as the index does not change between the two accesses.
            get => TabView.SelectedIndex == 2 ? historiesView : TabView.SelectedIndex == 3 ? favoritesView : entriesView;
            set
            {
                if (TabView.SelectedIndex == 2) historiesView = value;
                else if (TabView.SelectedIndex == 3) favoritesView = value;
                else entriesView = value;
            }
        }

        /// <summary>
        /// These three properties also map index 2 to the history controls, 3 to the favourites,
        /// and any other index to the dictionary controls.
        /// </summary>
        WaitingIndicator currentActivityIndicator => TabView.SelectedIndex == 2 ? ActivityIndicator2 : TabView.SelectedIndex == 3 ? ActivityIndicator3 : ActivityIndicator;

        View currentActivityIndicatorResult => TabView.SelectedIndex == 2 ? ActivityIndicatorResult2 : TabView.SelectedIndex == 3 ? ActivityIndicatorResult3 : ActivityIndicatorResult;

        Label currentLabelCount => TabView.SelectedIndex == 2 ? LabelHistoryCount : TabView.SelectedIndex == 3 ? LabelFavoritesCount : LabelDictionaryCount;

        /// <summary>
        /// Both controls are chosen by the tab selected at the moment of the call. This method only
        /// shows the indicator and disables the list; it does not undo either change.
        /// </summary>
        void SetListViewBusy()
        {
            currentActivityIndicator.IsVisible = true;
            currentListView.IsEnabled = false;
        }

        /// <summary>
        /// The loader holds no state. Each call to LoadDataTemplate builds a new row tree.
        /// </summary>
        private sealed class EntryTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                var root = new Grid();
                root.SetDynamicResource(VisualElement.BackgroundColorProperty, "backgroundColor");

                // Both the iOS and Android variants are built on every call, because each Value is
                // created when it is added. Adding the OnPlatform<View> to Children converts it to
                // the variant for the running platform.
                var platformView = new OnPlatform<View>();
                platformView.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = CreateIosItem() });
                platformView.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = CreateAndroidItem() });
                root.Children.Add(platformView);

                return root;
            }

            private static View CreateIosItem()
            {
                // Word and definition labels get a 20-unit left margin here, compared with 8 on
                // Android. The rings are hidden through Opacity rather than IsVisible, so the ring
                // column keeps its width even when the rings are not shown.
                var content = CreateItemGrid();

                var favoriteIcon = CreateFavoriteIcon();
                favoriteIcon.SetDynamicResource(Label.FontSizeProperty, "mediumFont");
                favoriteIcon.SetDynamicResource(VisualElement.OpacityProperty, "favoriteOpacity");
                content.Children.Add(favoriteIcon);
                content.Children.Add(CreateWordLabel(20));
                content.Children.Add(CreateDefinitionLabel(20));
                content.Children.Add(CreateWordProgress(VisualElement.OpacityProperty, "WordProgressOpacity"));
                content.Children.Add(CreatePinyinProgress(VisualElement.OpacityProperty, "PinyinProgressOpacity"));
                content.Children.Add(CreateTapIcon());

                // Row 0 takes the remaining height for the content, and the Auto row 1 holds only
                // the separator.
                var layout = new Grid { RowSpacing = 0, IsClippedToBounds = true };
                layout.RowDefinitions.Add(new RowDefinition());
                layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                layout.Children.Add(content);

                // The 1-unit box fills row 1 under the separator. The separator is inset 20 units
                // on the left, so the box's colour shows in that gap.
                var separatorBackground = new BoxView { HeightRequest = 1 };
                Grid.SetRow(separatorBackground, 1);
                separatorBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                separatorBackground.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
                layout.Children.Add(separatorBackground);

                var separator = new SeparatorView { Margin = new Thickness(20, 0, 0, 0) };
                Grid.SetRow(separator, 1);
                separator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
                layout.Children.Add(separator);

                var frame = new CustomListViewItemFrame
                {
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    Content = layout
                };
                // Corner radius and margin come from the row's data, so rows in the same list can
                // differ in shape and spacing.
                frame.SetBinding(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, new Binding("CornerRadius", BindingMode.OneWay));
                frame.SetBinding(View.MarginProperty, "ItemMargin");

                return frame;
            }

            /// <summary>
            /// Android has no frame or outer layout. The separator sits in row 1 of the item grid,
            /// spans all three columns and is aligned to the end of the row, so it draws along the
            /// bottom edge of the definition row.
            /// </summary>
            private static View CreateAndroidItem()
            {
                var grid = CreateItemGrid();

                var favoriteIcon = CreateFavoriteIcon();
                // The small named size is read once when the row is built, while iOS uses the
                // mediumFont dynamic resource instead.
                favoriteIcon.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                grid.Children.Add(favoriteIcon);
                grid.Children.Add(CreateWordLabel(8));
                grid.Children.Add(CreateDefinitionLabel(8));
                grid.Children.Add(CreateWordProgress(VisualElement.IsVisibleProperty, "IsWordVisible"));
                grid.Children.Add(CreatePinyinProgress(VisualElement.IsVisibleProperty, "IsPinyinProgressVisible"));
                grid.Children.Add(CreateTapIcon());

                var separator = new SeparatorView
                {
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.End
                };
                Grid.SetRow(separator, 1);
                Grid.SetColumnSpan(separator, 3);
                separator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
                grid.Children.Add(separator);

                return grid;
            }

            /// <summary>
            /// Row 0 is Auto and holds the word, the rings and the tap icon, and row 1 holds the
            /// definition. Column 0 takes the free width, column 1 sizes to the 20-unit rings and
            /// column 2 to the tap icon. MinimumHeightRequest keeps a row at least 60 units high.
            /// </summary>
            private static Grid CreateItemGrid()
            {
                var grid = new Grid
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    IsClippedToBounds = true,
                    MinimumHeightRequest = 60
                };
                // The row background comes from the entry's BackgroundColor property rather than
                // from a theme resource.
                grid.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                return grid;
            }

            private static Label CreateFavoriteIcon()
            {
                // The marker spans both rows and all three columns but is anchored top-left, with
                // a 1-unit negative top margin. The fontSolid resource must be an
                // OnPlatform<string>, or the cast throws; the result is then converted to the
                // platform's font name.
                var icon = new Label
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, -1, 0, 0),
                    Text = "\uF02E",
                    FontFamily = (OnPlatform<string>)Application.Current.Resources["fontSolid"]
                };
                Grid.SetRowSpan(icon, 2);
                Grid.SetColumnSpan(icon, 3);
                icon.SetDynamicResource(Label.TextColorProperty, "pinkTextColor");
                // The marker is visible only when the entry's FAVORITE value is true.
                icon.SetBinding(VisualElement.IsVisibleProperty, "FAVORITE");
                return icon;
            }

            /// <summary>
            /// leftMargin is 20 for iOS rows and 8 for Android rows. The spans use a OneTime
            /// binding, so they are read when the binding context is set and do not update on later
            /// property changes.
            /// </summary>
            private static Label CreateWordLabel(double leftMargin)
            {
                var label = new Label
                {
                    Margin = new Thickness(leftMargin, 5, 5, 5),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontAttributes = FontAttributes.None,
                    FontSize = 26,
                    FontFamily = (string)Application.Current.Resources["chineseFont"],
                    MaxLines = 1
                };
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 0);
                Grid.SetColumnSpan(label, 2);
                label.SetBinding(Label.FormattedTextProperty, new Binding("SimplifiedTraditionalSpans", BindingMode.OneTime));
                label.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
                return label;
            }

            /// <summary>
            /// The definition is rendered from HTML on one line. AutoFit is set to None, so long
            /// text is cut off at the tail instead of being shrunk.
            /// </summary>
            private static Forms9Patch.Label CreateDefinitionLabel(double leftMargin)
            {
                var label = new Forms9Patch.Label
                {
                    Margin = new Thickness(leftMargin, 5, 5, 5),
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                Grid.SetRow(label, 1);
                Grid.SetColumn(label, 0);
                Grid.SetColumnSpan(label, 2);
                label.SetBinding(Forms9Patch.Label.HtmlTextProperty, new Binding("HtmlDefinition", BindingMode.OneTime));
                label.SetValue(Forms9Patch.Label.LinesProperty, 1);
                label.SetValue(Forms9Patch.Label.AutoFitProperty, Forms9Patch.AutoFit.None);
                return label;
            }

            /// <summary>
            /// This ring spans radius 0.8 to 1, and the pinyin ring spans 0.5 to 0.7 in the same
            /// cell, so the pinyin ring sits inside this one with a gap between them.
            /// displayProperty and displayPath let iOS hide the ring through Opacity and Android
            /// through IsVisible.
            /// </summary>
            private static SfCircularProgressBar CreateWordProgress(BindableProperty displayProperty, string displayPath)
            {
                var ring = CreateProgressRing("Level", 0.8, 1);
                ring.SetBinding(ProgressBarBase.ProgressColorProperty, "ProgressColor");
                ring.SetDynamicResource(ProgressBarBase.TrackColorProperty, "titleBackgroundColor");
                ring.SetBinding(displayProperty, displayPath);
                return ring;
            }

            private static SfCircularProgressBar CreatePinyinProgress(BindableProperty displayProperty, string displayPath)
            {
                var ring = CreateProgressRing("PinyinLevel", 0.5, 0.7);
                ring.SetDynamicResource(ProgressBarBase.ProgressColorProperty, "pinyinColor");
                // The transparent track means only the pinyin progress arc is drawn, with no
                // background circle inside the word ring.
                ring.SetValue(ProgressBarBase.TrackColorProperty, Color.Transparent);
                ring.SetBinding(displayProperty, displayPath);
                return ring;
            }

            /// <summary>
            /// Both rings go in row 0, column 1, at 20 by 20 units and without a text value.
            /// </summary>
            private static SfCircularProgressBar CreateProgressRing(string progressPath, double innerRadius, double outerRadius)
            {
                var ring = new SfCircularProgressBar
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 5, 5, 0),
                    HeightRequest = 20,
                    WidthRequest = 20,
                    ShowProgressValue = false,
                    IndicatorInnerRadius = innerRadius,
                    IndicatorOuterRadius = outerRadius,
                    TrackInnerRadius = innerRadius,
                    TrackOuterRadius = outerRadius
                };
                Grid.SetRow(ring, 0);
                Grid.SetColumn(ring, 1);
                ring.SetBinding(ProgressBarBase.ProgressProperty, progressPath);
                // An animation duration of 0 makes the ring show its bound value immediately when
                // a row is bound, with no animated sweep.
                ring.SetValue(ProgressBarBase.AnimationDurationProperty, 0);
                return ring;
            }

            /// <summary>
            /// The tap icon takes column 2 of the top row. It is tinted from tapButtonColor and
            /// shown only when the entry's IsTapIconVisible is true.
            /// </summary>
            private static CustomImage CreateTapIcon()
            {
                var icon = new CustomImage
                {
                    Source = "cantap",
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 10, 8, 0),
                    HeightRequest = 10,
                    WidthRequest = 10
                };
                Grid.SetRow(icon, 0);
                Grid.SetColumn(icon, 2);
                icon.SetDynamicResource(CustomImage.TintColorProperty, "tapButtonColor");
                icon.SetBinding(VisualElement.IsVisibleProperty, "IsTapIconVisible");
                return icon;
            }
        }
    }
}
