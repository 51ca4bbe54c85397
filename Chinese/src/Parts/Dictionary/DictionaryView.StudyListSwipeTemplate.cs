/*
 * Builds in code the study list's item template: a root grid holding an OnPlatform view that
 * chooses an iOS or Android layout. Both layouts have a title grid with an accent-colored icon
 * grid in the first row and a separator in an auto-sized second row, but only iOS wraps the title
 * in a swipe frame. Each layout hooks Swipe_BindingContextChanged and binds its context to the
 * list item itself.
 */
using System.Collections.Generic;
using Chinese.Proxy;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Dictionary;

public partial class DictionaryView : CustomContentView
{
    private object LoadDataTemplate()
    {
        var iosGrid = new Grid
        {
            IsClippedToBounds = true,
            RowSpacing = 0d,
        };
        iosGrid.RowDefinitions.Add(new RowDefinition());
        // The first row keeps the default star height and fills the cell; the second row is only
        // as tall as the separator.
        iosGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        var iosFrame = new CustomListViewItemFrame
        {
            Margin = new Thickness(0d, 0d, 0d, 0d),
            Direction = SwipeDirection.Right,
        };
        iosFrame.SetDynamicResource(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "groupCornerRadius");
        iosFrame.IsClippedToBounds = true;
        // Subscribing before the binding is set means the handler also sees the first context the
        // binding supplies.
        iosFrame.BindingContextChanged += Swipe_BindingContextChanged;
        // The "." path binds to the whole list item rather than one of its properties.
        iosFrame.SetBinding(BindableObject.BindingContextProperty, ".");

        var iosTitleGrid = new Grid();
        iosTitleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");

        var iosIconGrid = new Grid();
        iosIconGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "accentTextColor");
        iosIconGrid.Children.Add(CreateGroupIconLabel());

        iosTitleGrid.Children.Add(iosIconGrid);
        iosFrame.Content = iosTitleGrid;
        iosGrid.Children.Add(iosFrame);
        iosGrid.Children.Add(CreateGroupSeparator());

        var androidGrid = new Grid
        {
            IsClippedToBounds = true,
            RowSpacing = 0d,
        };
        androidGrid.RowDefinitions.Add(new RowDefinition());
        androidGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        var androidTitleGrid = new Grid();
        androidTitleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
        // Android has no swipe frame, so the title grid carries the handler and the item binding
        // instead.
        androidTitleGrid.BindingContextChanged += Swipe_BindingContextChanged;
        androidTitleGrid.SetBinding(BindableObject.BindingContextProperty, ".");

        var androidIconGrid = new Grid();
        androidIconGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "accentTextColor");
        androidIconGrid.Children.Add(CreateGroupIconLabel());

        androidTitleGrid.Children.Add(androidIconGrid);
        androidGrid.Children.Add(androidTitleGrid);
        androidGrid.Children.Add(CreateGroupSeparator());

        var platformView = new OnPlatform<View>();
        platformView.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = iosGrid });
        platformView.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = androidGrid });

        var templateRoot = new Grid();
        templateRoot.Children.Add(platformView);
        return templateRoot;
    }

    private Label CreateGroupIconLabel()
    {
        // Each call builds a new label, so the iOS and Android layouts never share one element;
        // the font family comes from the nearest "fontSolid" resource, and a missing key leaves it
        // null.
        return new Label
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            Text = "\uF0AE",
            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
            TextColor = Color.White,
            FontFamily = (string)FindTemplateResource("fontSolid"),
        };
    }

    private SeparatorView CreateGroupSeparator()
    {
        var separator = new SeparatorView
        {
            VerticalOptions = LayoutOptions.End,
        };
        // Row 1 is the auto-sized row, and End alignment keeps the separator at the bottom edge.
        Grid.SetRow(separator, 1);
        separator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
        return separator;
    }

    private object FindTemplateResource(string key)
    {
        // The nearest ancestor's resources win; while the view is not yet in a page, only its own
        // resources are searched here.
        for (Element element = this; element != null; element = element.Parent)
        {
            if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                return value;
        }

        // Null when there is no current application, which leaves null as the result.
        var appResources = Application.Current?.Resources;
        if (appResources != null && appResources.TryGetValue(key, out var appValue))
            return appValue;

        return null;
    }
}
