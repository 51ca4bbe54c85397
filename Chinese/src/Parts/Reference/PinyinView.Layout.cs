/*
 * Builds the pinyin reference view in code as a three-row grid: two segmented tab bars in the auto
 * rows and five data grids of finals stacked in the star row. Factory helpers create each data
 * grid, tab bar, separator overlay and shadow frame and set its grid row. PlatformValue picks
 * between iOS and other-platform margins, padding and shadow elements. Both tab bars send
 * SelectionChanged to TabView_SelectionChanged, and every field stays null until
 * InitializeComponent runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reflection.Emit;

using System.Resources;

using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;

using Grid = Xamarin.Forms.Grid;

namespace Chinese.Parts.Reference
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PinyinView : CustomContentView
	{
		private Grid GridMain;
		private Grid GridTable2;
		private SfDataGrid dataGrid2;
		private Grid GridTable3;
		private SfDataGrid dataGrid3;
		private Grid GridTable4;
		private SfDataGrid dataGrid4;
		private Grid GridTable5;
		private SfDataGrid dataGrid5;
		private Grid GridTable1;
		private SfDataGrid dataGrid1;
		private ShadowFrame ShadowFrame2;
		private Grid GridTabViewZhuyin;
		private CustomSegmentedControl TabViewZhuyin;
		private VerticalSeparatorView LabelSegmentZhuyin1;
		private VerticalSeparatorView LabelSegmentZhuyin2;
		private Grid GridTabView;
		private CustomSegmentedControl TabView;
		private VerticalSeparatorView LabelSegment1;
		private VerticalSeparatorView LabelSegment2;
		private VerticalSeparatorView LabelSegment3;
		private VerticalSeparatorView LabelSegment4;
		private SeparatorView MainSeparator;

		/// <summary>
		/// Children added later draw above earlier ones in the same cell, so table 1 covers tables
		/// 2 to 5 in row 2, and the shadows and separators lie over the tables.
		/// </summary>
		private void InitializeComponent()
		{
			var dataGridStyle = new DataGridStyle();
			Resources = new ResourceDictionary();
			Resources.Add("dataGridStyle", dataGridStyle);

			SetDynamicResource(BackgroundColorProperty, "backgroundColor");
			IsClippedToBounds = true;

			GridMain = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
			GridMain.SetDynamicResource(BackgroundColorProperty, "backgroundColor");
			GridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			GridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			GridMain.RowDefinitions.Add(new RowDefinition());

			// Finals tables, all in the same row
			dataGrid2 = CreateDataGrid(dataGridStyle, "ai", "an", "ang", "ao", "ei", "en", "eng", "er");
			GridTable2 = CreateTableGrid(dataGrid2);
			GridMain.Children.Add(GridTable2);

			dataGrid3 = CreateDataGrid(dataGridStyle, "ia", "ian", "iang", "iao", "ie", "in", "ing", "iong", "iu");
			GridTable3 = CreateTableGrid(dataGrid3);
			GridMain.Children.Add(GridTable3);

			dataGrid4 = CreateDataGrid(dataGridStyle, "ua", "uai", "uan", "uang", "ui", "un", "uo");
			GridTable4 = CreateTableGrid(dataGrid4);
			GridMain.Children.Add(GridTable4);

			dataGrid5 = CreateDataGrid(dataGridStyle, "ou", "ong", "üan", "üe", "ün");
			GridTable5 = CreateTableGrid(dataGrid5);
			GridMain.Children.Add(GridTable5);

			dataGrid1 = CreateDataGrid(dataGridStyle, "a", "e", "ê", "i", "o", "u", "ü", "i");
			GridTable1 = CreateTableGrid(dataGrid1);
			GridMain.Children.Add(GridTable1);

			// Shadow below the tabs
			ShadowFrame2 = CreateShadowFrame();
			ShadowFrame2.Margin = new Thickness(0);
			ShadowFrame2.CornerRadius = 0;
			ShadowFrame2.SetValue(ShadowFrame.ShadowDistanceYProperty, 5f);
			ShadowFrame2.IsVisible = false;
			ShadowFrame2.VerticalOptions = LayoutOptions.Start;
			GridMain.Children.Add(PlatformValue<View>(ShadowFrame2, new Grid { HeightRequest = 0, VerticalOptions = LayoutOptions.End }));

			// Zhuyin tabs
			TabViewZhuyin = CreateTabView();
			LabelSegmentZhuyin1 = new VerticalSeparatorView { IsVisible = false };
			LabelSegmentZhuyin2 = new VerticalSeparatorView();
			GridTabViewZhuyin = CreateTabGrid(0, TabViewZhuyin, CreateSegmentGrid(LabelSegmentZhuyin1, LabelSegmentZhuyin2));
			GridMain.Children.Add(GridTabViewZhuyin);

			// Table tabs
			TabView = CreateTabView();
			LabelSegment1 = new VerticalSeparatorView { IsVisible = false };
			LabelSegment2 = new VerticalSeparatorView();
			LabelSegment3 = new VerticalSeparatorView();
			LabelSegment4 = new VerticalSeparatorView();
			GridTabView = CreateTabGrid(1, TabView, CreateSegmentGrid(LabelSegment1, LabelSegment2, LabelSegment3, LabelSegment4));
			GridMain.Children.Add(GridTabView);

			MainSeparator = new SeparatorView { VerticalOptions = LayoutOptions.Start, IsVisible = false };
			Grid.SetRow(MainSeparator, 2);
			MainSeparator.SetValue(SeparatorView.IsLightProperty, true);
			GridMain.Children.Add(MainSeparator);

			// Shadow at the bottom
			var bottomShadow = CreateShadowFrame();
			bottomShadow.HeightRequest = 10;
			bottomShadow.Margin = new Thickness(0, 0, 0, -10);
			bottomShadow.SetValue(ShadowFrame.ShadowDistanceYProperty, -5f);
			bottomShadow.VerticalOptions = LayoutOptions.End;
			GridMain.Children.Add(PlatformValue<View>(bottomShadow, new Grid { HeightRequest = 0, VerticalOptions = LayoutOptions.End }));

			// Separators shown on Android only
			GridMain.Children.Add(CreateAndroidSeparator(0, LayoutOptions.Start));
			GridMain.Children.Add(CreateAndroidSeparator(0, LayoutOptions.End));
			GridMain.Children.Add(CreateAndroidSeparator(1, LayoutOptions.End));

			Content = GridMain;
		}

		/// <summary>
		/// Returns the first argument only on iOS; Android and any other platform get the second.
		/// </summary>
		private static T PlatformValue<T>(T iOS, T android)
		{
			return Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS ? iOS : android;
		}

		/// <summary>
		/// Builds a grid with no visible header row whose first column, mapped to RowHeader, is
		/// bold. Each header string becomes a column mapped to Column1, Column2 and so on, so eight
		/// headers give nine columns.
		/// </summary>
		private static SfDataGrid CreateDataGrid(DataGridStyle style, params string[] headers)
		{
			var dataGrid = new SfDataGrid
			{
				GridStyle = style,
				AutoGenerateColumns = false,
				Margin = new Thickness(0, -1, 0, 0),
				FrozenColumnsCount = 1,
				FrozenRowsCount = 1,
				HeaderRowHeight = 0,
				ScrollingMode = ScrollingMode.Line,
				VerticalOverScrollMode = VerticalOverScrollMode.None
			};
			// All data grids share the single style instance passed in from InitializeComponent.
			dataGrid.SetDynamicResource(BackgroundColorProperty, "backgroundColor");
			dataGrid.SetValue(IsClippedToBoundsProperty, true);

			dataGrid.Columns.Add(new GridTextColumn { MappingName = "RowHeader", HeaderText = "", FontAttribute = FontAttributes.Bold });
			for (int i = 0; i < headers.Length; i++)
				dataGrid.Columns.Add(new GridTextColumn { MappingName = "Column" + (i + 1), HeaderText = headers[i] });

			return dataGrid;
		}

		private static Grid CreateTableGrid(SfDataGrid dataGrid)
		{
			var grid = new Grid
			{
				VerticalOptions = LayoutOptions.Fill,
				IsClippedToBounds = false,
				RowSpacing = 0,
				ColumnSpacing = 0,
				BackgroundColor = Color.Transparent,
				Margin = new Thickness(0)
			};
			// Every table grid goes in row 2, the star row, so all five overlap in one cell.
			Grid.SetRow(grid, 2);
			grid.Children.Add(dataGrid);
			return grid;
		}

		private static ShadowFrame CreateShadowFrame()
		{
			var frame = new ShadowFrame
			{
				HasShadow = true,
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.Fill
			};
			Grid.SetRow(frame, 2);
			frame.SetDynamicResource(BackgroundColorProperty, "backgroundColor");
			frame.SetDynamicResource(ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");
			frame.SetDynamicResource(ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
			frame.SetDynamicResource(ShadowFrame.ShadowColorProperty, "groupShadowColor");
			return frame;
		}

		/// <summary>
		/// This is an instance method, not static, because it wires the instance handler
		/// TabView_SelectionChanged.
		/// </summary>
		private CustomSegmentedControl CreateTabView()
		{
			var tabView = new CustomSegmentedControl
			{
				VisibleSegmentsCount = 2,
				FontAttributes = FontAttributes.Bold,
				Margin = PlatformValue(new Thickness(8, 4, 8, 8), new Thickness(0))
			};
			tabView.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, tabView);
			tabView.SetDynamicResource(SfSegmentedControl.CornerRadiusProperty, "groupCornerRadius");
			tabView.SelectionChanged += TabView_SelectionChanged;
			return tabView;
		}

		/// <summary>
		/// For n separators this makes 2n+1 columns, and separator i sits in column 2i+1. For
		/// example, two separators give star, 6, star, 3, star, with separators in columns 1 and 3.
		/// </summary>
		private static Grid CreateSegmentGrid(params VerticalSeparatorView[] separators)
		{
			var grid = new Grid
			{
				HeightRequest = 35,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				InputTransparent = true,
				ColumnSpacing = 0,
				Margin = PlatformValue(new Thickness(8, 4, 8, 8), new Thickness(0))
			};

			for (int i = 0; i < separators.Length; i++)
			{
				grid.ColumnDefinitions.Add(new ColumnDefinition());
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(i == 0 ? 6 : 3) });

				var separator = separators[i];
				separator.HorizontalOptions = LayoutOptions.End;
				separator.Margin = new Thickness(0, 8, 0, 8);
				Grid.SetColumn(separator, 2 * i + 1);
				grid.Children.Add(separator);
			}
			grid.ColumnDefinitions.Add(new ColumnDefinition());

			return grid;
		}

		private static Grid CreateTabGrid(int row, CustomSegmentedControl tabView, Grid segmentGrid)
		{
			var grid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				Margin = new Thickness(0),
				Padding = PlatformValue(new Thickness(0, 0, 0, 6), new Thickness(0))
			};
			Grid.SetRow(grid, row);
			grid.SetDynamicResource(BackgroundColorProperty, "backgroundColor");
			grid.Children.Add(tabView);
			// The segment grid is added after the tab bar, so its separators draw on top of the
			// tab bar.
			grid.Children.Add(segmentGrid);
			return grid;
		}

		private static SeparatorView CreateAndroidSeparator(int row, LayoutOptions verticalOptions)
		{
			var separator = new SeparatorView
			{
				VerticalOptions = verticalOptions,
				IsVisible = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android
			};
			Grid.SetRow(separator, row);
			return separator;
		}
	}
}
