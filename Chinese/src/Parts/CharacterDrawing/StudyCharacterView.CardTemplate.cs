/*
 * Builds the visual tree for one study card whose binding context is a DictionaryEntry. The tree
 * is a shadowed frame holding a grid with the character, a "?" label, a translations panel
 * (related characters and an HTML definition), two small circular progress rings, and a corner
 * glyph. LoadDataTemplate creates each element, sets its values, bindings and dynamic resources,
 * then nests the children from the inside out and returns the root Grid. CreateServiceProvider
 * gives markup extensions and font-size conversion the chain from target element up to the root,
 * followed by parentValues, so root and parentValues must be set before LoadDataTemplate runs.
 * Taps on the character and binding-context changes are routed to handlers on the owning view held
 * in root.
 */
#pragma warning disable 108 // new keyword hiding
#pragma warning disable 114 // new keyword hiding
namespace Chinese.Parts.CharacterDrawing {
    using global::System;
    
    
    /// <summary>
    /// StudyCharacterView
    /// </summary>
    public partial class StudyCharacterView : global::Chinese.CustomContentView {
        
        private sealed partial class CardTemplateLoader {
            
            // The values the generated template code reads: the view whose handlers it joins, and
            // the elements above the template, for its markup extensions.
            internal object[] parentValues;
            /// <summary>
            /// The owning view whose two handlers LoadDataTemplate subscribes; if it is null, the
            /// first subscription throws NullReferenceException before any tree is returned.
            /// </summary>
            internal StudyCharacterView root;
            
