/*
 * Builds, in code, the header view for one group of the dictionary list: a single-row grid that
 * stacks a platform-specific shadow or spacer, a centered pair of labels bound to the group's Key
 * and Count, and two separators shown only on Android. Resources are looked up through
 * FindResource, which tries this view's dictionary before the application's, while most text and
 * shadow colours are attached as dynamic resources instead.
 */
using Xamarin.Forms;

namespace Chinese.Parts.Dictionary {
  public partial class DictionaryView : CustomContentView {
    private object LoadDataTemplate ()
    {
      // Read once while the template is built, so this background keeps its value, whereas the
      // SetDynamicResource colours below follow later changes to their resource entries.
      Color platformBackgroundColor = Device.RuntimePlatform == Device.iOS
        ? (Color)FindResource ("modalBackgroundColor")
        : (Color)FindResource ("backgroundColor");

      var mainGrid = new Grid {
        RowSpacing = 0,
        ColumnSpacing = 0,
        Padding = new Thickness (0),
        Margin = new Thickness (0),
        IsClippedToBounds = false,
        BackgroundColor = platformBackgroundColor,
      };
      // Every child below is added without a row, so all of them share this one auto row and stack
      // in the order they are added, each drawn over the ones before.
      mainGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

      var shadowFrame = new ShadowFrame {
        HasShadow = true,
        CornerRadius = 0f,
        Padding = new Thickness (0),
        HeightRequest = 20,
        Margin = new Thickness (0, 0, 0, 0),
        IsVisible = true,
        VerticalOptions = LayoutOptions.End,
      };
      Grid.SetRow (shadowFrame, 0);
      shadowFrame.SetDynamicResource (VisualElement.BackgroundColorProperty, "modalBackgroundColor");
      shadowFrame.SetDynamicResource (ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
      shadowFrame.SetDynamicResource (ShadowFrame.ShadowColorProperty, "groupShadowColor");
      shadowFrame.SetDynamicResource (ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");

      var androidSpacer = new Grid {
        HeightRequest = 0,
        VerticalOptions = LayoutOptions.End,
      };
      // Only one of the two is added: iOS gets the 20-unit shadow pinned to the row's bottom, and
      // other platforms get a zero-height grid in its place.
      mainGrid.Children.Add (Device.RuntimePlatform == Device.iOS ? (View)shadowFrame : androidSpacer);

      var subMainGrid = new Grid {
        RowSpacing = 0,
        ColumnSpacing = 0,
        HorizontalOptions = LayoutOptions.Fill,
        IsClippedToBounds = true,
        Margin = new Thickness (0, 0, 0, 0),
        HeightRequest = 50,
        BackgroundColor = platformBackgroundColor,
      };

      // Centred inside the filling subMainGrid, and with two auto columns it shrinks to the width
      // of both labels, so key and count sit together in the middle.
      var keyGrid = new Grid {
        RowSpacing = 0,
        ColumnSpacing = 0,
        HorizontalOptions = LayoutOptions.Center,
        IsClippedToBounds = true,
        Margin = new Thickness (0, 0, 0, 0),
        HeightRequest = 50,
        BackgroundColor = platformBackgroundColor,
      };
      keyGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
      keyGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });

      var keyLabel = new SmallCapsLabel ();
      Grid.SetColumn (keyLabel, 0);
      keyLabel.SetBinding (Label.TextProperty, new Binding ("Key"));
      keyLabel.FontSize = Device.GetNamedSize (NamedSize.Small, keyLabel);
      keyLabel.FontAttributes = FontAttributes.Bold;
      keyLabel.SetDynamicResource (Label.TextColorProperty, "lightTextColor");
      keyLabel.LineBreakMode = LineBreakMode.TailTruncation;
      keyLabel.Margin = new Thickness (0, 10, 0, 10);
      keyLabel.VerticalOptions = LayoutOptions.Center;
      keyGrid.Children.Add (keyLabel);

      var countLabel = new Label ();
      Grid.SetColumn (countLabel, 1);
      // A group whose Count is 12 shows "(12)".
      countLabel.SetBinding (Label.TextProperty, new Binding ("Count", stringFormat: "({0})"));
      countLabel.VerticalOptions = LayoutOptions.Center;
      countLabel.HorizontalTextAlignment = TextAlignment.Center;
      countLabel.FontSize = Device.GetNamedSize (NamedSize.Small, countLabel);
      countLabel.FontAttributes = FontAttributes.None;
      countLabel.SetDynamicResource (Label.TextColorProperty, "lightTextColor");
      countLabel.Margin = new Thickness (2, 10, 0, 10);
      countLabel.LineBreakMode = LineBreakMode.NoWrap;
      // The converter receives the whole bound group rather than its Count, so it alone decides
      // whether the count appears.
      countLabel.SetBinding (VisualElement.IsVisibleProperty, new Binding (".", converter: (IValueConverter)FindResource ("countConverter")));
      keyGrid.Children.Add (countLabel);

      subMainGrid.Children.Add (keyGrid);
      mainGrid.Children.Add (subMainGrid);

      // The Start and End options pin the two separators to the top and bottom edges of the shared
      // row.
      var topSeparator = new SeparatorView {
        VerticalOptions = LayoutOptions.Start,
        Margin = new Thickness (0, 0, 0, 0),
        IsVisible = Device.RuntimePlatform == Device.Android,
      };
      mainGrid.Children.Add (topSeparator);

      var bottomSeparator = new SeparatorView {
        VerticalOptions = LayoutOptions.End,
        Margin = new Thickness (0, 0, 0, 0),
        IsVisible = Device.RuntimePlatform == Device.Android,
      };
      mainGrid.Children.Add (bottomSeparator);

      return mainGrid;
    }

    /// <summary>
    /// A key found in this view's Resources takes precedence; otherwise the application
    /// dictionary's indexer is used without a presence check.
    /// </summary>
    private object FindResource (string key)
    {
      if (Resources != null && Resources.TryGetValue (key, out object value))
        return value;
      return Application.Current.Resources [key];
    }
  }
}
