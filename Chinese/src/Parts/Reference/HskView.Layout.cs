/*
 * Builds the HSK reference view's visual tree in code: a two-row grid with a search bar in the top
 * row and a grouped, multi-select list in the second, plus a waiting indicator centred across both
 * rows. The constructor runs InitializeComponent, which registers the item and group-header
 * templates in Resources before the list reads them back by key. Item visuals come from
 * EntryTemplate, which builds an iOS layout and an Android layout for each item and picks one with
 * OnPlatform. Most colours are dynamic resources, so they follow the active theme.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese.Parts.Classes;

namespace Chinese.Parts.Reference
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HskView : CustomContentView
    {
        private DoneSearchBar searchBar;
        private Grid gridSearch;

        private CustomListView listViewGrammar;
        private Grid GridGrammar;
        private Grid GridMain;

        /// <summary>
        /// These keys are used both to register the templates and to look them up for the list, so
        /// one constant serves both sides.
        /// </summary>
        private const string GrammarTemplate = "GrammarTemplate";
        private const string GroupHeaderTemplate = "GroupHeaderTemplate";
        private WaitingIndicator ActivityIndicator;

        public HskView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resources must be filled first, because the list casts Resources[key] to DataTemplate.
        /// Children added later draw above earlier ones in the same cell. On iOS a 10-unit shadow
        /// frame sits at the bottom of row 1 with a negative margin and an upward shadow offset. On
        /// Android an empty zero-height grid is added instead, and the two separators in row 0
        /// become visible.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("countConverter", new GroupCountConverter());
            Resources.Add(GrammarTemplate, new DataTemplate(new EntryTemplate().LoadDataTemplate));
            Resources.Add(GroupHeaderTemplate, new DataTemplate(new GroupHeaderTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate));

            SetDynamicResource(BackgroundColorProperty, "backgroundColor");
            IsClippedToBounds = true;

            GridMain = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            GridMain.SetDynamicResource(BackgroundColorProperty, "backgroundColor");
            GridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            GridMain.RowDefinitions.Add(new RowDefinition());

            GridGrammar = new Grid
            {
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = false,
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 0, 0)
            };
            Grid.SetRow(GridGrammar, 1);

            listViewGrammar = new CustomListView();
            Grid.SetRow(listViewGrammar, 0);
            listViewGrammar.ItemTemplate = (DataTemplate)Resources[GrammarTemplate];
            listViewGrammar.GroupHeaderTemplate = (DataTemplate)Resources[GroupHeaderTemplate];
            listViewGrammar.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple;
            listViewGrammar.VerticalOptions = LayoutOptions.Fill;
            listViewGrammar.HorizontalOptions = LayoutOptions.FillAndExpand;
            listViewGrammar.AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.Height;
            listViewGrammar.IsStickyGroupHeader = true;
            listViewGrammar.ItemTapped += ListView_ItemTapped;
            listViewGrammar.ItemSpacing = new Thickness(0);
            listViewGrammar.SetDynamicResource(BackgroundColorProperty, "backgroundColor");
            listViewGrammar.Margin = new Thickness(0, 0, 0, 0);
            listViewGrammar.AllowGroupExpandCollapse = true;
            GridGrammar.Children.Add(listViewGrammar);
            GridMain.Children.Add(GridGrammar);

            ActivityIndicator = new WaitingIndicator
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = true
            };
            Grid.SetRow(ActivityIndicator, 0);
            Grid.SetRowSpan(ActivityIndicator, 2);
            Grid.SetColumnSpan(ActivityIndicator, 1);
            ActivityIndicator.SetDynamicResource(WaitingIndicator.ColorProperty, "listViewItemBackgroundColor");
            GridMain.Children.Add(ActivityIndicator);

            gridSearch = new Grid
            {
                Padding = new Thickness(0)
            };
            Grid.SetRow(gridSearch, 0);
            gridSearch.SetDynamicResource(BackgroundColorProperty, "backgroundColor");

            searchBar = new DoneSearchBar
            {
                Placeholder = "Recherche...",
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0)
            };
            Grid.SetColumn(searchBar, 0);
            searchBar.SetDynamicResource(SearchBar.PlaceholderColorProperty, "lightTextColor");
            searchBar.TextChanged += Handle_TextChanged;
            searchBar.Unfocused += Handle_Unfocused;
            searchBar.SetDynamicResource(DoneSearchBar.TextTintProperty, "searchBarTextColor");
            searchBar.SetDynamicResource(SearchBar.TextColorProperty, "searchBarTextColor");
            searchBar.SetDynamicResource(DoneSearchBar.BarTintProperty, "backgroundColor");
            gridSearch.Children.Add(searchBar);
            GridMain.Children.Add(gridSearch);

            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    var shadowFrame = new ShadowFrame
                    {
                        HasShadow = true,
                        HeightRequest = 10,
                        Margin = new Thickness(0, 0, 0, -10),
                        Padding = new Thickness(0),
                        VerticalOptions = LayoutOptions.End,
                        HorizontalOptions = LayoutOptions.Fill
                    };
                    Grid.SetRow(shadowFrame, 1);
                    shadowFrame.SetValue(ShadowFrame.ShadowDistanceYProperty, -5f);
                    shadowFrame.SetDynamicResource(BackgroundColorProperty, "backgroundColor");
                    shadowFrame.SetDynamicResource(ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");
                    shadowFrame.SetDynamicResource(ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
                    shadowFrame.SetDynamicResource(ShadowFrame.ShadowColorProperty, "groupShadowColor");
                    GridMain.Children.Add(shadowFrame);
                    break;
                case Device.Android:
                    GridMain.Children.Add(new Grid
                    {
                        HeightRequest = 0,
                        VerticalOptions = LayoutOptions.End
                    });
                    break;
            }

            var topSeparator = new SeparatorView
            {
                VerticalOptions = LayoutOptions.Start,
                IsVisible = Device.RuntimePlatform == Device.Android
            };
            Grid.SetRow(topSeparator, 0);
            GridMain.Children.Add(topSeparator);

            var bottomSeparator = new SeparatorView
            {
                VerticalOptions = LayoutOptions.End,
                IsVisible = Device.RuntimePlatform == Device.Android
            };
            Grid.SetRow(bottomSeparator, 0);
            GridMain.Children.Add(bottomSeparator);

            Content = GridMain;
        }

        /// <summary>
        /// The list calls LoadDataTemplate to create the visuals for an item.
        /// </summary>
        private sealed class EntryTemplate
        {
            internal object LoadDataTemplate()
            {
                var root = new Grid();
                root.SetDynamicResource(VisualElement.BackgroundColorProperty, "backgroundColor");

                // The 8-unit bottom margin spaces the rounded iOS cards apart, while the Android
                // layout marks item edges with separator lines.
                var iosFrame = new CustomListViewItemFrame
                {
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 0, 0, 8)
                };
                iosFrame.SetDynamicResource(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "groupCornerRadius");

                var iosGrid = CreateItemGrid();
                // CreateEntryGrid is called once per platform layout because a view can have only
                // one parent.
                iosGrid.Children.Add(CreateEntryGrid());
                iosFrame.Content = iosGrid;

                var androidGrid = CreateItemGrid();
                androidGrid.Children.Add(CreateEntryGrid());
                androidGrid.Children.Add(new SeparatorView { VerticalOptions = LayoutOptions.End });
                androidGrid.Children.Add(CreateTabletSeparator(LayoutOptions.Start));
                androidGrid.Children.Add(CreateTabletSeparator(LayoutOptions.End));

                // Both layouts are built, but OnPlatform yields only the one matching
                // Device.RuntimePlatform.
                var platformView = new OnPlatform<View>();
                platformView.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = iosFrame });
                platformView.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = androidGrid });

                root.Children.Add(platformView);
                return root;
            }

            private static Grid CreateItemGrid()
            {
                var grid = new Grid
                {
                    RowSpacing = 0,
                    IsClippedToBounds = true
                };
                // This sets the theme colour as the outer Background, while the inner entry grid
                // binds BackgroundColor to the item, so a per-item colour draws over it.
                grid.SetDynamicResource(VisualElement.BackgroundProperty, "listViewItemBackgroundColor");
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                return grid;
            }

            private static Grid CreateEntryGrid()
            {
                var grid = new Grid
                {
                    RowSpacing = 0,
                    IsClippedToBounds = true
                };
                grid.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // This box fills row 0 behind the grammar label, giving the title a coloured band.
                var titleBackground = new BoxView();
                Grid.SetRow(titleBackground, 0);
                titleBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
                grid.Children.Add(titleBackground);

                grid.Children.Add(CreateSpansLabel(0, "GrammarSpans"));
                grid.Children.Add(CreateSpansLabel(1, "ExampleCompleteSpans"));
                return grid;
            }

            private static Label CreateSpansLabel(int row, string path)
            {
                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(10, 10, 5, 10),
                    LineHeight = 1.1
                };
                Grid.SetRow(label, row);
                // With OneTime, the spans are read once when the item binds, so later changes to
                // the property don't redraw the label.
                label.SetBinding(Label.FormattedTextProperty, path, BindingMode.OneTime);
                label.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
                return label;
            }

            private static VerticalSeparatorView CreateTabletSeparator(LayoutOptions horizontalOptions)
            {
                var separator = new VerticalSeparatorView { HorizontalOptions = horizontalOptions };
                Grid.SetRow(separator, 0);
                // Both tablet separators sit in row 0, one at each horizontal edge, and show only
                // when the bound IsTablet is true.
                separator.SetBinding(VisualElement.IsVisibleProperty, "IsTablet");
                return separator;
            }
        }
    }
}
