/*
 * Builds, in code, the row view for each item of the study list: a two-row, three-column grid
 * whose left column holds the word and a favorite marker, whose right columns hold pinyin above
 * translations, and whose top-right corner stacks round status indicators. CreateStudyItemTemplate
 * wraps CreateStudyItemView in a DataTemplate factory, so each row gets its own view tree. Every
 * displayed value comes from bindings to the item's properties. Font families are looked up once
 * through FindStaticResource, while colors use dynamic resources so they follow later resource
 * changes such as a theme switch.
 */
using Chinese.Parts.Classes;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing {
    [XamlFilePath ("Parts/CharacterDrawing/StudyListView.xaml")]
    public partial class StudyListView : CustomContentView {

        /// <summary>
        /// The list invokes the factory lambda each time it needs a new row, so no control is
        /// shared between rows; the list also supplies the binding context, not this method.
        /// </summary>
        private DataTemplate CreateStudyItemTemplate () {
            return new DataTemplate (() => CreateStudyItemView ());
        }

        private View CreateStudyItemView () {
            // Column 0 is Auto so it sizes to the word, column 1 takes the remaining width, and
            // column 2 is Auto. Clipping to bounds keeps the negative-margin checkbox and the
            // overlapping indicators inside the row.
            var grid = new Grid {
                RowSpacing = 0,
                ColumnSpacing = 0,
                IsClippedToBounds = true,
                RowDefinitions = {
                    new RowDefinition (),
                    new RowDefinition ()
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition (),
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            grid.SetDynamicResource (VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");

            // The icon glyph comes from the fontSolid font. With no row or column set, it sits
            // top-left in column 0, sharing that cell with the word label.
            var favoriteLabel = new Label {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness (0, 0, 0, 0),
                Text = "\uF02E"
            };
            Grid.SetRowSpan (favoriteLabel, 2);
            favoriteLabel.SetDynamicResource (Label.FontSizeProperty, "microFont");
            favoriteLabel.SetDynamicResource (Label.TextColorProperty, "pinkTextColor");
            // The font is read once here, so a later change to this resource does not reach
            // existing rows; the cast throws if the resource is not a string.
            favoriteLabel.FontFamily = (string) FindStaticResource ("fontSolid");
            favoriteLabel.SetBinding (VisualElement.IsVisibleProperty, new Binding ("FAVORITE"));
            grid.Children.Add (favoriteLabel);

            // FontSize 35 is fixed, unlike the pinyin size, which is bound per item through
            // TranscriptionSize.
            var wordLabel = new Label {
                Margin = new Thickness (5, 5, 0, 5),
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.None,
                FontSize = 35,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow (wordLabel, 0);
            Grid.SetRowSpan (wordLabel, 2);
            Grid.SetColumn (wordLabel, 0);
            // With OneTime, the text is taken when the binding context is applied and is not
            // refreshed by later property change notifications on the item, whereas color and
            // opacity keep tracking it.
            wordLabel.SetBinding (Label.TextProperty, new Binding ("Word", BindingMode.OneTime));
            wordLabel.SetBinding (Label.TextColorProperty, new Binding ("WordColor"));
            wordLabel.FontFamily = (string) FindStaticResource ("chineseFont");
            wordLabel.SetBinding (VisualElement.OpacityProperty, new Binding ("Opacity"));
            grid.Children.Add (wordLabel);

            // The label spans columns 1 and 2, so the text can run under the corner indicators;
            // tail truncation ends long text with an ellipsis instead of wrapping it.
            var pinyinLabel = new Label {
                Margin = new Thickness (5, 5, 5, 2.5),
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.None,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow (pinyinLabel, 0);
            Grid.SetColumn (pinyinLabel, 1);
            Grid.SetColumnSpan (pinyinLabel, 2);
            pinyinLabel.SetBinding (Label.TextProperty, new Binding ("Pinyin", BindingMode.OneTime));
            pinyinLabel.SetDynamicResource (Label.TextColorProperty, "defaultTextColor");
            pinyinLabel.SetBinding (Label.FontSizeProperty, new Binding ("TranscriptionSize"));
            pinyinLabel.SetBinding (VisualElement.OpacityProperty, new Binding ("Opacity"));
            pinyinLabel.SetBinding (VisualElement.IsVisibleProperty, new Binding ("ShowPinyin"));
            grid.Children.Add (pinyinLabel);

            // The Small named size is resolved once per row for the current platform rather than
            // bound or taken from a resource.
            var translationLabel = new Label {
                Margin = new Thickness (5, 2.5, 5, 2),
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.None,
                FontSize = Device.GetNamedSize (NamedSize.Small, typeof (Label))
            };
            Grid.SetRow (translationLabel, 1);
            Grid.SetColumn (translationLabel, 1);
            Grid.SetColumnSpan (translationLabel, 2);
            translationLabel.SetBinding (Label.TextProperty, new Binding ("Translations", BindingMode.OneTime));
            translationLabel.SetDynamicResource (Label.TextColorProperty, "lightTextColor");
            translationLabel.SetBinding (VisualElement.OpacityProperty, new Binding ("Opacity"));
            translationLabel.SetBinding (VisualElement.IsVisibleProperty, new Binding ("ShowTranslation"));
            grid.Children.Add (translationLabel);

            // CornerRadius 10 on a 20 by 20 box gives a circle. This and the following indicators
            // all span the whole grid and align End/Start, so they stack in the same top-right
            // spot; children added later are drawn above earlier ones.
            var studyStateBox = new BoxView {
                CornerRadius = new CornerRadius (10),
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness (0, 5, 5, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumnSpan (studyStateBox, 3);
            Grid.SetRowSpan (studyStateBox, 2);
            studyStateBox.SetBinding (VisualElement.BackgroundColorProperty, "StudyStateColor");
            studyStateBox.SetBinding (VisualElement.OpacityProperty, new Binding ("StudyStateOpacity"));
            grid.Children.Add (studyStateBox);

            // Indicator and track both run from 0.8 to 1 of the control's radius, forming a thin
            // outer ring over the edge of the study-state circle. AnimationDuration 0 makes the
            // bound Level show at once instead of animating each time a row is bound.
            var levelProgressBar = new SfCircularProgressBar {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness (0, 5, 5, 0),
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
            Grid.SetColumn (levelProgressBar, 0);
            Grid.SetColumnSpan (levelProgressBar, 3);
            Grid.SetRowSpan (levelProgressBar, 2);
            levelProgressBar.SetBinding (ProgressBarBase.ProgressProperty, new Binding ("Level"));
            levelProgressBar.SetBinding (ProgressBarBase.ProgressColorProperty, new Binding ("ProgressColor"));
            levelProgressBar.SetDynamicResource (ProgressBarBase.TrackColorProperty, "titleBackgroundColor");
            levelProgressBar.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsWordVisible"));
            grid.Children.Add (levelProgressBar);

            // Radii 0.5 to 0.7 nest this ring inside the outer one in the same 20 by 20 area; the
            // transparent track leaves only the progress arc visible.
            var pinyinProgressBar = new SfCircularProgressBar {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness (0, 5, 5, 0),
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
            Grid.SetColumn (pinyinProgressBar, 0);
            Grid.SetColumnSpan (pinyinProgressBar, 3);
            Grid.SetRowSpan (pinyinProgressBar, 2);
            pinyinProgressBar.SetBinding (ProgressBarBase.ProgressProperty, new Binding ("PinyinLevel"));
            pinyinProgressBar.SetDynamicResource (ProgressBarBase.ProgressColorProperty, "pinyinColor");
            pinyinProgressBar.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsPinyinProgressVisible"));
            grid.Children.Add (pinyinProgressBar);

            // At 22 by 22 with margin 4, this box extends one unit past the 20 by 20 indicators at
            // margin 5 on every side. When IsEditing is true, it fully covers them as a backdrop
            // for the checkbox.
            var editingBox = new BoxView {
                CornerRadius = new CornerRadius (11),
                HeightRequest = 22,
                WidthRequest = 22,
                Margin = new Thickness (0, 4, 4, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumnSpan (editingBox, 3);
            Grid.SetRowSpan (editingBox, 2);
            editingBox.SetDynamicResource (VisualElement.BackgroundColorProperty, "buttonBackgroundColor");
            editingBox.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsEditing"));
            grid.Children.Add (editingBox);

            // InputTransparent means taps never toggle the checkbox itself, so its state only
            // mirrors the bound INCLUDED value. The negative margins pull it toward the corner
            // over the editing backdrop.
            var includedCheckBox = new SfCheckBox {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness (0, -2, -4, 0),
                InputTransparent = true
            };
            Grid.SetColumnSpan (includedCheckBox, 3);
            Grid.SetRowSpan (includedCheckBox, 2);
            includedCheckBox.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsEditing"));
            includedCheckBox.SetBinding (ToggleButton.IsCheckedProperty, new Binding ("INCLUDED"));
            includedCheckBox.SetDynamicResource (ToggleButton.CheckedColorProperty, "accentTextColor");
            includedCheckBox.SetDynamicResource (SfCheckBox.TickColorProperty, "groupBackgroundColor");
            // Checked and unchecked colors come from the same resource, so the box color never
            // changes and only the tick, colored from groupBackgroundColor, shows the state.
            includedCheckBox.SetDynamicResource (ToggleButton.UncheckedColorProperty, "accentTextColor");
            grid.Children.Add (includedCheckBox);

            return grid;
        }

        /// <summary>
        /// Searches this view's own dictionary first, so a key defined there overrides the
        /// application's. Otherwise it falls back to the application-level dictionary indexer, with
        /// nothing beyond it. It runs while a row is being created, so the value it returns stays
        /// fixed for that row.
        /// </summary>
        private object FindStaticResource (string key) {
            if (Resources != null && Resources.TryGetValue (key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
