/*
 * Builds a list-item cell in code, a grid whose background and height come from a resource and the
 * item's bindings. The platform decides the rest: iOS gets a rounded frame, Android a plain grid,
 * and any other platform leaves the outer grid empty. Both platform builders stack the same two
 * layers in the first row: the row grid with icon, title or XAML content, checkbox and tap icon,
 * and the badge strip drawn over it. A separator sits in a second, auto-height row. The fields
 * root and parentValues must be assigned before LoadDataTemplate runs, because the outer grid
 * hooks a handler on root and the checkbox style is looked up through parentValues.
 */
using System.Collections.Generic;
using Chinese.Parts.Parameters;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters
{
    public partial class ParametersView : CustomContentView {
        private sealed partial class MenuItemTemplate {
            // The view whose handlers the cell uses, and the elements searched for resources.
            internal ParametersView root;
            /// <summary>
            /// FindStaticResource iterates this with foreach, so it must not be null by the time
            /// CreateRowGrid runs.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Returns a new view tree on each call, so every cell gets its own controls. Each call
            /// also subscribes root's handler to the new grid's BindingContextChanged.
            /// </summary>
            internal object LoadDataTemplate () {
                var rootGrid = new Grid ();
                rootGrid.SetDynamicResource (VisualElement.BackgroundColorProperty, "backgroundColor");
                rootGrid.SetBinding (VisualElement.HeightRequestProperty, "ItemHeight");
                rootGrid.BindingContextChanged += root.BindableObject_OnBindingContextChanged;

                // Stays null on platforms other than iOS and Android. Nothing is added then, and
                // the cell shows only the background and height request.
                View platformView = null;
                if (Device.RuntimePlatform == Device.iOS)
                    platformView = CreateIosItem ();
                else if (Device.RuntimePlatform == Device.Android)
                    platformView = CreateAndroidItem ();
                if (platformView != null)
                    rootGrid.Children.Add (platformView);
                return rootGrid;
            }

            /// <summary>
            /// The frame clips its content and has zero padding, so the bound CornerRadius cuts the
            /// corners of the row background as well.
            /// </summary>
            private View CreateIosItem () {
                var itemFrame = new CustomListViewItemFrame ();
                itemFrame.SetValue (Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
                itemFrame.SetValue (Xamarin.Forms.Layout.PaddingProperty, new Thickness (0));
                itemFrame.SetBinding (Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, new Binding ("CornerRadius", BindingMode.OneWay));

                var contentGrid = new Grid {
                    RowSpacing = 0,
                    IsClippedToBounds = true
                };
                // Row 0 takes the remaining height for the item content. Row 1 is auto-sized and
                // holds only the separator line.
                contentGrid.RowDefinitions.Add (new RowDefinition ());
                contentGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
                // On iOS the Xaml content binding keeps its default mode, so later changes to the
                // item's Xaml property reach the cell.
                contentGrid.Children.Add (CreateRowGrid (BindingMode.Default));
                // The badges are added after the row grid in the same cell, so they are drawn on
                // top of it at the right edge.
                contentGrid.Children.Add (CreateBadges (new Thickness (1, 0, 0, 0)));

                // The 1-unit strip fills all of row 1 with the item background color. The
                // separator drawn above it has a 50-unit left inset, so this strip shows through
                // in the first 50 units.
                var background = new BoxView { HeightRequest = 1 };
                Grid.SetRow (background, 1);
                background.SetDynamicResource (VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                contentGrid.Children.Add (background);

                var separator = new SeparatorView ();
                Grid.SetRow (separator, 1);
                separator.SetBinding (VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
                separator.Margin = new Thickness (50, 0, 0, 0);
                contentGrid.Children.Add (separator);

                itemFrame.SetValue (ContentView.ContentProperty, contentGrid);
                return itemFrame;
            }

            /// <summary>
            /// Unlike iOS, this has no rounded frame or background strip, and its separator is
            /// pinned to the bottom of row 1.
            /// </summary>
            private View CreateAndroidItem () {
                var contentGrid = new Grid {
                    RowSpacing = 0,
                    IsClippedToBounds = true
                };
                contentGrid.RowDefinitions.Add (new RowDefinition ());
                contentGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
                // OneTime reads the item's Xaml once when the binding is first applied, so later
                // changes to the property are not reflected on Android.
                contentGrid.Children.Add (CreateRowGrid (BindingMode.OneTime));
                // The check label margin differs from iOS by a top offset of 2.
                contentGrid.Children.Add (CreateBadges (new Thickness (1, 2, 0, 0)));

                var separator = new SeparatorView ();
                Grid.SetRow (separator, 1);
                separator.SetBinding (VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
                separator.VerticalOptions = LayoutOptions.End;
                contentGrid.Children.Add (separator);

                return contentGrid;
            }

            /// <summary>
            /// The columns are auto, star, auto, auto. The icon uses column 0, the title or XAML
            /// content column 1, the checkbox column 2 and the tap icon column 3. Column 1 absorbs
            /// the remaining width, so a long title is truncated at the tail instead of pushing the
            /// checkbox and tap icon off the row.
            /// </summary>
            private Grid CreateRowGrid (BindingMode xamlBindingMode) {
                var rowGrid = new Grid {
                    Padding = new Thickness (0, 0, 0, 0),
                    Margin = new Thickness (0, 0, 0, 0),
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                rowGrid.SetBinding (VisualElement.BackgroundColorProperty, "BackgroundColor");
                rowGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
                rowGrid.ColumnDefinitions.Add (new ColumnDefinition ());
                rowGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
                rowGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });

                var iconImage = new CustomImage {
                    Margin = new Thickness (2),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 18,
                    HeightRequest = 18
                };
                // The image and its frame both bind IsIconVisible. When it is false, the auto
                // column 0 collapses and the title starts at the row's left edge.
                iconImage.SetBinding (Image.SourceProperty, "Icon");
                iconImage.SetBinding (CustomImage.TintColorProperty, "IconColor");
                iconImage.SetBinding (VisualElement.IsVisibleProperty, "IsIconVisible");

                var iconFrame = new Frame {
                    Margin = new Thickness (8, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness (4),
                    HasShadow = false,
                    IsClippedToBounds = true,
                    CornerRadius = 8f,
                    Content = iconImage
                };
                iconFrame.SetBinding (VisualElement.IsVisibleProperty, "IsIconVisible");
                iconFrame.SetBinding (VisualElement.BackgroundColorProperty, "IconBackgroundColor");
                iconFrame.SetDynamicResource (Frame.BorderColorProperty, "separatorColor");
                rowGrid.Children.Add (iconFrame);

                var titleLabel = new Label {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = Device.GetNamedSize (NamedSize.Default, typeof (Label))
                };
                // The title and the XAML content share column 1. Their IsTitleVisible and
                // IsXamlVisible bindings decide which of the two is shown.
                Grid.SetColumn (titleLabel, 1);
                Grid.SetRow (titleLabel, 0);
                titleLabel.SetBinding (View.MarginProperty, "Margin");
                // OneTime means the title text is read once, when the binding is first applied,
                // even if Title later changes.
                titleLabel.SetBinding (Label.TextProperty, new Binding ("Title", BindingMode.OneTime));
                titleLabel.SetDynamicResource (Label.TextColorProperty, "defaultTextColor");
                titleLabel.SetBinding (VisualElement.IsVisibleProperty, "IsTitleVisible");
                titleLabel.SetBinding (Label.FontFamilyProperty, "FontFamily");
                rowGrid.Children.Add (titleLabel);

                var xamlView = new ContentView ();
                Grid.SetColumn (xamlView, 1);
                xamlView.SetBinding (View.MarginProperty, "Margin");
                xamlView.SetBinding (ContentView.ContentProperty, new Binding ("Xaml", xamlBindingMode));
                xamlView.SetBinding (VisualElement.IsVisibleProperty, "IsXamlVisible");
                rowGrid.Children.Add (xamlView);

                var checkBox = new SfCheckBox {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness (0, 0, 5, 0)
                };
                Grid.SetColumn (checkBox, 2);
                checkBox.SetBinding (VisualElement.IsVisibleProperty, "IsSwitchVisible");
                checkBox.SetBinding (ToggleButton.IsCheckedProperty, "IsToggled");
                checkBox.SetBinding (VisualElement.IsEnabledProperty, "IsEnabled");
                // The style is fetched once when the row is built. A missing "CustomCheckBox" key
                // throws KeyNotFoundException from FindStaticResource and aborts the whole cell
                // build.
                checkBox.Style = (Style)FindStaticResource ("CustomCheckBox");
                rowGrid.Children.Add (checkBox);

                var tapIcon = new CustomImage {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness (4, 0, 8, 0),
                    HeightRequest = 10,
                    WidthRequest = 10
                };
                Grid.SetRow (tapIcon, 0);
                Grid.SetColumn (tapIcon, 3);
                // The tap icon image comes from a fixed file rather than a binding, so every item
                // uses the same picture. Only its visibility and tint vary.
                tapIcon.SetValue (Image.SourceProperty, ImageSource.FromFile ("cantap"));
                tapIcon.SetDynamicResource (CustomImage.TintColorProperty, "tapButtonColor");
                tapIcon.SetBinding (VisualElement.IsVisibleProperty, "IsTapIconVisible");
                rowGrid.Children.Add (tapIcon);

                return rowGrid;
            }

            /// <summary>
            /// The strip spans both rows and is end-aligned and vertically centered, so its badges
            /// line up at the right of the full item height. The check badge comes first, then the
            /// lock badge, then the notification badge. All three share the NotificationMargin
            /// binding.
            /// </summary>
            private StackLayout CreateBadges (Thickness checkLabelMargin) {
                var badges = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    Spacing = 0
                };
                Grid.SetRowSpan (badges, 2);
                Grid.SetRow (badges, 0);

                badges.Children.Add (CreateRoundBadge ("ShowCheck", "greenTextColor", "\uf00c", checkLabelMargin, true));

                var lockBadge = new Grid {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End
                };
                // This badge has no circle behind it, unlike the round badges.
                lockBadge.SetBinding (VisualElement.IsVisibleProperty, "IsVisibleLockedFeature");
                lockBadge.SetBinding (View.MarginProperty, "NotificationMargin");
                var lockLabel = new Label {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "\uf023",
                    FontSize = 12,
                    TextColor = Color.DarkOrange,
                    Margin = new Thickness (1, -2, 4, 0)
                };
                lockLabel.SetDynamicResource (Label.FontFamilyProperty, "fontSolid");
                lockBadge.Children.Add (lockLabel);
                badges.Children.Add (lockBadge);

                badges.Children.Add (CreateRoundBadge ("ShowNotification", "badgeNotificationColor", "!", new Thickness (1, 0, 0, 0), false));

                return badges;
            }

            /// <summary>
            /// Builds one badge whose visibility is bound to visibilityPath. The label is centered
            /// on a colored circle taken from colorKey. The circle is 20 by 20 with a corner radius
            /// of 10, half its side, which makes it round. useSolidFont switches the label to the
            /// "fontSolid" resource font, for glyph text as opposed to plain text like "!".
            /// </summary>
            private Grid CreateRoundBadge (string visibilityPath, string colorKey, string text, Thickness labelMargin, bool useSolidFont) {
                var badge = new Grid {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End
                };
                badge.SetBinding (VisualElement.IsVisibleProperty, visibilityPath);
                badge.SetBinding (View.MarginProperty, "NotificationMargin");

                var circle = new BoxView {
                    HeightRequest = 20,
                    WidthRequest = 20,
                    CornerRadius = new CornerRadius (10),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                circle.SetDynamicResource (VisualElement.BackgroundColorProperty, colorKey);
                badge.Children.Add (circle);

                var label = new Label {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Text = text,
                    FontSize = 12,
                    TextColor = Color.White,
                    Margin = labelMargin
                };
                if (useSolidFont)
                    label.SetDynamicResource (Label.FontFamilyProperty, "fontSolid");
                badge.Children.Add (label);

                return badge;
            }

            /// <summary>
            /// Searches parentValues from first to last, and the first VisualElement whose
            /// Resources contain the key wins. Entries that are not VisualElements, or that have
            /// null Resources, are skipped. Application.Current's resources are tried only after
            /// all of them. If the key is found nowhere, KeyNotFoundException is thrown instead of
            /// returning null.
            /// </summary>
            private object FindStaticResource (string key) {
                foreach (var parent in parentValues) {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue (key, out var value))
                        return value;
                }
                if (Application.Current != null && Application.Current.Resources.TryGetValue (key, out var appValue))
                    return appValue;
                throw new KeyNotFoundException ($"StaticResource not found for key {key}");
            }
        }
    }
}
