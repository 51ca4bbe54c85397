/*
 * Builds, in code, the header view shown above each group in the word details list. The header is
 * one grid that stacks three things: a shadow strip used only on iOS, a title row with the group
 * key and its item count, and a separator. Colors and shadow settings are set as dynamic
 * resources, so theme changes reach headers that already exist. The count label's visibility
 * converter is found through FindResource. FindResource searches parentValues before the
 * application resources, so parentValues must be set before LoadDataTemplate runs for those
 * holders to count.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;


namespace Chinese.Parts.CharacterDrawing.Views {
    public partial class WordDetailsView : Chinese.MainContentPage {
        sealed partial class ListGroupHeaderTemplateLoader {
            // Resource holders searched before the application's resources
            internal object[] parentValues = new object[0];

            /// <summary>
            /// Each call returns a new tree, so every header gets its own controls. The "Key" and
            /// "Count" bindings resolve against the group that becomes the header's binding
            /// context.
            /// </summary>
            internal object LoadDataTemplate() {
                // Only one auto-height row exists, so the shadow, header grid and separator all
                // sit in row 0 and overlap. Their End vertical alignment pins the shadow and
                // separator to the bottom of the 50-unit header.
                var root = new Grid {
                    RowSpacing = 0D,
                    ColumnSpacing = 0D,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    IsClippedToBounds = false,
                    RowDefinitions = {new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)}},
                };
                // The same "groupBackgroundColor" key is applied to the root, shadow, header and
                // title grids, so the layered views show a single color.
                root.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");

                var shadowFrame = new ShadowFrame {
                    IsVisible = true,
                    Margin = new Thickness(0D, 0D, 0D, 0D),
                    Padding = new Thickness(0D),
                    HasShadow = true,
                    CornerRadius = 0f,
                    HeightRequest = 20D,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                };
                Grid.SetRow(shadowFrame, 0);
                shadowFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
                // Radius, color and opacity of the shadow come from resources as well, so they can
                // be tuned per theme without touching this code.
                shadowFrame.SetDynamicResource(ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
                shadowFrame.SetDynamicResource(ShadowFrame.ShadowColorProperty, "groupShadowColor");
                shadowFrame.SetDynamicResource(ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");

                // The OnPlatform value is converted to the current platform's entry. iOS gets the
                // shadow frame, while Android gets a zero-height grid, so no shadow is drawn
                // there.
                root.Children.Add((View)new OnPlatform<View> {
                    Platforms = {
                        new On { Platform = new List<string> { Device.iOS }, Value = shadowFrame },
                        new On { Platform = new List<string> { Device.Android }, Value = new Grid {
                                HeightRequest = 0D,
                                VerticalOptions = LayoutOptions.End,
                            }, },
                    },
                });

                var headerGrid = new Grid {
                    RowSpacing = 0D,
                    ColumnSpacing = 0D,
                    HorizontalOptions = LayoutOptions.Fill,
                    IsClippedToBounds = true,
                    Margin = new Thickness(0D, 0D, 0D, 0D),
                    HeightRequest = 50D,
                };
                headerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");

                // The key goes in the star column 0 and the count in auto column 1, with the third
                // column left empty. Start alignment shrinks the grid to its content, so the count
                // sits right after the key.
                var titleGrid = new Grid {
                    RowSpacing = 0D,
                    ColumnSpacing = 0D,
                    HorizontalOptions = LayoutOptions.Start,
                    IsClippedToBounds = true,
                    Margin = new Thickness(20D, 0D, 0D, 0D),
                    HeightRequest = 50D,
                    ColumnDefinitions = {new ColumnDefinition(), new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)}, new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)}},
                };
                titleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");

                var keyLabel = new SmallCapsLabel {
                    FontAttributes = FontAttributes.Bold,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Margin = new Thickness(0D, 10D, 0D, 10D),
                    VerticalOptions = LayoutOptions.End,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SmallCapsLabel)),
                };
                Grid.SetColumn(keyLabel, 0);
                keyLabel.SetBinding(Label.TextProperty, new Binding("Key"));
                keyLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
                titleGrid.Children.Add(keyLabel);

                var countLabel = new Label {
                    FontAttributes = FontAttributes.None,
                    LineBreakMode = LineBreakMode.NoWrap,
                    Margin = new Thickness(2D, 10D, 0D, 10D),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                };
                Grid.SetColumn(countLabel, 1);
                // The format wraps the number in parentheses, so a Count of 12 displays as "(12)".
                countLabel.SetBinding(Label.TextProperty, new Binding("Count", stringFormat: "({0})"));
                countLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
                // The "." path hands the whole group to the converter, which decides visibility.
                // If the resource is absent or is not an IValueConverter, the as-cast yields null
                // and the binding gets no converter.
                countLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: FindResource("countConverter") as IValueConverter));
                titleGrid.Children.Add(countLabel);

                headerGrid.Children.Add(titleGrid);
                root.Children.Add(headerGrid);

                // On iOS the separator is light but hidden, leaving the shadow to divide groups.
                // On Android it is shown with IsLight false.
                root.Children.Add(new SeparatorView {
                    VerticalOptions = LayoutOptions.End,
                    IsLight = (bool)new OnPlatform<bool> {
                        Platforms = {
                            new On { Platform = new List<string> { Device.iOS }, Value = true, },
                            new On { Platform = new List<string> { Device.Android }, Value = false, },
                        },
                    },
                    IsVisible = (bool)new OnPlatform<bool> {
                        Platforms = {
                            new On { Platform = new List<string> { Device.iOS }, Value = false, },
                            new On { Platform = new List<string> { Device.Android }, Value = true, },
                        },
                    },
                });

                return root;
            }

            /// <summary>
            /// Returns the first match found. Each holder is checked in array order: a
            /// VisualElement is checked through its own Resources, a ResourceDictionary directly,
            /// and other types are skipped. After that come the application resources, and finally
            /// null. A null parentValues is tolerated.
            /// </summary>
            object FindResource(string key) {
                object value;
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out value))
                            return value;
                        if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out value))
                            return value;
                    }
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }
    }
}
