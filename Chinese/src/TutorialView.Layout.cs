/*
 * Builds the tutorial's carousel pages above a shadowed bar with page dots, back and close
 * buttons.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese
{
    public partial class TutorialView : CustomContentView
    {
        /// <summary>
        /// Row 0 stacks carousel and shadow; row 1 layers background, buttons and separator.
        /// </summary>
        private void InitializeComponent() {
            this.GridContent = new global::Xamarin.Forms.Grid();
            this.GridMain = new global::Xamarin.Forms.Grid();
            this.CarouselView = new global::Xamarin.Forms.CarouselView();
            this.ShadowFrameBottom = new global::Chinese.ShadowFrame();
            this.GridButtons = new global::Xamarin.Forms.Grid();
            this.IndicatorView = new global::Xamarin.Forms.IndicatorView();
            this.ButtonPrevious = new global::Xamarin.Forms.Button();
            this.ButtonClose = new global::Xamarin.Forms.Button();
            var gridButtonsBackground = new global::Xamarin.Forms.Grid();
            var gridButtonsInner = new global::Xamarin.Forms.Grid();
            var separator = new global::Chinese.SeparatorView();

            this.IsClippedToBounds = false;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.Margin = new Thickness(0, 0, 0, 0);

            this.GridContent.RowSpacing = 0;
            this.GridContent.ColumnSpacing = 0;
            this.GridContent.IsClippedToBounds = false;
            this.GridContent.VerticalOptions = LayoutOptions.FillAndExpand;
            this.GridContent.BackgroundColor = (Color)Application.Current.Resources[Device.RuntimePlatform == Device.iOS ? "modalBackgroundColor" : "backgroundColor"];
            this.GridContent.RowDefinitions.Add(new RowDefinition());
            this.GridContent.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            Grid.SetRow(this.GridMain, 0);
            this.CarouselView.IndicatorView = this.IndicatorView;
            this.CarouselView.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            this.CarouselView.Loop = false;
            this.CarouselView.PositionChanged += this.CarouselView_OnPositionChanged;
            var pageTemplate = new TutorialPageTemplate { root = this };
            this.CarouselView.ItemTemplate = new DataTemplate(pageTemplate.LoadDataTemplate);
            this.GridMain.Children.Add(this.CarouselView);
            this.GridContent.Children.Add(this.GridMain);

            Grid.SetRow(this.ShadowFrameBottom, 0);
            this.ShadowFrameBottom.HasShadow = true;
            this.ShadowFrameBottom.HeightRequest = 10;
            this.ShadowFrameBottom.Margin = new Thickness(0, 0, 0, -10);
            this.ShadowFrameBottom.Padding = new Thickness(0);
            this.ShadowFrameBottom.SetValue(global::Chinese.ShadowFrame.ShadowDistanceYProperty, -5f);
            this.ShadowFrameBottom.SetDynamicResource(VisualElement.BackgroundColorProperty, "modalBackgroundColor");
            this.ShadowFrameBottom.VerticalOptions = LayoutOptions.End;
            this.ShadowFrameBottom.HorizontalOptions = LayoutOptions.Fill;
            this.ShadowFrameBottom.SetDynamicResource(global::Chinese.ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");
            this.ShadowFrameBottom.SetDynamicResource(global::Chinese.ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
            this.ShadowFrameBottom.SetDynamicResource(global::Chinese.ShadowFrame.ShadowColorProperty, "groupShadowColor");
            this.GridContent.Children.Add(this.ShadowFrameBottom);

            Grid.SetRow(gridButtonsBackground, 1);
            gridButtonsBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
            gridButtonsBackground.Margin = new Thickness(0, 0, 0, -50);
            gridButtonsBackground.IsVisible = true;
            this.GridContent.Children.Add(gridButtonsBackground);

            Grid.SetRow(this.GridButtons, 1);
            this.GridButtons.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
            this.GridButtons.IsClippedToBounds = false;

            gridButtonsInner.RowSpacing = 0;
            gridButtonsInner.Margin = new Thickness(20);
            gridButtonsInner.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridButtonsInner.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            Grid.SetRow(this.IndicatorView, 0);
            this.IndicatorView.SetDynamicResource(global::Xamarin.Forms.IndicatorView.IndicatorColorProperty, "lightTextColor");
            this.IndicatorView.SetDynamicResource(global::Xamarin.Forms.IndicatorView.SelectedIndicatorColorProperty, "accentTextColor");
            this.IndicatorView.HorizontalOptions = LayoutOptions.Center;
            this.IndicatorView.Margin = new Thickness(10);
            gridButtonsInner.Children.Add(this.IndicatorView);

            Grid.SetRow(this.ButtonPrevious, 0);
            Grid.SetRowSpan(this.ButtonPrevious, 2);
            this.ButtonPrevious.Margin = new Thickness(15, -10, 0, 0);
            this.ButtonPrevious.Padding = new Thickness(0);
            this.ButtonPrevious.SetDynamicResource(VisualElement.StyleProperty, "CustomButton");
            this.ButtonPrevious.BackgroundColor = Color.Transparent;
            this.ButtonPrevious.SetDynamicResource(global::Xamarin.Forms.Button.TextColorProperty, "lightTextColor");
            this.ButtonPrevious.Clicked += this.ButtonPrevious_OnClicked;
            this.ButtonPrevious.VerticalOptions = LayoutOptions.Start;
            this.ButtonPrevious.HorizontalOptions = LayoutOptions.Start;
            this.ButtonPrevious.IsVisible = false;
            this.ButtonPrevious.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(global::Xamarin.Forms.Button));
            gridButtonsInner.Children.Add(this.ButtonPrevious);

            Grid.SetRow(this.ButtonClose, 1);
            this.ButtonClose.Margin = new Thickness(10);
            this.ButtonClose.SetDynamicResource(VisualElement.StyleProperty, "CustomButton");
            this.ButtonClose.SetDynamicResource(VisualElement.BackgroundColorProperty, "separatorColor");
            this.ButtonClose.SetDynamicResource(global::Xamarin.Forms.Button.TextColorProperty, "greenTextColor");
            this.ButtonClose.Clicked += this.ButtonClose_OnClicked;
            this.ButtonClose.VerticalOptions = LayoutOptions.End;
            gridButtonsInner.Children.Add(this.ButtonClose);

            this.GridButtons.Children.Add(gridButtonsInner);
            this.GridContent.Children.Add(this.GridButtons);

            Grid.SetRow(separator, 1);
            separator.VerticalOptions = LayoutOptions.Start;
            separator.IsVisible = true;
            this.GridContent.Children.Add(separator);

            this.Content = this.GridContent;
        }
    }
}
