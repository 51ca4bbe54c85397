/*
 * Builds, in code, the cell for one entry of a study list: a three-row grid with the word, its
 * pinyin and its translations stacked on the left, and indicators overlapping in the top-right
 * corner. Each element is either bound to a property of the cell's binding context or tied to a
 * dynamic resource, so theme changes restyle existing cells. The two font families are instead
 * read from the application resources once, when the cell is built.
 */
using Syncfusion.XForms.ProgressBar;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Chinese.Parts.Classes;

namespace Chinese.Parts.CharacterDrawing
{
	public partial class StudyListView : CustomContentView
	{
		private sealed partial class DrawingStudyTemplate
		{
			/// <summary>
			/// Each call builds a fresh element tree, so no view is shared between cells.
			/// </summary>
			internal object LoadDataTemplate()
			{
				Grid grid = new Grid
				{
					RowSpacing = 0,
					ColumnSpacing = 0,
					IsClippedToBounds = true
				};
				grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
				// The first row takes the remaining height, while the pinyin and translation rows
				// size to their labels.
				grid.RowDefinitions.Add(new RowDefinition());
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				// Shows a single glyph from the font named by the fontSolid resource.
				Label favoriteLabel = new Label
				{
					VerticalOptions = LayoutOptions.Start,
					HorizontalOptions = LayoutOptions.Start,
					Margin = new Thickness(0, 0, 0, 0),
					Text = "\uF02E",
					FontFamily = (string)Application.Current.Resources["fontSolid"]
				};
				// Spanning all rows with Start alignment pins the glyph to the top-left corner,
				// over the word label.
				Grid.SetRowSpan(favoriteLabel, 3);
				favoriteLabel.SetDynamicResource(Label.FontSizeProperty, "microFont");
				favoriteLabel.SetDynamicResource(Label.TextColorProperty, "pinkTextColor");
				// FAVORITE must supply a boolean, since it drives visibility directly.
				favoriteLabel.SetBinding(VisualElement.IsVisibleProperty, "FAVORITE");
				grid.Children.Add(favoriteLabel);

				Label wordLabel = new Label
				{
					Margin = new Thickness(5, 5, 5, 2.5),
					FontAttributes = FontAttributes.None,
					FontFamily = (string)Application.Current.Resources["chineseFont"],
					MaxLines = 1,
					LineBreakMode = LineBreakMode.TailTruncation
				};
				Grid.SetRow(wordLabel, 0);
				Grid.SetColumn(wordLabel, 0);
				// The text is read once for each binding context, while colour and opacity keep
				// following later changes.
				wordLabel.SetBinding(Label.TextProperty, "Word", BindingMode.OneTime);
				wordLabel.SetBinding(Label.TextColorProperty, "WordColor");
				wordLabel.SetDynamicResource(Label.FontSizeProperty, "xlargeFont");
				wordLabel.SetBinding(VisualElement.OpacityProperty, "Opacity");
				grid.Children.Add(wordLabel);

				Label pinyinLabel = new Label
				{
					Margin = new Thickness(5, 0, 5, 0),
					FontAttributes = FontAttributes.None,
					MaxLines = 1,
					LineBreakMode = LineBreakMode.TailTruncation
				};
				Grid.SetRow(pinyinLabel, 1);
				Grid.SetColumn(pinyinLabel, 0);
				pinyinLabel.SetBinding(Label.TextProperty, "Pinyin", BindingMode.OneTime);
				pinyinLabel.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
				// The font size comes from the item rather than from a theme resource.
				pinyinLabel.SetBinding(Label.FontSizeProperty, "TranscriptionSize");
				pinyinLabel.SetBinding(VisualElement.OpacityProperty, "Opacity");
				pinyinLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowPinyin");
				grid.Children.Add(pinyinLabel);

				Label translationLabel = new Label
				{
					Margin = new Thickness(5, 2.5, 5, 5),
					LineBreakMode = LineBreakMode.TailTruncation,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
				};
				Grid.SetRow(translationLabel, 2);
				Grid.SetColumn(translationLabel, 0);
				translationLabel.SetBinding(Label.TextProperty, "Translations", BindingMode.OneTime);
				translationLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
				translationLabel.SetBinding(VisualElement.OpacityProperty, "Opacity");
				translationLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowTranslation");
				grid.Children.Add(translationLabel);

