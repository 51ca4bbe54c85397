/*
 * Builds, in code, the header row shown above each group of parameters: an outer grid holding an
 * inner grid with a bold small-caps label bound to the group's Key, plus a separator along the
 * bottom. The inner grid's height is bound to the whole binding context through a converter. That
 * converter is looked up once, at construction, by walking up from the root view's parents and
 * then the application resources. Per-platform margins, alignment and separator visibility come
 * from OnPlatform values resolved when the cell is created.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Chinese.Parts.Parameters
{
    public partial class ParametersView : CustomContentView
    {
        class GroupHeaderCell : Grid
        {
            public GroupHeaderCell(ParametersView root)
            {
                Grid grid = new Grid();
                grid.SetValue(Grid.RowSpacingProperty, 0.0);
                grid.SetValue(Grid.ColumnSpacingProperty, 0.0);
                {
                    // The "." path hands the whole group object to the converter. The resource is
                    // looked up now, so it is only found if root already has its resource-bearing
                    // ancestors attached. If no "heightConverter" exists, the cast yields null and
                    // the binding runs without a converter.
                    Binding heightBinding = new Binding(".", converter: FindResource(root, "heightConverter") as IValueConverter);
                    grid.SetBinding(VisualElement.HeightRequestProperty, heightBinding);
                }
                {
                    OnPlatform<Thickness> margin = new OnPlatform<Thickness>();
                    margin.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "0, 15, 0, 0" });
                    margin.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "0, 15, 0, 0" });
                    // The cast picks the value for the running platform at this moment. On a
                    // platform not listed, it falls back to the OnPlatform default, which is left
                    // unset here.
                    grid.SetValue(View.MarginProperty, (Thickness)margin);
                }
                {
                    OnPlatform<LayoutOptions> horizontalOptions = new OnPlatform<LayoutOptions>();
                    horizontalOptions.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "Start" });
                    horizontalOptions.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "Fill" });
                    grid.SetValue(View.HorizontalOptionsProperty, (LayoutOptions)horizontalOptions);
                }
                StackLayout stackLayout = new StackLayout();
                stackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
                stackLayout.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                stackLayout.SetValue(StackLayout.SpacingProperty, 0.0);
                {
                    OnPlatform<Thickness> margin = new OnPlatform<Thickness>();
                    margin.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "20, 0, 0, 0" });
                    margin.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "10, 0, 0, 0" });
                    stackLayout.SetValue(View.MarginProperty, (Thickness)margin);
                }
                SmallCapsLabel smallCapsLabel = new SmallCapsLabel();
                smallCapsLabel.SetBinding(Label.TextProperty, new Binding("Key"));
                // The named size is computed once for the Label type and does not track later
                // changes.
                smallCapsLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, smallCapsLabel));
                smallCapsLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
                // A dynamic resource is used so the text color follows any later replacement of
                // "lightTextColor".
                smallCapsLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
                smallCapsLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.NoWrap);
                smallCapsLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                stackLayout.Children.Add(smallCapsLabel);
                grid.Children.Add(stackLayout);
                this.Children.Add(grid);
                // The separator is added directly to this outer grid, sharing its cell with the
                // inner grid. End alignment pins it to the bottom edge.
                SeparatorView separatorView = new SeparatorView();
                separatorView.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
                {
                    OnPlatform<bool> isVisible = new OnPlatform<bool>();
                    isVisible.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "false" });
                    isVisible.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "true" });
                    // The separator is hidden on iOS and shown on Android.
                    separatorView.SetValue(VisualElement.IsVisibleProperty, (bool)isVisible);
                }
                this.Children.Add(separatorView);
            }

            /// <summary>
            /// Returns the value from the nearest element in the parent chain whose Resources
            /// contain the key. For example, if both root and the application define the key,
            /// root's value wins. Elements that are not VisualElements are skipped. Returns null
            /// when nothing matches.
            /// </summary>
            static object FindResource(Element element, string key)
            {
                for (Element current = element; current != null; current = current.Parent)
                {
                    VisualElement visual = current as VisualElement;
                    if (visual != null && visual.Resources != null && visual.Resources.TryGetValue(key, out object value))
                        return value;
                }
                // Application resources are consulted only after the whole parent chain misses.
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object applicationValue))
                    return applicationValue;
                return null;
            }
        }
    }
}
