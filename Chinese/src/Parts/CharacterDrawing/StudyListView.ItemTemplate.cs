/*
 * Builds in code the view tree for one study item in a list: a root grid holds a clipped, rounded
 * frame, and inside it a 2x2 grid places the item cell, a bottom separator and two vertical
 * separators. Almost every visual property is either bound by name to a DrawingStudy member or
 * linked to an application resource. The item's own data therefore drives text, colours, progress,
 * opacity and visibility, while resource-linked colours and sizes follow the theme. A state dot,
 * two progress rings, an edit circle and a checkbox share the top-right corner, and later children
 * are drawn over earlier ones.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ProgressBar;
using Chinese.Parts.Classes;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class StudyListView : CustomContentView
    {
        private sealed partial class StudyItemTemplate
        {
            #region Méthodes génériques
            /// <summary>
            /// Each call builds a new, independent tree, and nothing is cached. Bindings name only
            /// a path and give no source, so they resolve against whatever BindingContext the
            /// returned root ends up with.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new Grid();
                // The root's background follows the "backgroundColor" resource, so the area
                // outside the frame's rounded corners matches the theme.
                root.SetDynamicResource( VisualElement.BackgroundColorProperty, "backgroundColor" );

                // Clipping with zero padding lets the rounded corners cut the inner content flush
                // at the edge.
                var frame = new CustomListViewItemFrame
                {
                    IsClippedToBounds = true,
                    Padding = new Thickness(0)
                };
                // The corner radius comes from the item, so each item can be rounded differently.
                // OneWay lets later changes on the item reach the frame.
                frame.SetBinding( Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, nameof( DrawingStudy.CornerRadius ), BindingMode.OneWay );

                // Row 0 (star) holds the item and row 1 (Auto) holds the bottom separator. Column
                // 0 (star) holds the item and column 1 (Auto) holds the right separator. Zero
                // spacing makes the separators touch the item.
                var content = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    IsClippedToBounds = true,
                    RowDefinitions =
                    {
                        new RowDefinition(),
                        new RowDefinition { Height = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString( "Auto" ) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(),
                        new ColumnDefinition { Width = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString( "Auto" ) }
                    }
                };

                // The word gets the star row. Pinyin and translations get Auto rows, which
                // collapse when their label is hidden.
                var itemGrid = new Grid()
                {
                    RowSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition(),
                        new RowDefinition() { Height = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString( "Auto" ) },
                        new RowDefinition() { Height = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString( "Auto" ) },
                    }
                };
                // The cell background is bound to the item rather than a resource, so each item
                // can carry its own colour.
                itemGrid.SetBinding( VisualElement.BackgroundColorProperty, nameof( DrawingStudy.BackgroundColor ) );

                var favoriteLabel = new Label()
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 0, 0, 0),
                    Text = "\uf02e",
                    FontFamily = (string)(OnPlatform<string>)Application.Current.Resources[ "fontSolid" ]
                };
                // Spanning all three rows with Start alignment pins the glyph to the top-left
                // corner over the word, whichever rows are visible.
                Grid.SetRowSpan( favoriteLabel, 3 );
                favoriteLabel.SetDynamicResource( Label.FontSizeProperty, "microFont" );
                favoriteLabel.SetDynamicResource( Label.TextColorProperty, "pinkTextColor" );
                // The glyph shows only when FAVORITE is true. Its opacity comes from a resource,
                // not from the item's Opacity.
                favoriteLabel.SetBinding( VisualElement.IsVisibleProperty, nameof( DrawingStudy.FAVORITE ) );
                favoriteLabel.SetDynamicResource( VisualElement.OpacityProperty, "favoriteOpacity" );
                itemGrid.Children.Add( favoriteLabel );

                // With one line and AutoFit on width, the label shrinks its font to fit the
                // column, down to MinFontSize 8, before truncating the tail.
                var wordLabel = new Forms9Patch.Label
                {
                    Margin = new Thickness(5, 5, 5, 2.5),
                    FontAttributes = (FontAttributes) new FontAttributesConverter().ConvertFromInvariantString( "None" ),
                    Lines = 1,
                    AutoFit = Forms9Patch.AutoFit.Width,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MinFontSize = 8,
                };
                Grid.SetRow( wordLabel, 0 );
                Grid.SetColumn( wordLabel, 0 );
                // OneTime reads Word when the binding context is applied and ignores later change
                // notifications from the same item.
                wordLabel.SetBinding( Label.TextProperty, nameof( DrawingStudy.Word ), BindingMode.OneTime );
                wordLabel.SetBinding( Label.TextColorProperty, nameof( DrawingStudy.WordColor ) );
                // Size follows "xlargeFont" dynamically. The next line casts to the base Label to
                // set the family from "chineseFont", which is read once here and does not follow
                // later resource changes.
                wordLabel.SetDynamicResource( Label.FontSizeProperty, "xlargeFont" );
                ( (Label) wordLabel ).FontFamily = Application.Current.Resources[ "chineseFont" ] as string;
                // Word, pinyin and translations all bind to the same Opacity, so the text fades as
                // one.
                wordLabel.SetBinding( VisualElement.OpacityProperty, nameof( DrawingStudy.Opacity ) );
                itemGrid.Children.Add( wordLabel );

                // Pinyin :
                // --------
                var pinyinLabel = new Forms9Patch.Label
                {
                    Margin = new Thickness( 5, 0, 5, 0 ),
                    FontAttributes = (FontAttributes) new FontAttributesConverter().ConvertFromInvariantString( "None" ),
                    Lines = 1,
                    AutoFit = Forms9Patch.AutoFit.Width,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MinFontSize = 8,
                };
                Grid.SetRow( pinyinLabel, 1 );
                Grid.SetColumn( pinyinLabel, 0 );
                // OneTime here too, so a changed Pinyin on the same item is not shown.
                pinyinLabel.SetBinding( Label.TextProperty, nameof( DrawingStudy.Pinyin ), BindingMode.OneTime );
                pinyinLabel.SetDynamicResource( Label.TextColorProperty, "defaultTextColor" );
                // The font size comes from the item's TranscriptionSize rather than a theme
                // resource.
                pinyinLabel.SetBinding( Label.FontSizeProperty, nameof( DrawingStudy.TranscriptionSize ) );
                pinyinLabel.SetBinding( VisualElement.OpacityProperty, nameof( DrawingStudy.Opacity ) );
                // When ShowPinyin is false, row 1 collapses and the translations move up under the
                // word.
                pinyinLabel.SetBinding( VisualElement.IsVisibleProperty, nameof( DrawingStudy.ShowPinyin ) );
                itemGrid.Children.Add( pinyinLabel );

                // Translations :
                // --------------
                var translationsLabel = new Label
                {
                    Margin = new Thickness( 5, 2.5, 5, 5 ),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontAttributes = (FontAttributes) new FontAttributesConverter().ConvertFromInvariantString( "None" ),
                    FontSize = Device.GetNamedSize( NamedSize.Small, typeof( Label ) ),
                };
                // Row 2 uses the Small named size, computed once at creation rather than linked to
                // a resource.
                Grid.SetRow( translationsLabel, 2 );
                Grid.SetColumn( translationsLabel, 0 );
                // OneTime, like the word and pinyin.
                translationsLabel.SetBinding( Label.TextProperty, nameof( DrawingStudy.Translations ), BindingMode.OneTime );
                translationsLabel.SetDynamicResource( Label.TextColorProperty, "lightTextColor" );
                translationsLabel.SetBinding( VisualElement.OpacityProperty, nameof( DrawingStudy.Opacity ) );
                // Hiding this label collapses the last Auto row as well.
                translationsLabel.SetBinding( VisualElement.IsVisibleProperty, nameof( DrawingStudy.ShowTranslation ) );
                itemGrid.Children.Add( translationsLabel );

                // A 20x20 box with corner radius 10 (half its side) is drawn as a circle.
                // End/Start with a 5-unit margin places it at the top-right of row 0.
                var studyStateBox = new BoxView
                {
                    CornerRadius = (CornerRadius) new CornerRadiusTypeConverter().ConvertFromInvariantString( "10" ),
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Margin = new Thickness(0, 5, 5,  0),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                };
                studyStateBox.SetBinding( VisualElement.BackgroundColorProperty, nameof( DrawingStudy.StudyStateColor ) );
                // The dot is shown or hidden through StudyStateOpacity, not IsVisible.
                studyStateBox.SetBinding( VisualElement.OpacityProperty, nameof( DrawingStudy.StudyStateOpacity ) );
                itemGrid.Children.Add( studyStateBox );

                // The outer ring has the same 20x20 footprint and margin as the state dot, so it
                // draws around it at radii 0.8 to 1. A zero animation duration makes a new Level
                // appear at once.
                var wordProgressBar = new SfCircularProgressBar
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
                    TrackOuterRadius = 1,
                };
                Grid.SetRow( wordProgressBar, 0 );
                Grid.SetRowSpan( wordProgressBar, 3 );
                // The item's Level becomes the ring's Progress and its ProgressColor becomes the
                // arc colour, while the track colour follows a resource.
                wordProgressBar.SetBinding( ProgressBarBase.ProgressProperty, nameof( DrawingStudy.Level ) );
                wordProgressBar.SetBinding( ProgressBarBase.ProgressColorProperty, nameof( DrawingStudy.ProgressColor ) );
                wordProgressBar.SetDynamicResource( ProgressBarBase.TrackColorProperty, "titleBackgroundColor" );
                wordProgressBar.SetBinding( VisualElement.OpacityProperty, nameof( DrawingStudy.WordProgressOpacity ) );
                itemGrid.Children.Add( wordProgressBar );

                // Progress Pinyin bar
                var pinyinProgressBar = new SfCircularProgressBar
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
                    TrackOuterRadius = 0.7,
                };
                // The inner ring at radii 0.5 to 0.7 nests inside the outer ring with a gap from
                // 0.7 to 0.8. Its transparent track leaves only the progress arc visible.
                Grid.SetRow( pinyinProgressBar, 0 );
                Grid.SetRowSpan( pinyinProgressBar, 3 );
                pinyinProgressBar.SetBinding( ProgressBarBase.ProgressProperty, nameof( DrawingStudy.PinyinLevel ) );
                // Unlike the outer ring, the arc colour comes from the "pinyinColor" resource, not
                // the item.
                pinyinProgressBar.SetDynamicResource( ProgressBarBase.ProgressColorProperty, "pinyinColor" );
                pinyinProgressBar.SetBinding( VisualElement.OpacityProperty, nameof( DrawingStudy.PinyinProgressOpacity ) );
                itemGrid.Children.Add( pinyinProgressBar );

                // Editer :
                // --------
                var editBox = new BoxView
                {
                    CornerRadius = (CornerRadius) new CornerRadiusTypeConverter().ConvertFromInvariantString( "11" ),
                    HeightRequest = 22,
                    WidthRequest = 22,
                    Margin = new Thickness(0, 4, 4,  0),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                };
                // At 22x22 with a 4-unit margin, the circle covers the 20x20 indicators with 1
                // unit of overlap on each side (5 - 1 = 4, 20 + 2 = 22). Being added after them,
                // it hides them while IsEditing is true.
                Grid.SetRow( editBox, 0 );
                Grid.SetRowSpan( editBox, 3 );
                editBox.SetDynamicResource( VisualElement.BackgroundColorProperty, "buttonBackgroundColor" );
                editBox.SetBinding( VisualElement.IsVisibleProperty, nameof( DrawingStudy.IsEditing ) );
                itemGrid.Children.Add( editBox );

                // Negative margins pull the checkbox up and right over the edit circle.
                // InputTransparent lets taps pass through to the list item instead of toggling the
                // box here.
                var includedCheckBox = new SfCheckBox
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, -2, -4,  0),
                    InputTransparent = true
                };
                Grid.SetRow( includedCheckBox, 0 );
                Grid.SetRowSpan( includedCheckBox, 3 );
                includedCheckBox.SetBinding( VisualElement.IsVisibleProperty, nameof( DrawingStudy.IsEditing ) );
                includedCheckBox.SetBinding( ToggleButton.IsCheckedProperty, nameof( DrawingStudy.INCLUDED ) );
                includedCheckBox.SetDynamicResource( ToggleButton.CheckedColorProperty, "accentTextColor" );
                includedCheckBox.SetDynamicResource( SfCheckBox.TickColorProperty, "groupBackgroundColor" );
                // The checked and unchecked colours use the same resource, so only the tick shows
                // the difference between the two states.
                includedCheckBox.SetDynamicResource( ToggleButton.UncheckedColorProperty, "accentTextColor" );
                itemGrid.Children.Add( includedCheckBox );

                // The item grid takes the default row 0, column 0 of the outer grid.
                content.Children.Add( itemGrid );

                var bottomSeparator = new SeparatorView();
                Grid.SetRow( bottomSeparator, 1 );
                // The bottom separator spans both columns, so it also runs under the right
                // separator's column.
                Grid.SetColumnSpan( bottomSeparator, 2 );
                bottomSeparator.SetBinding( VisualElement.IsVisibleProperty, nameof( DrawingStudy.IsBottomSeparatorVisible ) );
                content.Children.Add( bottomSeparator );

                var rightSeparator = new VerticalSeparatorView()
                {
                    WidthRequest = 0.5
                };
                // The separator's 0.5 width sets the width of the Auto column 1. Spanning both
                // rows lets it meet the bottom separator.
                Grid.SetRow( rightSeparator, 0 );
                Grid.SetRowSpan( rightSeparator, 2 );
                Grid.SetColumn( rightSeparator, 1 );
                rightSeparator.SetBinding( VisualElement.IsVisibleProperty, nameof( DrawingStudy.IsRightSeparatorVisible ) );
                content.Children.Add( rightSeparator );

                var leftSeparator = new VerticalSeparatorView()
                {
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 0.5
                };
                // The left separator sits in column 0 with Start alignment, over the item's left
                // edge. It has no visibility binding, so it always shows.
                Grid.SetRow( leftSeparator, 0 );
                Grid.SetRowSpan( leftSeparator, 2 );
                Grid.SetColumn( leftSeparator, 0 );
                content.Children.Add( leftSeparator );

                // The finished tree nests as content inside the frame, and the frame inside the
                // root.
                frame.Content = content;
                root.Children.Add( frame );

                return root;
            }
            #endregion
        }
    }
}