				// A 20 by 20 box with a corner radius of 10 draws as a circle. It has no row or
				// column set, so it sits in row 0, column 0, aligned to the top-right corner. The
				// two progress rings below use the same size and margin and are added later, so
				// they draw over it.
				BoxView studyStateBox = new BoxView
				{
					CornerRadius = new CornerRadius(10),
					HeightRequest = 20,
					WidthRequest = 20,
					Margin = new Thickness(0, 5, 5, 0),
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Start
				};
				studyStateBox.SetBinding(VisualElement.BackgroundColorProperty, "StudyStateColor");
				studyStateBox.SetBinding(VisualElement.OpacityProperty, "StudyStateOpacity");
				grid.Children.Add(studyStateBox);

				// Outer ring, covering radii 0.8 to 1 of the shared circle. With an animation
				// duration of 0, a newly bound value shows at once.
				SfCircularProgressBar levelProgressBar = new SfCircularProgressBar
				{
					HorizontalOptions = LayoutOptions.End,
					Margin = new Thickness(0, 5, 5, 0),
					HeightRequest = 20,
					WidthRequest = 20,
					ShowProgressValue = false,
					AnimationDuration = 0,
					VerticalOptions = LayoutOptions.Start,
					IndicatorInnerRadius = 0.8,
					IndicatorOuterRadius = 1,
					TrackInnerRadius = 0.8,
					TrackOuterRadius = 1
				};
				Grid.SetRow(levelProgressBar, 0);
				Grid.SetRowSpan(levelProgressBar, 3);
				levelProgressBar.SetBinding(ProgressBarBase.ProgressProperty, "Level");
				levelProgressBar.SetBinding(ProgressBarBase.ProgressColorProperty, "ProgressColor");
				levelProgressBar.SetDynamicResource(ProgressBarBase.TrackColorProperty, "titleBackgroundColor");
				levelProgressBar.SetBinding(VisualElement.OpacityProperty, "WordProgressOpacity");
				grid.Children.Add(levelProgressBar);

				// Inner ring at radii 0.5 to 0.7. Its transparent track lets the box and the outer
				// ring show through, so only the progress arc is drawn.
				SfCircularProgressBar pinyinProgressBar = new SfCircularProgressBar
				{
					HorizontalOptions = LayoutOptions.End,
					Margin = new Thickness(0, 5, 5, 0),
					HeightRequest = 20,
					WidthRequest = 20,
					ShowProgressValue = false,
					TrackColor = Color.Transparent,
					AnimationDuration = 0,
					VerticalOptions = LayoutOptions.Start,
					IndicatorInnerRadius = 0.5,
					IndicatorOuterRadius = 0.7,
					TrackInnerRadius = 0.5,
					TrackOuterRadius = 0.7
				};
				Grid.SetRow(pinyinProgressBar, 0);
				Grid.SetRowSpan(pinyinProgressBar, 3);
				pinyinProgressBar.SetBinding(ProgressBarBase.ProgressProperty, "PinyinLevel");
				pinyinProgressBar.SetDynamicResource(ProgressBarBase.ProgressColorProperty, "pinyinColor");
				pinyinProgressBar.SetBinding(VisualElement.OpacityProperty, "PinyinProgressOpacity");
				grid.Children.Add(pinyinProgressBar);

				// Being input-transparent, the check box passes taps through to the cell and only
				// displays INCLUDED. The negative margin pulls it slightly past the top-right
				// corner.
				SfCheckBox includeCheckBox = new SfCheckBox
				{
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Start,
					Margin = new Thickness(0, -2, -4, 0),
					InputTransparent = true
				};
				Grid.SetRow(includeCheckBox, 0);
				Grid.SetRowSpan(includeCheckBox, 3);
				// It appears only while IsEditing is true. Because it is added last, it draws on
				// top of the rings in the same corner.
				includeCheckBox.SetBinding(VisualElement.IsVisibleProperty, "IsEditing");
				includeCheckBox.SetBinding(ToggleButton.IsCheckedProperty, "INCLUDED");
				includeCheckBox.SetDynamicResource(ToggleButton.CheckedColorProperty, "accentTextColor");
				includeCheckBox.SetDynamicResource(SfCheckBox.TickColorProperty, "groupBackgroundColor");
				includeCheckBox.SetDynamicResource(ToggleButton.UncheckedColorProperty, "accentTextColor");
				grid.Children.Add(includeCheckBox);

				return grid;
			}
		}
	}
}
