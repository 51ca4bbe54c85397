/*
 * Builds, in code, the visual tree for a group header row in a grouped list and resolves the value
 * converters its bindings need. LoadDataTemplate stacks a platform-specific top element, a header
 * with the group's title and item count, and an Android-only separator into one grid. Each binding
 * resolves against the group object. FindConverter first searches the resource dictionaries of the
 * elements in parentValues, then the application's resources. Set parentValues before calling
 * LoadDataTemplate if the converters live in page or view resources.
 */
#pragma warning disable CS1591

using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Chinese.Parts.Dictionary {
    /// <summary>
    /// Class DictionaryView.
    /// </summary>
    public partial class DictionaryView : CustomContentView {
        private sealed partial class GroupHeaderTemplate {
            // Resource holders searched before the application's resources
            internal object[] parentValues = new object[0];

            /// <summary>
            /// Each call creates a new, independent element tree, so every header instance gets its
            /// own views and bindings.
            /// </summary>
            internal object LoadDataTemplate() {
                var towerGrid = new Grid {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    IsClippedToBounds = false
                };
                // A fresh name scope per instance keeps element names inside one header from
                // colliding with those of other headers or of the page.
                NameScope.SetNameScope(towerGrid, new NameScope());
                // A dynamic resource reference re-applies the color whenever the resource value
                // changes, for example when the theme is switched.
                towerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
                // Only one row is defined, and children without a row default to row 0. The
                // shadow, the header and the separator therefore overlap in that single
                // auto-height row, and the end-aligned pieces sit at the bottom of the header.
                towerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Used only on iOS, through the OnPlatform below, to draw a shadow along the
                // bottom edge.
                var shadowFrame = new ShadowFrame {
                    HasShadow = true,
                    CornerRadius = 0f,
                    Padding = new Thickness(0),
                    HeightRequest = 20,
                    Margin = new Thickness(0, 0, 0, 0),
                    IsVisible = true,
                    VerticalOptions = LayoutOptions.End
                };
                Grid.SetRow(shadowFrame, 0);
                shadowFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
                shadowFrame.SetDynamicResource(ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
                shadowFrame.SetDynamicResource(ShadowFrame.ShadowColorProperty, "groupShadowColor");
                shadowFrame.SetDynamicResource(ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");

                // The zero-height grid takes the shadow's place on Android, so that platform shows
                // no shadow.
                var androidSpacer = new Grid {
                    HeightRequest = 0,
                    VerticalOptions = LayoutOptions.End
                };

                var platformHeader = new OnPlatform<View>();
                platformHeader.Platforms.Add(new On { Platform = new List<string>(1) { Device.iOS }, Value = shadowFrame });
                platformHeader.Platforms.Add(new On { Platform = new List<string>(1) { Device.Android }, Value = androidSpacer });
                // Adding the OnPlatform to Children uses its implicit conversion, which picks the
                // value registered for the current runtime platform.
                towerGrid.Children.Add(platformHeader);

                var headerGrid = new Grid {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.Fill,
                    IsClippedToBounds = true,
                    Margin = new Thickness(0, 0, 0, 0),
                    HeightRequest = 50
                };
                headerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");

                var titleGrid = new Grid {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.Start,
                    IsClippedToBounds = true,
                    Margin = new Thickness(20, 0, 0, 0),
                    HeightRequest = 50
                };
                titleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
                // The title takes the star column and the count sits in the first auto column. The
                // second auto column is left empty.
                titleGrid.ColumnDefinitions.Add(new ColumnDefinition());
                titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var smallCapsLabel = new SmallCapsLabel();
                Grid.SetColumn(smallCapsLabel, 0);
                // FindConverter runs while the tree is built, not when the binding updates, so a
                // missing converter fails the whole template load.
                smallCapsLabel.SetBinding(Label.TextProperty, new Binding("Key", converter: FindConverter("historyGroupConverter")));
                smallCapsLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SmallCapsLabel));
                smallCapsLabel.FontAttributes = FontAttributes.Bold;
                smallCapsLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
                smallCapsLabel.LineBreakMode = LineBreakMode.TailTruncation;
                smallCapsLabel.Margin = new Thickness(0, 10, 0, 10);
                smallCapsLabel.VerticalOptions = LayoutOptions.End;
                titleGrid.Children.Add(smallCapsLabel);

                var countLabel = new Label();
                Grid.SetColumn(countLabel, 1);
                // The format wraps the count in parentheses, so a group with 12 items shows
                // "(12)".
                countLabel.SetBinding(Label.TextProperty, new Binding("Count", stringFormat: "({0})"));
                countLabel.VerticalOptions = LayoutOptions.End;
                countLabel.HorizontalTextAlignment = TextAlignment.Center;
                countLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                countLabel.FontAttributes = FontAttributes.None;
                countLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
                countLabel.Margin = new Thickness(2, 10, 0, 10);
                countLabel.LineBreakMode = LineBreakMode.NoWrap;
                // The "." path passes the whole group object to the converter, which decides
                // whether the count label is shown.
                countLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: FindConverter("countConverter")));
                titleGrid.Children.Add(countLabel);

                headerGrid.Children.Add(titleGrid);
                towerGrid.Children.Add(headerGrid);

                // The platform check runs once at build time. A separator is shown on Android, and
                // on other platforms it exists but stays hidden.
                var separatorView = new SeparatorView {
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 0, 0),
                    IsVisible = Device.RuntimePlatform == Device.Android
                };
                towerGrid.Children.Add(separatorView);
                return towerGrid;
            }

            private IValueConverter FindConverter(string key) {
                // The holders are searched in array order, so the first one whose resources
                // contain the key wins over later ones and over the application.
                foreach (var parent in parentValues) {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return (IValueConverter)value;
                }
                var application = Application.Current;
                // The result is cast directly, so a resource under this key that is not an
                // IValueConverter raises an InvalidCastException.
                if (application?.Resources != null && application.Resources.TryGetValue(key, out var applicationValue))
                    return (IValueConverter)applicationValue;
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
#pragma warning restore CS1591
