/*
 * Builds, in code, the view tree of a group header template: a root grid holding a header grid, a
 * background grid and a horizontal stack with a key label and a count label, followed by a
 * platform-chosen bottom element. Every converter is fetched once through FindResource before any
 * binding is made, and most of the layout and styling is bound to the group's Level or to the
 * group object itself.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing {
    public partial class DrawView {
        private sealed partial class GroupHeaderCountTemplateLoader {
            internal object LoadDataTemplate() {
                // All three lookups go through FindResource, so a converter defined on an
                // enclosing element takes precedence over one of the same key in the application
                // resources.
                var multiHeaderConverter = (IValueConverter)FindResource("multiHeaderConverter");
                var heightConverter = (IValueConverter)FindResource("heightConverter");
                var countConverter = (IValueConverter)FindResource("countConverter");

                var root = new Grid();

                var header = new Grid();
                // The same multiHeaderConverter receives Level for Margin, HorizontalOptions,
                // FontSize, TextColor and IsVisible, so it must return a value of the right type
                // for each target property.
                header.SetBinding(View.MarginProperty, new Binding("Level", converter: multiHeaderConverter));
                // The path "." passes the whole group object, not one of its properties, to the
                // converter.
                header.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", converter: heightConverter));

                var background = new Grid {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    VerticalOptions = LayoutOptions.Fill
                };
                background.SetBinding(View.HorizontalOptionsProperty, new Binding("Level", converter: multiHeaderConverter));
                // A dynamic resource makes the background follow later changes to
                // "groupBackgroundColor" in the resource dictionaries.
                background.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");

                var titleStack = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 0
                };

                var keyLabel = new SmallCapsLabel {
                    FontAttributes = FontAttributes.Bold,
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.Center
                };
                keyLabel.SetBinding(Label.TextProperty, new Binding("Key"));
                keyLabel.SetBinding(Label.FontSizeProperty, new Binding("Level", converter: multiHeaderConverter));
                keyLabel.SetBinding(Label.TextColorProperty, new Binding("Level", converter: multiHeaderConverter));
                titleStack.Children.Add(keyLabel);

                var countLabel = new Label {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.None,
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(2, 0, 0, 0)
                };
                // For example, a Count of 5 is shown as "(5)".
                countLabel.SetBinding(Label.TextProperty, new Binding("Count", stringFormat: "({0})"));
                countLabel.SetBinding(Label.FontSizeProperty, new Binding("Level", converter: multiHeaderConverter));
                countLabel.SetBinding(Label.TextColorProperty, new Binding("Level", converter: multiHeaderConverter));
                // Visibility depends on the whole group object, so countConverter decides from the
                // group rather than from Count alone.
                countLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: countConverter));
                titleStack.Children.Add(countLabel);

                background.Children.Add(titleStack);
                header.Children.Add(background);
                root.Children.Add(header);

                var iosSpacer = new Grid {
                    VerticalOptions = LayoutOptions.End
                };

                var separator = new SeparatorView {
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 0, 0)
                };
                separator.SetBinding(VisualElement.IsVisibleProperty, new Binding("Level", converter: multiHeaderConverter));

                // On iOS the bottom element is an empty spacer grid, and on Android it is a
                // separator whose visibility depends on Level.
                var platformView = new OnPlatform<View>();
                platformView.Platforms.Add(new On {
                    Platform = new List<string> { "iOS" },
                    Value = iosSpacer
                });
                platformView.Platforms.Add(new On {
                    Platform = new List<string> { "Android" },
                    Value = separator
                });
                // The cast converts the OnPlatform value into the view chosen for the running
                // platform.
                root.Children.Add((View)platformView);

                return root;
            }

            /// <summary>
            /// Searches the elements in parentValues in order and returns the first match, falling
            /// back to the application resources.
            /// </summary>
            private object FindResource(string key) {
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        // Entries that are not visual elements, or that have no resource
                        // dictionary, are skipped.
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
#pragma warning restore 1591
