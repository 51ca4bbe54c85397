/*
 * Builds this view's layout in code rather than from XAML, as a two-row grid with the search bar
 * in the top row and the data grid in the second. The second row also holds overlays added later,
 * so they draw above the data grid: a hidden header strip with its shadow and a separator, plus a
 * loading indicator spanning both rows. Eight template columns bind each cell to per-column row
 * properties. The constructor builds this tree first, then localizes the search bar, hooks grid
 * taps and loads data.
 */
using System;
using Microsoft.AppCenter.Crashes;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Reference
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GrammarView : CustomContentView
    {
        /// <summary>
        /// All of these are created in InitializeComponent, so none is usable before it has run.
        /// </summary>
        Grid GridMain;
        Grid GridGrammar;
        Grid GridHeaderRow;
        Grid gridSearch;
        SfDataGrid dataGrid;
        ShadowFrame ShadowFrame1;
        ShadowFrame ShadowFrame2;
        WaitingIndicator ActivityIndicator;
        DoneSearchBar searchBar;
        SeparatorView MainSeparator;

        // The table shown, and its family (Classifiers, Pronouns, GrammaticalWords, or 0 for the
        // multi-column tables); height of the header strip and of the multi-column rows.
        ReferenceType referenceType;
        ReferenceType type;
        double headerRowHeight = 50;

        public GrammarView(CustomNavigationPage np, MainContentPage cp, ReferenceType referenceType)
        {
            try
            {
                // Creates searchBar and dataGrid, which the lines below dereference.
                InitializeComponent();
            }
            catch(Exception e)
            {
                // A layout failure is reported to App Center and the constructor carries on.
                Crashes.TrackError(e);
            }

            ParentNavigationPage = np;
            ParentContentPage = cp;
            this.referenceType = referenceType;
            // Replaces the fixed placeholder set during layout with text in the current app
            // language.
            searchBar.Placeholder = Localization.Language[App.Language].Search;

            dataGrid.GridTapped += DataGridOnGridTapped;
            LoadGrammar();
        }

        private void InitializeComponent()
        {
            var dataGridStyle = new DataGridStyle();
            Resources = new ResourceDictionary();
            Resources.Add("dataGridStyle", dataGridStyle);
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

            dataGrid = new SfDataGrid
            {
                GridStyle = dataGridStyle,
                AutoGenerateColumns = false,
                Margin = new Thickness(0, -1, 0, 0)
            };
            dataGrid.SetDynamicResource(BackgroundColorProperty, "backgroundColor");
            dataGrid.SetValue(Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
            dataGrid.QueryRowHeight += DataGrid_OnQueryRowHeight;
            dataGrid.Columns.Add(CreateColumn("Column1", ColumnSizer.Star, () => CreateCellTemplate(1).CreateContent()));
            dataGrid.Columns.Add(CreateColumn("Column2", ColumnSizer.Auto, () => CreateCellTemplate(2).CreateContent()));
            dataGrid.Columns.Add(CreateColumn("Column3", ColumnSizer.Auto, () => CreateCellTemplate(3).CreateContent()));
            dataGrid.Columns.Add(CreateColumn("Column4", ColumnSizer.Auto, () => CreateCellTemplate(4).CreateContent()));
            dataGrid.Columns.Add(CreateColumn("Column5", ColumnSizer.Auto, () => CreateCellTemplate(5).CreateContent()));
            dataGrid.Columns.Add(CreateColumn("Column6", ColumnSizer.Auto, () => CreateCellTemplate(6).CreateContent()));
            dataGrid.Columns.Add(CreateColumn("Column7", ColumnSizer.Auto, () => CreateCellTemplate(7).CreateContent()));
            dataGrid.Columns.Add(CreateColumn("Column8", ColumnSizer.Auto, () => CreateCellTemplate(8).CreateContent()));
            GridGrammar.Children.Add(dataGrid);
            GridMain.Children.Add(GridGrammar);

            ShadowFrame2 = new ShadowFrame
            {
                HasShadow = true,
                Margin = new Thickness(0, 0, 0, 0),
                CornerRadius = 0,
                Padding = new Thickness(0),
                IsVisible = false,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(ShadowFrame2, 1);
            ShadowFrame2.SetValue(ShadowFrame.ShadowDistanceYProperty, 5f);
            ApplyGroupShadow(ShadowFrame2);
            GridMain.Children.Add(ShadowFrame2);

            GridHeaderRow = new Grid
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(GridHeaderRow, 1);
            GridHeaderRow.SetDynamicResource(BackgroundColorProperty, "backgroundColor");
            GridMain.Children.Add(GridHeaderRow);

            ActivityIndicator = new WaitingIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = true
            };
            Grid.SetRow(ActivityIndicator, 0);
            Grid.SetRowSpan(ActivityIndicator, 2);
            Grid.SetColumnSpan(ActivityIndicator, 1);
            ActivityIndicator.SetDynamicResource(WaitingIndicator.ColorProperty, "listViewItemBackgroundColor");
            GridMain.Children.Add(ActivityIndicator);

            ShadowFrame1 = new ShadowFrame
            {
                HasShadow = true,
                IsVisible = false,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(ShadowFrame1, 0);
            ApplyGroupShadow(ShadowFrame1);
            GridMain.Children.Add(ShadowFrame1);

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
                Margin = new Thickness(0),
                IsVisible = true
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

            MainSeparator = new SeparatorView
            {
                VerticalOptions = LayoutOptions.Start,
                IsVisible = true
            };
            Grid.SetRow(MainSeparator, 1);
            MainSeparator.SetValue(SeparatorView.IsLightProperty, true);
            GridMain.Children.Add(MainSeparator);

            View bottomShadow;
            if (Device.RuntimePlatform == Device.iOS)
            {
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
                ApplyGroupShadow(shadowFrame);
                bottomShadow = shadowFrame;
            }
            else
            {
                bottomShadow = new Grid
                {
                    HeightRequest = 0,
                    VerticalOptions = LayoutOptions.End
                };
            }
            GridMain.Children.Add(bottomShadow);

            bool showSeparators = Device.RuntimePlatform == Device.Android;

            var topSeparator = new SeparatorView
            {
                VerticalOptions = LayoutOptions.Start,
                IsVisible = showSeparators
            };
            Grid.SetRow(topSeparator, 0);
            GridMain.Children.Add(topSeparator);

            var bottomSeparator = new SeparatorView
            {
                VerticalOptions = LayoutOptions.End,
                IsVisible = showSeparators
            };
            Grid.SetRow(bottomSeparator, 0);
            GridMain.Children.Add(bottomSeparator);

            Content = GridMain;
        }

        /// <summary>
        /// The column's template factory calls loadCellTemplate each time, which builds a fresh
        /// inner template and returns its Label.
        /// </summary>
        private static GridTemplateColumn CreateColumn(string mappingName, ColumnSizer columnSizer, Func<object> loadCellTemplate)
        {
            return new GridTemplateColumn
            {
                MappingName = mappingName,
                ColumnSizer = columnSizer,
                CellTextSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                CellTemplate = new DataTemplate(loadCellTemplate)
            };
        }

        /// <summary>
        /// For column 3 the Label binds Spans3, TextColor3, FontFamily3, FontSize3 and
        /// TextAlignment3. Because the bindings are OneTime, each value is read once when the cell
        /// gets its row.
        /// </summary>
        private static DataTemplate CreateCellTemplate(int column)
        {
            return new DataTemplate(() =>
            {
                var label = new Label { VerticalTextAlignment = TextAlignment.Center };
                label.SetBinding(Label.FormattedTextProperty, new Binding("Spans" + column, BindingMode.OneTime));
                label.SetBinding(Label.TextColorProperty, new Binding("TextColor" + column, BindingMode.OneTime));
                label.SetBinding(Label.FontFamilyProperty, new Binding("FontFamily" + column, BindingMode.OneTime));
                label.SetBinding(Label.FontSizeProperty, new Binding("FontSize" + column, BindingMode.OneTime));
                label.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding("TextAlignment" + column, BindingMode.OneTime));
                return label;
            });
        }

        /// <summary>
        /// Dynamic resources let a theme change restyle every shadow frame.
        /// </summary>
        private static void ApplyGroupShadow(ShadowFrame frame)
        {
            frame.SetDynamicResource(BackgroundColorProperty, "backgroundColor");
            frame.SetDynamicResource(ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");
            frame.SetDynamicResource(ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
            frame.SetDynamicResource(ShadowFrame.ShadowColorProperty, "groupShadowColor");
        }
    }
}