            /// <summary>
            /// Each call builds a new, separate tree with its own name scope, so cards never share
            /// elements. The result is typed object, but the value returned is always the root
            /// Grid.
            /// </summary>
            internal object LoadDataTemplate() {
                // The root Grid declares no row definitions, so its single child,
                // groupTitleShadow, sits in the one default row.
                global::Xamarin.Forms.Grid __RootObject = new global::Xamarin.Forms.Grid();
                // Records where this element comes from in StudyCharacterView.xaml, for
                // diagnostics tools; the later RegisterSourceInfo calls do the same for each
                // element they name.
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__RootObject, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 13, 19);
                // A name scope created per call and attached to the root, so names registered
                // below resolve only within this card. Many cards can each hold an element named
                // "LabelWord" without clashing.
                global::Xamarin.Forms.Internals.INameScope __nameScope = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(__RootObject, __nameScope);
                // Outer frame of the card; it is given its content only at the very end, once
                // groupTitleContent is complete.
                global::Chinese.ShadowFrame groupTitleShadow = new global::Chinese.ShadowFrame();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(groupTitleShadow, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 14, 23);
                global::Xamarin.Forms.Grid groupTitleContent = new global::Xamarin.Forms.Grid();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(groupTitleContent, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 15, 27);
                global::Xamarin.Forms.Grid contentGrid = new global::Xamarin.Forms.Grid();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(contentGrid, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 20, 31);
                // The large character label, a Forms9Patch.Label rather than a
                // Xamarin.Forms.Label, so that its auto-fit properties set further down are
                // available.
                global::Forms9Patch.Label labelCharacter = new global::Forms9Patch.Label();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(labelCharacter, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 27, 34);
                // Registered under "LabelWord", not its variable name, so any lookup by name
                // inside this card must use "LabelWord".
                __nameScope.RegisterName("LabelWord", labelCharacter);
                // StyleId is filled in only when it is still null; on this fresh label it becomes
                // "LabelWord", while a value already present would be kept.
                if ((labelCharacter.StyleId == null)) {
                    labelCharacter.StyleId = "LabelWord";
                }
                // Subscribed before the card has any binding context, so the view's handler runs
                // for the first DictionaryEntry given to this card as well as for every later one.
                __RootObject.BindingContextChanged += root.BindableObject_OnBindingContextChanged;
                // Binds BindingContext to the context itself, typed as DictionaryEntry. The getter
                // returns the entry with true (value found), and both the setter and the
                // change-handler list are null. The binding is therefore one-way and is
                // re-evaluated only when the context object itself changes.
                __RootObject.SetBinding(global::Xamarin.Forms.BindableObject.BindingContextProperty, new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.Parts.Classes.DictionaryEntry, global::Chinese.Parts.Classes.DictionaryEntry>(
                    ((global::Chinese.Parts.Classes.DictionaryEntry s) => new global::System.ValueTuple<global::Chinese.Parts.Classes.DictionaryEntry, bool>(s, true)), null, null));
                // Row 0 of the root Grid, the only row it has.
                groupTitleShadow.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                // Clipping is on, so the inner content is cut off at the frame's bounds, including
                // the rounded corners set from groupCornerRadius.
                groupTitleShadow.SetValue(global::Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
                // A dynamic resource is looked up by key and re-applied whenever that resource
                // changes. Theme changes therefore reach cards that already exist, unlike the
                // static resources used for fonts below.
                groupTitleShadow.SetDynamicResource(global::Xamarin.Forms.Frame.CornerRadiusProperty, "groupCornerRadius");
                groupTitleShadow.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, true);
                groupTitleShadow.SetDynamicResource(global::Xamarin.Forms.Frame.BorderColorProperty, "groupOuterColor");
                // Zero padding lets groupTitleContent fill the frame right up to its border.
                groupTitleShadow.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0D));
                // Uses the same background key as groupTitleContent, so the frame and its content
                // show one colour.
                groupTitleShadow.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                groupTitleShadow.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                // The three shadow properties of ShadowFrame all come from group* resource keys,
                // so the shadow follows the same theme switches as the colours.
                groupTitleShadow.SetDynamicResource(global::Chinese.ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");
                groupTitleShadow.SetDynamicResource(global::Chinese.ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
                groupTitleShadow.SetDynamicResource(global::Chinese.ShadowFrame.ShadowColorProperty, "groupShadowColor");
                groupTitleContent.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                groupTitleContent.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                groupTitleContent.SetValue(global::Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
                // groupTitleContent gets two Auto rows: contentGrid takes row 0 by default, and
                // Oval is placed in row 1. favoriteLabel spans both rows.
                global::Xamarin.Forms.RowDefinition rowDefinition = new global::Xamarin.Forms.RowDefinition();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(rowDefinition, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 17, 35);
                // GridLengthTypeConverter parses "Auto" into GridLength.Auto, which sizes the row
                // to its tallest child. The rows below use the same conversion.
                rowDefinition.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                groupTitleContent.RowDefinitions.Add(rowDefinition);
                global::Xamarin.Forms.RowDefinition rowDefinition1 = new global::Xamarin.Forms.RowDefinition();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(rowDefinition1, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 18, 35);
                rowDefinition1.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                groupTitleContent.RowDefinitions.Add(rowDefinition1);
                // contentGrid fills the card's width and sits at the top of its row, with no
                // spacing between its rows or columns.
                contentGrid.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Fill);
                contentGrid.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                contentGrid.SetValue(global::Xamarin.Forms.Grid.ColumnSpacingProperty, 0D);
                contentGrid.SetValue(global::Xamarin.Forms.Grid.RowSpacingProperty, 0D);
                // Thickness takes left, top, right and bottom, so this adds 8 above and 8 below
                // the content and nothing at the sides.
                contentGrid.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0D, 8D, 0D, 8D));
                // Three Auto rows. labelCharacter uses row 0, and both labelPinyin and
                // translationsGrid use row 1, so those two share one cell.
                global::Xamarin.Forms.RowDefinition rowDefinition2 = new global::Xamarin.Forms.RowDefinition();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(rowDefinition2, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 22, 38);
                rowDefinition2.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                contentGrid.RowDefinitions.Add(rowDefinition2);
                global::Xamarin.Forms.RowDefinition rowDefinition3 = new global::Xamarin.Forms.RowDefinition();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(rowDefinition3, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 23, 38);
                rowDefinition3.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                contentGrid.RowDefinitions.Add(rowDefinition3);
                global::Xamarin.Forms.RowDefinition rowDefinition4 = new global::Xamarin.Forms.RowDefinition();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(rowDefinition4, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 24, 38);
                rowDefinition4.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                contentGrid.RowDefinitions.Add(rowDefinition4);
                // Row 0 of contentGrid, above the shared cell of labelPinyin and translationsGrid.
                labelCharacter.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                // The getter reads Character, the setter writes a value back into the entry, and
                // the third argument names "Character" as the property to watch. When the entry
                // raises PropertyChanged for "Character", the label text is refreshed.
                labelCharacter.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.Parts.Classes.DictionaryEntry, string>(
                    ((global::Chinese.Parts.Classes.DictionaryEntry s) => new global::System.ValueTuple<string, bool>(s.Character, true)), (global::Chinese.Parts.Classes.DictionaryEntry s, string value) => {
                        s.Character = value;
                    }
                    , new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>[] {
                            new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>(
                            (global::Chinese.Parts.Classes.DictionaryEntry s) => s.Character, "Character")}));
                labelCharacter.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("None"));
                // Colour comes from the accentTextColor resource and follows theme changes.
                labelCharacter.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "accentTextColor");
                // Margin of 2 on the left, top and right and 5 below, leaving a little more room
                // above the next row.
                labelCharacter.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(2D, 2D, 2D, 5D));
                // This works together with Lines = 1 and AutoFit.Width further down: the font
                // starts at 50 and is scaled so the one line fits the label's width, but never
                // below 3.
                labelCharacter.SetValue(global::Forms9Patch.Label.MinFontSizeProperty, 3D);
                // "50" is a plain number, so the converter yields 50 directly. The service
                // provider is passed because the same converter resolves named sizes such as
                // "Small" from the target element. The targets run from the label up to the root,
                // innermost first.
                labelCharacter.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, ((global::Xamarin.Forms.IExtendedTypeConverter)(new global::Xamarin.Forms.FontSizeConverter())).ConvertFromInvariantString("50", this.CreateServiceProvider(new object[] {
                                labelCharacter,
                                contentGrid,
                                groupTitleContent,
                                groupTitleShadow,
                                __RootObject}, global::Xamarin.Forms.Label.FontSizeProperty, __nameScope, 27, 204)));
                // Filling the full width gives the auto-fit the whole card width to fit the
                // character into.
                labelCharacter.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Fill);
                labelCharacter.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
                // StaticResourceExtension looks up "chineseFont" once, at load, through the listed
                // ancestors and then parentValues. Later changes to that resource don't reach this
                // label. A missing key makes ProvideValue throw, and a non-string value fails the
                // cast to string.
                labelCharacter.FontFamily = (string)new global::Xamarin.Forms.Xaml.StaticResourceExtension { Key = "chineseFont" }.ProvideValue(this.CreateServiceProvider(new object[] {
                                labelCharacter,
                                contentGrid,
                                groupTitleContent,
                                groupTitleShadow,
                                __RootObject}, global::Xamarin.Forms.Label.FontFamilyProperty, __nameScope, 27, 276));
                labelCharacter.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                // One line with no wrapping, so a long entry is scaled down by auto-fit rather
                // than broken across lines.
                labelCharacter.SetValue(global::Forms9Patch.Label.LinesProperty, 1);
                labelCharacter.SetValue(global::Forms9Patch.Label.AutoFitProperty, global::Forms9Patch.AutoFit.Width);
                labelCharacter.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.NoWrap);
                // A single tap on the character calls TapGestureRecognizer_OnTapped on root. Every
                // card built by this loader reports its taps to that same handler.
                global::Xamarin.Forms.TapGestureRecognizer tapGestureRecognizer = new global::Xamarin.Forms.TapGestureRecognizer();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(tapGestureRecognizer, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 29, 42);
                tapGestureRecognizer.SetValue(global::Xamarin.Forms.TapGestureRecognizer.NumberOfTapsRequiredProperty, 1);
                tapGestureRecognizer.Tapped += root.TapGestureRecognizer_OnTapped;
                labelCharacter.GestureRecognizers.Add(tapGestureRecognizer);
                contentGrid.Children.Add(labelCharacter);
                // This label shares row 1 with translationsGrid, which is added later and so is
                // drawn above it.
                global::Xamarin.Forms.Label labelPinyin = new global::Xamarin.Forms.Label();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(labelPinyin, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 33, 35);
                labelPinyin.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                labelPinyin.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                labelPinyin.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                // "40" is a number, so the font size is 40; the provider is built only to satisfy
                // the converter's interface.
                labelPinyin.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, ((global::Xamarin.Forms.IExtendedTypeConverter)(new global::Xamarin.Forms.FontSizeConverter())).ConvertFromInvariantString("40", this.CreateServiceProvider(new object[] {
                                labelPinyin,
                                contentGrid,
                                groupTitleContent,
                                groupTitleShadow,
                                __RootObject}, global::Xamarin.Forms.Label.FontSizeProperty, __nameScope, 33, 106)));
                // The text is the literal "?" and has no binding, so the entry's data never
                // changes what this label shows. Whether it is seen depends on the opacity of
                // translationsGrid drawn over it.
                labelPinyin.SetValue(global::Xamarin.Forms.Label.TextProperty, "?");
                // FontAttributesConverter turns "Bold" into FontAttributes.Bold.
                labelPinyin.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
                labelPinyin.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "defaultTextColor");
                contentGrid.Children.Add(labelPinyin);
                // The translations panel sits in row 1, on top of labelPinyin, and has its own
                // background from cardBackgroundColor, so at full opacity it covers the "?".
                global::Xamarin.Forms.Grid translationsGrid = new global::Xamarin.Forms.Grid();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(translationsGrid, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 35, 34);
                translationsGrid.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                // Opacity is bound to IsTranslationsVisible, a double. For example, 0 makes the
                // panel see-through so the "?" beneath shows, and 1 hides the "?" behind the
                // panel. Unlike IsVisible, opacity keeps the panel's space in the layout. The
                // named handler refreshes the panel when the entry reports "IsTranslationsVisible"
                // changed.
                translationsGrid.SetBinding(global::Xamarin.Forms.VisualElement.OpacityProperty, new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.Parts.Classes.DictionaryEntry, double>(
                    ((global::Chinese.Parts.Classes.DictionaryEntry s) => new global::System.ValueTuple<double, bool>(s.IsTranslationsVisible, true)), (global::Chinese.Parts.Classes.DictionaryEntry s, double value) => {
                        s.IsTranslationsVisible = value;
                    }
                    , new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>[] {
                            new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>(
                            (global::Chinese.Parts.Classes.DictionaryEntry s) => s.IsTranslationsVisible, "IsTranslationsVisible")}));
                translationsGrid.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "cardBackgroundColor");
                translationsGrid.SetValue(global::Xamarin.Forms.Grid.RowSpacingProperty, 0D);
                // FillAndExpand lets the panel take any spare height in its row, and the scroll
                // view inside it does the same.
                translationsGrid.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                // Two Auto rows. Row 0 holds labelOtherCharacters and topSeparator, and row 1
                // holds the scroll view and bottomSeparator.
                global::Xamarin.Forms.RowDefinition rowDefinition5 = new global::Xamarin.Forms.RowDefinition();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(rowDefinition5, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 37, 42);
                rowDefinition5.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                translationsGrid.RowDefinitions.Add(rowDefinition5);
                global::Xamarin.Forms.RowDefinition rowDefinition6 = new global::Xamarin.Forms.RowDefinition();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(rowDefinition6, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 38, 42);
                rowDefinition6.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                translationsGrid.RowDefinitions.Add(rowDefinition6);
                global::Xamarin.Forms.Label labelOtherCharacters = new global::Xamarin.Forms.Label();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(labelOtherCharacters, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 40, 38);
                labelOtherCharacters.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                // FormattedText is bound rather than Text, so OtherCharacterSpans can give each
                // span its own style. The entry's change notice for "OtherCharacterSpans"
                // refreshes it.
                labelOtherCharacters.SetBinding(global::Xamarin.Forms.Label.FormattedTextProperty, new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.Parts.Classes.DictionaryEntry, global::Xamarin.Forms.FormattedString>(
                    ((global::Chinese.Parts.Classes.DictionaryEntry s) => new global::System.ValueTuple<global::Xamarin.Forms.FormattedString, bool>(s.OtherCharacterSpans, true)), (global::Chinese.Parts.Classes.DictionaryEntry s, global::Xamarin.Forms.FormattedString value) => {
                        s.OtherCharacterSpans = value;
                    }
                    , new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>[] {
                            new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>(
                            (global::Chinese.Parts.Classes.DictionaryEntry s) => s.OtherCharacterSpans, "OtherCharacterSpans")}));
                labelOtherCharacters.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "defaultTextColor");
                // Margin of 2 at the sides and 6 above, and none below, so the label sits right on
                // the scroll view.
                labelOtherCharacters.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(2D, 6D, 2D, 0D));
                labelOtherCharacters.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Fill);
                labelOtherCharacters.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
                // Same static "chineseFont" lookup as the character label. The ancestor list is
                // one element longer because this label sits inside translationsGrid.
                labelOtherCharacters.FontFamily = (string)new global::Xamarin.Forms.Xaml.StaticResourceExtension { Key = "chineseFont" }.ProvideValue(this.CreateServiceProvider(new object[] {
                                labelOtherCharacters,
                                translationsGrid,
                                contentGrid,
                                groupTitleContent,
                                groupTitleShadow,
                                __RootObject}, global::Xamarin.Forms.Label.FontFamilyProperty, __nameScope, 40, 225));
                // IsVisible follows ShowOtherCharacter one-way, with a null setter. When it is
                // false the label takes no space, but row 0 keeps the height of topSeparator,
                // which shares that row.
                labelOtherCharacters.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.Parts.Classes.DictionaryEntry, bool>(
                    ((global::Chinese.Parts.Classes.DictionaryEntry s) => new global::System.ValueTuple<bool, bool>(s.ShowOtherCharacter, true)), null, new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>[] {
                            new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>(
                            (global::Chinese.Parts.Classes.DictionaryEntry s) => s.ShowOtherCharacter, "ShowOtherCharacter")}));
                translationsGrid.Children.Add(labelOtherCharacters);
                // Row 1 of translationsGrid. It never shows a horizontal scroll bar and uses the
                // platform default for the vertical one, so long definitions scroll up and down.
                global::Xamarin.Forms.ScrollView scrollView = new global::Xamarin.Forms.ScrollView();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(scrollView, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 41, 38);
                scrollView.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                scrollView.SetValue(global::Xamarin.Forms.ScrollView.HorizontalScrollBarVisibilityProperty, global::Xamarin.Forms.ScrollBarVisibility.Never);
                scrollView.SetValue(global::Xamarin.Forms.ScrollView.VerticalScrollBarVisibilityProperty, global::Xamarin.Forms.ScrollBarVisibility.Default);
                scrollView.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                // A stack with one child, used as the scroll view's content.
                global::Xamarin.Forms.StackLayout definitionStack = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(definitionStack, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 42, 42);
                // A Forms9Patch.Label, used for its HtmlText property, which renders the markup
                // held in HtmlDefinition.
                global::Forms9Patch.Label htmlDefinition = new global::Forms9Patch.Label();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(htmlDefinition, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 43, 46);
                // The getter reads HtmlDefinition and the setter writes back into the entry. A
                // change notice for "HtmlDefinition" refreshes the text.
                htmlDefinition.SetBinding(global::Forms9Patch.Label.HtmlTextProperty, new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.Parts.Classes.DictionaryEntry, string>(
                    ((global::Chinese.Parts.Classes.DictionaryEntry s) => new global::System.ValueTuple<string, bool>(s.HtmlDefinition, true)), (global::Chinese.Parts.Classes.DictionaryEntry s, string value) => {
                        s.HtmlDefinition = value;
                    }
                    , new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>[] {
                            new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>(
                            (global::Chinese.Parts.Classes.DictionaryEntry s) => s.HtmlDefinition, "HtmlDefinition")}));
                htmlDefinition.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("None"));
                // lightTextColor is a dynamic resource, so the colour follows theme changes.
                htmlDefinition.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "lightTextColor");
                // "Small" is a named size, not a number. The converter resolves it from the target
                // given by the service provider, here a Label, so the actual size depends on the
                // platform. The target list is the longest in this tree because this label is the
                // most deeply nested.
                htmlDefinition.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, ((global::Xamarin.Forms.IExtendedTypeConverter)(new global::Xamarin.Forms.FontSizeConverter())).ConvertFromInvariantString("Small", this.CreateServiceProvider(new object[] {
                                htmlDefinition,
                                definitionStack,
                                scrollView,
                                translationsGrid,
                                contentGrid,
                                groupTitleContent,
                                groupTitleShadow,
                                __RootObject}, global::Xamarin.Forms.Label.FontSizeProperty, __nameScope, 43, 159)));
                htmlDefinition.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
                htmlDefinition.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                // OnPlatform picks a margin by runtime platform, and the string is converted to a
                // Thickness as left, top, right, bottom. iOS gets 12 above and below. Android gets
                // 6 above and 12 below. Any other platform matches neither entry and falls back to
                // the default Thickness of zero.
                htmlDefinition.SetValue(global::Xamarin.Forms.View.MarginProperty, ((global::Xamarin.Forms.Thickness)(new global::Xamarin.Forms.OnPlatform<global::Xamarin.Forms.Thickness>() {
                            Platforms = {
                                        new global::Xamarin.Forms.On() {
                                            Value = "4,12,4,12",
                                            Platform = new global::System.Collections.Generic.List<string> {
                                                    "iOS"}},
                                        new global::Xamarin.Forms.On() {
                                            Value = "4,6,4,12",
                                            Platform = new global::System.Collections.Generic.List<string> {
                                                    "Android"}}}})));
                // Nesting goes from the inside out: the label into the stack, the stack into the
                // scroll view, and the scroll view into translationsGrid.
                definitionStack.Children.Add(htmlDefinition);
                scrollView.Content = definitionStack;
                translationsGrid.Children.Add(scrollView);
                // Top separator at the start of row 0, the upper edge of the panel.
                global::Chinese.SeparatorView topSeparator = new global::Chinese.SeparatorView();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(topSeparator, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 53, 38);
                topSeparator.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                topSeparator.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                translationsGrid.Children.Add(topSeparator);
                // Bottom separator at the end of row 1, the lower edge of the panel. It is added
                // after the scroll view, so it is drawn above any content that reaches that edge.
                global::Chinese.SeparatorView bottomSeparator = new global::Chinese.SeparatorView();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bottomSeparator, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 54, 38);
                bottomSeparator.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.End);
                bottomSeparator.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                translationsGrid.Children.Add(bottomSeparator);
                // translationsGrid joins contentGrid, and contentGrid goes into row 0 of
                // groupTitleContent by default, since it sets no row.
                contentGrid.Children.Add(translationsGrid);
                groupTitleContent.Children.Add(contentGrid);
                // A horizontal row for the two progress rings, centred and aligned to the bottom
                // of row 1. Its margin is 5 above and 10 below.
                global::Xamarin.Forms.StackLayout Oval = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(Oval, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 58, 30);
                Oval.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                Oval.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                Oval.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
                Oval.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.End);
                Oval.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0D, 5D, 0D, 10D));
                // First ring, showing the entry's Level.
                global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar progressLevel = new global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(progressLevel, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 59, 34);
                // A margin of 5 on all sides, so two side-by-side rings are 10 apart.
                progressLevel.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(5D));
                // Progress follows Level one-way, with a null setter. Minimum and Maximum are not
                // set, so the control's own default range applies.
                progressLevel.SetBinding(global::Syncfusion.XForms.ProgressBar.ProgressBarBase.ProgressProperty, new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.Parts.Classes.DictionaryEntry, double>(
                    ((global::Chinese.Parts.Classes.DictionaryEntry s) => new global::System.ValueTuple<double, bool>(s.Level, true)), null, new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>[] {
                            new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>(
                            (global::Chinese.Parts.Classes.DictionaryEntry s) => s.Level, "Level")}));
                // A fixed size of 25 by 25. The radius factors further down are fractions of this
                // size.
                progressLevel.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 25D);
                progressLevel.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 25D);
                // No number is drawn in the ring; only the arc shows the value.
                progressLevel.SetValue(global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar.ShowProgressValueProperty, false);
                // The arc colour comes from the entry's ProgressColor, while the pinyin ring below
                // takes its colour from a resource.
                progressLevel.SetBinding(global::Syncfusion.XForms.ProgressBar.ProgressBarBase.ProgressColorProperty, new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.Parts.Classes.DictionaryEntry, global::Xamarin.Forms.Color>(
                    ((global::Chinese.Parts.Classes.DictionaryEntry s) => new global::System.ValueTuple<global::Xamarin.Forms.Color, bool>(s.ProgressColor, true)), null, new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>[] {
                            new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>(
                            (global::Chinese.Parts.Classes.DictionaryEntry s) => s.ProgressColor, "ProgressColor")}));
                progressLevel.SetDynamicResource(global::Syncfusion.XForms.ProgressBar.ProgressBarBase.TrackColorProperty, "titleBackgroundColor");
                // An animation duration of 0 makes the arc jump straight to each new Level without
                // animating.
                progressLevel.SetValue(global::Syncfusion.XForms.ProgressBar.ProgressBarBase.AnimationDurationProperty, 0);
                progressLevel.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                // Opacity 0.6 keeps the rings muted against the card.
                progressLevel.SetValue(global::Xamarin.Forms.VisualElement.OpacityProperty, 0.6D);
                // Indicator and track both run from 0.8 to 1 of the radius. With a 25 by 25 ring
                // the outer radius is 12.5 and the inner radius is 10, which gives a band about
                // 2.5 wide.
                progressLevel.SetValue(global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar.IndicatorInnerRadiusProperty, 0.8D);
                progressLevel.SetValue(global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar.IndicatorOuterRadiusProperty, 1D);
                progressLevel.SetValue(global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar.TrackInnerRadiusProperty, 0.8D);
                progressLevel.SetValue(global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar.TrackOuterRadiusProperty, 1D);
                // The ring shows only while IsWordVisible is true. When it is false the ring is
                // removed from the Oval row, and the pinyin ring shifts into the centre.
                progressLevel.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.Parts.Classes.DictionaryEntry, bool>(
                    ((global::Chinese.Parts.Classes.DictionaryEntry s) => new global::System.ValueTuple<bool, bool>(s.IsWordVisible, true)), null, new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>[] {
                            new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>(
                            (global::Chinese.Parts.Classes.DictionaryEntry s) => s.IsWordVisible, "IsWordVisible")}));
                Oval.Children.Add(progressLevel);
                // Second ring, showing the entry's PinyinLevel, with the same size, radii, opacity
                // and instant updates as the first.
                global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar pinyinProgressLevel = new global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(pinyinProgressLevel, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 60, 34);
                pinyinProgressLevel.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(5D));
                pinyinProgressLevel.SetBinding(global::Syncfusion.XForms.ProgressBar.ProgressBarBase.ProgressProperty, new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.Parts.Classes.DictionaryEntry, double>(
                    ((global::Chinese.Parts.Classes.DictionaryEntry s) => new global::System.ValueTuple<double, bool>(s.PinyinLevel, true)), null, new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>[] {
                            new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>(
                            (global::Chinese.Parts.Classes.DictionaryEntry s) => s.PinyinLevel, "PinyinLevel")}));
                pinyinProgressLevel.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 25D);
                pinyinProgressLevel.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 25D);
                pinyinProgressLevel.SetValue(global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar.ShowProgressValueProperty, false);
                // The arc colour comes from the pinyinColor resource, not from the entry, so every
                // card shows it in the same colour.
                pinyinProgressLevel.SetDynamicResource(global::Syncfusion.XForms.ProgressBar.ProgressBarBase.ProgressColorProperty, "pinyinColor");
                pinyinProgressLevel.SetDynamicResource(global::Syncfusion.XForms.ProgressBar.ProgressBarBase.TrackColorProperty, "titleBackgroundColor");
                pinyinProgressLevel.SetValue(global::Syncfusion.XForms.ProgressBar.ProgressBarBase.AnimationDurationProperty, 0);
                pinyinProgressLevel.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                pinyinProgressLevel.SetValue(global::Xamarin.Forms.VisualElement.OpacityProperty, 0.6D);
                pinyinProgressLevel.SetValue(global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar.IndicatorInnerRadiusProperty, 0.8D);
                pinyinProgressLevel.SetValue(global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar.IndicatorOuterRadiusProperty, 1D);
                pinyinProgressLevel.SetValue(global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar.TrackInnerRadiusProperty, 0.8D);
                pinyinProgressLevel.SetValue(global::Syncfusion.XForms.ProgressBar.SfCircularProgressBar.TrackOuterRadiusProperty, 1D);
                // Shown only while IsPinyinProgressVisible is true. If both rings are hidden, Oval
                // has no visible children, but its 5 above and 10 below margins still take space.
                pinyinProgressLevel.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.Parts.Classes.DictionaryEntry, bool>(
                    ((global::Chinese.Parts.Classes.DictionaryEntry s) => new global::System.ValueTuple<bool, bool>(s.IsPinyinProgressVisible, true)), null, new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>[] {
                            new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>(
                            (global::Chinese.Parts.Classes.DictionaryEntry s) => s.IsPinyinProgressVisible, "IsPinyinProgressVisible")}));
                Oval.Children.Add(pinyinProgressLevel);
                groupTitleContent.Children.Add(Oval);
                // Corner marker spanning both rows of groupTitleContent at the top left. It is
                // added after contentGrid and Oval, so it is drawn over them.
                global::Xamarin.Forms.Label favoriteLabel = new global::Xamarin.Forms.Label();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(favoriteLabel, new global::System.Uri(@"Parts/CharacterDrawing/StudyCharacterView.xaml" + ";assembly=" + @"Chinese.Droid", global::System.UriKind.Relative), 63, 31);
                favoriteLabel.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, 2);
                favoriteLabel.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                favoriteLabel.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                // A top margin of -1 moves the glyph one unit above the top edge of its cell.
                favoriteLabel.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0D, -1D, 0D, 0D));
                // A fixed glyph character that shows as an icon only through the font taken from
                // the "fontSolid" resource below.
                favoriteLabel.SetValue(global::Xamarin.Forms.Label.TextProperty, "\uF02E");
                // The size comes from the mediumFont resource instead of a fixed number, so it
                // follows resource changes.
                favoriteLabel.SetDynamicResource(global::Xamarin.Forms.Label.FontSizeProperty, "mediumFont");
                favoriteLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "pinkTextColor");
                // Static lookup of "fontSolid", with the same rules as the "chineseFont" lookups:
                // it is resolved once, and a missing key or a non-string value fails here.
                favoriteLabel.FontFamily = (string)new global::Xamarin.Forms.Xaml.StaticResourceExtension { Key = "fontSolid" }.ProvideValue(this.CreateServiceProvider(new object[] {
                                favoriteLabel,
                                groupTitleContent,
                                groupTitleShadow,
                                __RootObject}, global::Xamarin.Forms.Label.FontFamilyProperty, __nameScope, 63, 259));
                // The marker shows only while FAVORITE is true. A change notice for "FAVORITE" on
                // the entry shows or hides it on an existing card.
                favoriteLabel.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.Parts.Classes.DictionaryEntry, bool>(
                    ((global::Chinese.Parts.Classes.DictionaryEntry s) => new global::System.ValueTuple<bool, bool>(s.FAVORITE, true)), (global::Chinese.Parts.Classes.DictionaryEntry s, bool value) => {
                        s.FAVORITE = value;
                    }
                    , new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>[] {
                            new global::System.Tuple<global::System.Func<global::Chinese.Parts.Classes.DictionaryEntry, object>, string>(
                            (global::Chinese.Parts.Classes.DictionaryEntry s) => s.FAVORITE, "FAVORITE")}));
                // Opacity comes from the favoriteOpacity resource, so its strength can change with
                // the theme.
                favoriteLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.OpacityProperty, "favoriteOpacity");
                groupTitleContent.Children.Add(favoriteLabel);
                // The frame gets its content only now, after every child is in place. The frame
                // then becomes the root Grid's only child.
                groupTitleShadow.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, groupTitleContent);
                __RootObject.Children.Add(groupTitleShadow);
                // The returned Grid has every binding in place, but nothing shows data until a
                // DictionaryEntry becomes its binding context.
                return __RootObject;
            }
            
            /// <summary>
            /// Builds a new service provider for each markup-extension or converter call. The
            /// values array holds the targets followed by parentValues, innermost first. For
            /// example, 5 targets and 2 parent values give an array of 7, with the target element
            /// at index 0 and the outermost parent last. If parentValues is null, reading its
            /// Length throws.
            /// </summary>
            private global::System.IServiceProvider CreateServiceProvider(object[] targets, object targetProperty, global::Xamarin.Forms.Internals.INameScope nameScope, int lineNumber, int linePosition) {
                object[] values = new object[targets.Length + parentValues.Length];
                global::System.Array.Copy(targets, 0, values, 0, targets.Length);
                global::System.Array.Copy(parentValues, 0, values, targets.Length, parentValues.Length);
                global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider serviceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
                // One SimpleValueTargetProvider serves two roles. As IProvideValueTarget it gives
                // the target object and property, and it walks the listed parents for resource
                // lookups. As IReferenceProvider it finds named elements through this card's name
                // scope.
                global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider valueTargetProvider = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(values, targetProperty, nameScope);
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), valueTargetProvider);
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), valueTargetProvider);
                // Maps the markup's namespace prefixes to their namespaces, so that type names
                // written with a prefix, such as f9p or progressBar, can be resolved by the type
                // resolver.
                global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
                namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
                namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
                namespaceResolver.Add("controls", "clr-namespace:Chinese");
                namespaceResolver.Add("progressBar", "clr-namespace:Syncfusion.XForms.ProgressBar;assembly=Syncfusion.SfProgressBar.XForms");
                namespaceResolver.Add("f9p", "clr-namespace:Forms9Patch;assembly=Forms9Patch");
                namespaceResolver.Add("classes", "clr-namespace:Chinese.Parts.Classes");
                // The type resolver uses the assembly containing this loader for clr-namespace
                // entries that don't name an assembly, namely "controls" and "classes".
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(namespaceResolver, global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(StudyCharacterView.CardTemplateLoader)).Assembly));
                // Gives errors raised during conversion the source position in the markup file,
                // built from the two numbers passed in by the caller.
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(lineNumber, linePosition)));
                return serviceProvider;
            }
        }
    }
}
