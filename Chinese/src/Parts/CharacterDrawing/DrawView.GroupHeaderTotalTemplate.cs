/*
 * Builds in code the visual tree for a group header that shows the group's key in bold small caps,
 * followed by a parenthesized total, with a separator along the bottom on iOS and Android. Each
 * binding's converter is looked up by resource key through GetConverter, first in the resources of
 * the entries in parentValues, then in the application's resources. LoadDataTemplate calls
 * GetConverter while it builds, so those resources must already be in place when the template is
 * loaded.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
        private sealed partial class GroupHeaderTotalTemplateLoader
        {
            /// <summary>
            /// Resolves a converter by key, returning the first match found, so a parent's resource
            /// hides an application resource with the same key.
            /// </summary>
            private IValueConverter GetConverter(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // Entries that are not VisualElements, or that have no resources, are
                        // skipped; a value found under the key that is not an IValueConverter
                        // makes the cast throw.
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return (IValueConverter)value;
                    }
                }
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return (IValueConverter)appValue;
                // A null converter makes the binding pass the source value through unconverted.
                return null;
            }

            /// <summary>
            /// Returns a new tree on each call, so cells don't share views.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new Grid();

                var header = new Grid();
                // Many bindings reuse "multiHeaderConverter" on different targets; the converter
                // gets the target type on each call, which lets one key yield a margin, layout
                // options, a font size, a color or a visibility.
                header.SetBinding(View.MarginProperty, new Binding("Level", converter: GetConverter("multiHeaderConverter")));
                header.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", converter: GetConverter("heightConverter")));

                var background = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    VerticalOptions = LayoutOptions.Fill
                };
                background.SetBinding(View.HorizontalOptionsProperty, new Binding("Level", converter: GetConverter("multiHeaderConverter")));
                // A dynamic resource, so the color follows later changes to "groupBackgroundColor"
                // without rebuilding the cell.
                background.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");

                var stack = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 0
                };

                var keyLabel = new SmallCapsLabel()
                {
                    FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.Center,
                };
                // Binds to the group's Key property.
                keyLabel.SetBinding(Label.TextProperty, new Binding("Key"));
                keyLabel.SetBinding(Label.FontSizeProperty, new Binding("Level", converter: GetConverter("multiHeaderConverter")));
                keyLabel.SetBinding(Label.TextColorProperty, new Binding("Level", converter: GetConverter("multiHeaderConverter")));
                stack.Children.Add(keyLabel);

                var totalLabel = new Label()
                {
                    FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("None"),
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                    Margin = new Thickness(2, 0, 0, 0),
                };
                // Binds to the whole group; if the converter returns 12, stringFormat shows "
                // (12)" right after the key.
                totalLabel.SetBinding(Label.TextProperty, new Binding(".", converter: GetConverter("groupTotalConverter"), stringFormat: " ({0})"));
                totalLabel.SetBinding(Label.FontSizeProperty, new Binding("Level", converter: GetConverter("multiHeaderConverter")));
                totalLabel.SetBinding(Label.TextColorProperty, new Binding("Level", converter: GetConverter("multiHeaderConverter")));
                // Visibility is decided by "countConverter" from the whole group.
                totalLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: GetConverter("countConverter")));
                stack.Children.Add(totalLabel);

                background.Children.Add(stack);
                header.Children.Add(background);
                root.Children.Add(header);

                // On iOS the separator is an empty grid aligned to the bottom.
                var iosSeparator = new Grid
                {
                    VerticalOptions = LayoutOptions.End,
                };

                var androidSeparator = new SeparatorView
                {
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 0, 0),
                };
                // Visibility of the Android separator comes from the group's Level.
                androidSeparator.SetBinding(VisualElement.IsVisibleProperty, new Binding("Level", converter: GetConverter("multiHeaderConverter")));

                var separator = new OnPlatform<View>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { "iOS" }, Value = iosSeparator },
                        new On { Platform = new List<string> { "Android" }, Value = androidSeparator },
                    }
                };
                // The cast picks the iOS or Android separator for the running platform, and the
                // separator shares the root grid's cell, so it overlays the header along its
                // bottom edge.
                root.Children.Add((View)separator);

                return root;
            }
        }
    }
}
