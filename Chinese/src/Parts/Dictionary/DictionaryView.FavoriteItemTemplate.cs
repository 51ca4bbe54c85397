using System.Collections.Generic;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        private static object LoadDataTemplate()
        {
            var root = new Grid();
            root.SetDynamicResource(VisualElement.BackgroundColorProperty, "backgroundColor");

            var platformView = new OnPlatform<View>();
            platformView.Platforms.Add(new On
            {
                Platform = new List<string> { Device.iOS },
                Value = CreateIosEntryView()
            });
            platformView.Platforms.Add(new On
            {
                Platform = new List<string> { Device.Android },
                Value = CreateAndroidEntryView()
            });
            root.Children.Add(platformView);

            return root;
        }

        private static View CreateIosEntryView()
        {
            var frame = new CustomListViewItemFrame
            {
                IsClippedToBounds = true,
                Padding = new Thickness(0)
            };
            frame.SetBinding(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, new Binding("CornerRadius", BindingMode.OneWay));
            frame.SetBinding(View.MarginProperty, new Binding("ItemMargin"));

            var itemGrid = new Grid
            {
                RowSpacing = 0,
                IsClippedToBounds = true
            };
            itemGrid.RowDefinitions.Add(new RowDefinition());
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var entryGrid = CreateEntryGrid();

            var favorite = CreateFavoriteLabel();
            favorite.SetDynamicResource(Label.FontSizeProperty, "mediumFont");
            favorite.SetDynamicResource(VisualElement.OpacityProperty, "favoriteOpacity");
            entryGrid.Children.Add(favorite);

            entryGrid.Children.Add(CreateWordLabel(20));
            entryGrid.Children.Add(CreateDefinitionLabel(20));

            var wordProgress = CreateWordProgressBar();
            wordProgress.SetBinding(VisualElement.OpacityProperty, new Binding("WordProgressOpacity"));
            entryGrid.Children.Add(wordProgress);

            var pinyinProgress = CreatePinyinProgressBar();
            pinyinProgress.SetBinding(VisualElement.OpacityProperty, new Binding("PinyinProgressOpacity"));
            entryGrid.Children.Add(pinyinProgress);

            entryGrid.Children.Add(CreateTapIcon());
            entryGrid.Children.Add(CreateFavoriteDateLabel(20));

            itemGrid.Children.Add(entryGrid);

            var separatorBox = new BoxView { HeightRequest = 1 };
            Grid.SetRow(separatorBox, 1);
            separatorBox.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
            separatorBox.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBottomSeparatorVisible"));
            itemGrid.Children.Add(separatorBox);

            var separator = new SeparatorView { Margin = new Thickness(20, 0, 0, 0) };
            Grid.SetRow(separator, 1);
            separator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBottomSeparatorVisible"));
            itemGrid.Children.Add(separator);

            frame.Content = itemGrid;
            return frame;
        }

        private static View CreateAndroidEntryView()
        {
            var entryGrid = CreateEntryGrid();

            var favorite = CreateFavoriteLabel();
            favorite.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            entryGrid.Children.Add(favorite);

            entryGrid.Children.Add(CreateWordLabel(8));
            entryGrid.Children.Add(CreateDefinitionLabel(8));

            var wordProgress = CreateWordProgressBar();
            wordProgress.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWordVisible"));
            entryGrid.Children.Add(wordProgress);

            var pinyinProgress = CreatePinyinProgressBar();
            pinyinProgress.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPinyinProgressVisible"));
            entryGrid.Children.Add(pinyinProgress);

            entryGrid.Children.Add(CreateTapIcon());
            entryGrid.Children.Add(CreateFavoriteDateLabel(8));

            var separator = new SeparatorView
            {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(separator, 2);
            Grid.SetColumnSpan(separator, 3);
            separator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBottomSeparatorVisible"));
            entryGrid.Children.Add(separator);

            return entryGrid;
        }

        private static Grid CreateEntryGrid()
        {
            var grid = new Grid
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                IsClippedToBounds = true,
                MinimumHeightRequest = 60
            };
            grid.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor"));
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            return grid;
        }

        private static Label CreateFavoriteLabel()
        {
            var label = new Label
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, -1, 0, 0),
                Text = "\uF02E",
                FontFamily = (string)GetStaticResource("fontSolid")
            };
            Grid.SetRowSpan(label, 2);
            Grid.SetColumnSpan(label, 3);
            label.SetDynamicResource(Label.TextColorProperty, "pinkTextColor");
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding("FAVORITE"));
            return label;
        }

        private static Label CreateWordLabel(double leftMargin)
        {
            var label = new Label
            {
                Margin = new Thickness(leftMargin, 5, 5, 5),
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.None,
                FontSize = 26,
                FontFamily = (string)GetStaticResource("chineseFont"),
                MaxLines = 1
            };
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, 0);
            Grid.SetColumnSpan(label, 2);
            label.SetBinding(Label.FormattedTextProperty, new Binding("SimplifiedTraditionalSpans", BindingMode.OneTime));
            label.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
            return label;
        }

        private static Forms9Patch.Label CreateDefinitionLabel(double leftMargin)
        {
            var label = new Forms9Patch.Label
            {
                Margin = new Thickness(leftMargin, 5, 5, 5),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetRow(label, 1);
            Grid.SetColumn(label, 0);
            Grid.SetColumnSpan(label, 2);
            label.SetBinding(Forms9Patch.Label.HtmlTextProperty, new Binding("HtmlDefinition", BindingMode.OneTime));
            label.SetValue(Forms9Patch.Label.LinesProperty, 1);
            label.SetValue(Forms9Patch.Label.AutoFitProperty, Forms9Patch.AutoFit.None);
            return label;
        }

        private static SfCircularProgressBar CreateWordProgressBar()
        {
            var bar = new SfCircularProgressBar
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 5, 5, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                ShowProgressValue = false,
                AnimationDuration = 0,
                IndicatorInnerRadius = 0.8,
                IndicatorOuterRadius = 1,
                TrackInnerRadius = 0.8,
                TrackOuterRadius = 1
            };
            Grid.SetRow(bar, 0);
            Grid.SetColumn(bar, 1);
            bar.SetBinding(ProgressBarBase.ProgressProperty, new Binding("Level"));
            bar.SetBinding(ProgressBarBase.ProgressColorProperty, new Binding("ProgressColor"));
            bar.SetDynamicResource(ProgressBarBase.TrackColorProperty, "titleBackgroundColor");
            return bar;
        }

        private static SfCircularProgressBar CreatePinyinProgressBar()
        {
            var bar = new SfCircularProgressBar
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 5, 5, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                ShowProgressValue = false,
                TrackColor = Color.Transparent,
                AnimationDuration = 0,
                IndicatorInnerRadius = 0.5,
                IndicatorOuterRadius = 0.7,
                TrackInnerRadius = 0.5,
                TrackOuterRadius = 0.7
            };
            Grid.SetRow(bar, 0);
            Grid.SetColumn(bar, 1);
            bar.SetBinding(ProgressBarBase.ProgressProperty, new Binding("PinyinLevel"));
            bar.SetDynamicResource(ProgressBarBase.ProgressColorProperty, "pinyinColor");
            return bar;
        }

        private static CustomImage CreateTapIcon()
        {
            var icon = new CustomImage
            {
                Source = "cantap",
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 10, 8, 0),
                HeightRequest = 10,
                WidthRequest = 10
            };
            Grid.SetRow(icon, 0);
            Grid.SetColumn(icon, 2);
            icon.SetDynamicResource(CustomImage.TintColorProperty, "tapButtonColor");
            icon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTapIconVisible"));
            return icon;
        }

        private static Label CreateFavoriteDateLabel(double leftMargin)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(leftMargin, 0, 5, 2),
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };
            Grid.SetRow(label, 2);
            Grid.SetColumn(label, 0);
            Grid.SetColumnSpan(label, 3);
            label.SetBinding(Label.TextProperty, new Binding("FavoriteDate"));
            label.SetDynamicResource(Label.TextColorProperty, "grayTextColor");
            return label;
        }

        private static object GetStaticResource(string key)
        {
            return Application.Current.Resources[key];
        }
    }
}
