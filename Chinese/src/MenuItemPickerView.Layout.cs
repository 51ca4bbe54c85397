/*
 * Builds the picker's view tree in code: resource templates, then a two-row root grid that stacks
 * a scrolling list, hidden Unihan and pinyin panels, OK/Cancel buttons and an overlaid activity
 * indicator.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Chinese
{
	public partial class MenuItemPickerView : ContentView
	{
		/// <summary>
		/// The named fields, such as GridMain, GridUnihan, GridPinyin and the buttons, are assigned
		/// here, so they stay null until this runs.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ResourceDictionary();
			Resources = resources;
			resources.Add("menuItems", new SfRadioGroupKey());

			var radioButtonTemplate = new DataTemplate();
			((IDataTemplate)radioButtonTemplate).LoadTemplate = new RadioButtonTemplateLoader
			{
				parentValues = new object[] { radioButtonTemplate, resources, this },
				root = this
			}.LoadDataTemplate;
			resources.Add("RadioButtonTemplate", radioButtonTemplate);

			var tapTemplate = new DataTemplate();
			((IDataTemplate)tapTemplate).LoadTemplate = new TapTemplateLoader
			{
				parentValues = new object[] { tapTemplate, resources, this },
				root = this
			}.LoadDataTemplate;
			resources.Add("TapTemplate", tapTemplate);

			var pinyinTemplate = new DataTemplate();
			((IDataTemplate)pinyinTemplate).LoadTemplate = new PinyinTemplateLoader
			{
				parentValues = new object[] { pinyinTemplate, resources, this },
				root = this
			}.LoadDataTemplate;
			resources.Add("PinyinTemplate", pinyinTemplate);

			SetDynamicResource(BackgroundColorProperty, "groupTitleBackgroundColor");

			var customButtonStyle = (Style)Application.Current.Resources["CustomButton"];

			var gridRoot = new Grid();
			gridRoot.RowSpacing = 0d;
			gridRoot.IsClippedToBounds = true;
			gridRoot.Margin = new Thickness(0d, 0d, 0d, 0d);
			gridRoot.SetDynamicResource(BackgroundColorProperty, "modalBackgroundColor");
			RowDefinition = new Xamarin.Forms.RowDefinition { Height = GridLength.Auto };
			gridRoot.RowDefinitions.Add(RowDefinition);
			gridRoot.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = GridLength.Auto });

			GridMain = new Grid();
			GridMain.RowSpacing = 0d;
			GridMain.SetDynamicResource(BackgroundColorProperty, "modalBackgroundColor");

			ScrollViewList = new ScrollView();
			ScrollViewList.Orientation = ScrollOrientation.Vertical;
			ScrollViewList.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
			ScrollViewList.VerticalScrollBarVisibility = ScrollBarVisibility.Default;

			StackLayout = new Xamarin.Forms.StackLayout();
			StackLayout.Margin = new Thickness(20d, 20d, 20d, 20d);
			StackLayout.Orientation = StackOrientation.Vertical;
			StackLayout.Spacing = 0d;
			StackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
			ScrollViewList.Content = StackLayout;
			GridMain.Children.Add(ScrollViewList);
			gridRoot.Children.Add(GridMain);

			GridUnihan = new Grid();
			Grid.SetRow(GridUnihan, 0);
			GridUnihan.Margin = new Thickness(40d, 20d, 40d, 20d);
			GridUnihan.RowSpacing = 0d;
			GridUnihan.IsVisible = false;
			GridUnihan.SetDynamicResource(BackgroundColorProperty, "modalBackgroundColor");
			GridUnihan.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = GridLength.Auto });
			GridUnihan.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = GridLength.Auto });
			GridUnihan.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = GridLength.Auto });

			var labelRadical = new Label();
			Grid.SetRow(labelRadical, 0);
			labelRadical.Padding = new Thickness(0d);
			labelRadical.VerticalOptions = LayoutOptions.Center;
			labelRadical.SetBinding(Label.TextProperty, "RADICAL");
			labelRadical.Margin = new Thickness(8d, 0d, 0d, 0d);
			labelRadical.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
			labelRadical.SetDynamicResource(Label.FontSizeProperty, "xxxlargeFont");
			labelRadical.SetDynamicResource(Label.FontFamilyProperty, "chineseFont");
			labelRadical.LineBreakMode = LineBreakMode.TailTruncation;
			labelRadical.HorizontalTextAlignment = TextAlignment.Center;
			var tapCopyRadical = new TapGestureRecognizer();
			tapCopyRadical.NumberOfTapsRequired = 2;
			tapCopyRadical.Tapped += TapCopyGestureRecognizer_OnTapped;
			labelRadical.GestureRecognizers.Add(tapCopyRadical);
			GridUnihan.Children.Add(labelRadical);

			var labelPinyin = new Label();
			Grid.SetRow(labelPinyin, 1);
			labelPinyin.Padding = new Thickness(0d);
			labelPinyin.VerticalOptions = LayoutOptions.Center;
			labelPinyin.SetBinding(Label.TextProperty, "PINYIN");
			labelPinyin.Margin = new Thickness(8d, 0d, 0d, 0d);
			labelPinyin.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
			labelPinyin.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
			labelPinyin.LineBreakMode = LineBreakMode.TailTruncation;
			labelPinyin.FontAttributes = FontAttributes.Bold;
			labelPinyin.HorizontalTextAlignment = TextAlignment.Center;
			var tapAudio = new TapGestureRecognizer();
			tapAudio.NumberOfTapsRequired = 1;
			tapAudio.Tapped += TapAudioGestureRecognizer_OnTapped;
			labelPinyin.GestureRecognizers.Add(tapAudio);
			GridUnihan.Children.Add(labelPinyin);

			var labelDefinition = new Label();
			Grid.SetRow(labelDefinition, 2);
			labelDefinition.Padding = new Thickness(0d);
			labelDefinition.VerticalOptions = LayoutOptions.Center;
			labelDefinition.SetBinding(Label.TextProperty, "DEFINITION");
			labelDefinition.Margin = new Thickness(8d, 0d, 0d, 0d);
			labelDefinition.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
			labelDefinition.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
			labelDefinition.LineBreakMode = LineBreakMode.WordWrap;
			labelDefinition.HorizontalTextAlignment = TextAlignment.Center;
			var tapCopyDefinition = new TapGestureRecognizer();
			tapCopyDefinition.NumberOfTapsRequired = 2;
			tapCopyDefinition.Tapped += TapCopyGestureRecognizer_OnTapped;
			labelDefinition.GestureRecognizers.Add(tapCopyDefinition);
			GridUnihan.Children.Add(labelDefinition);
			gridRoot.Children.Add(GridUnihan);

			GridPinyin = new Grid();
			GridPinyin.RowSpacing = 0d;
			GridPinyin.SetDynamicResource(BackgroundColorProperty, "modalBackgroundColor");
			GridPinyin.IsVisible = false;
			GridPinyin.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = GridLength.Auto });
			GridPinyin.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = GridLength.Auto });

			StackLayoutPinyin = new Xamarin.Forms.StackLayout();
			StackLayoutPinyin.Margin = new Thickness(20d, 20d, 20d, 20d);
			StackLayoutPinyin.Orientation = StackOrientation.Horizontal;
			StackLayoutPinyin.Spacing = 0d;
			StackLayoutPinyin.VerticalOptions = LayoutOptions.Center;
			StackLayoutPinyin.HorizontalOptions = LayoutOptions.Center;
			GridPinyin.Children.Add(StackLayoutPinyin);

			buttonAllSyllables = new Button();
			Grid.SetRow(buttonAllSyllables, 1);
			buttonAllSyllables.ImageSource = "audiofull";
			Grid.SetColumn(buttonAllSyllables, 0);
			buttonAllSyllables.Text = "";
			buttonAllSyllables.VerticalOptions = LayoutOptions.Center;
			buttonAllSyllables.Clicked += Button_Clicked;
			buttonAllSyllables.HorizontalOptions = LayoutOptions.Fill;
			buttonAllSyllables.SetDynamicResource(Button.TextColorProperty, "accentTextColor");
			buttonAllSyllables.Style = customButtonStyle;
			buttonAllSyllables.Margin = new Thickness(6d, 6d, 6d, 6d);
			GridPinyin.Children.Add(buttonAllSyllables);
			gridRoot.Children.Add(GridPinyin);

			GridButtons = new Grid();
			Grid.SetRow(GridButtons, 1);
			GridButtons.Margin = new Thickness(0d, 0d, 0d, 0d);
			GridButtons.SetDynamicResource(BackgroundColorProperty, "groupTitleBackgroundColor");
			GridButtons.RowSpacing = 0d;
			GridButtons.IsClippedToBounds = true;
			GridButtons.VerticalOptions = LayoutOptions.End;

			var gridButtonRow = new Grid();
			gridButtonRow.ColumnSpacing = 0d;
			gridButtonRow.Margin = new Thickness(3d, 4d, 3d, 4d);
			gridButtonRow.RowSpacing = 0d;
			gridButtonRow.ColumnDefinitions.Add(new ColumnDefinition());
			gridButtonRow.ColumnDefinitions.Add(new ColumnDefinition());

			okButton = new Button();
			okButton.ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Top, 0);
			okButton.ImageSource = "buttonok";
			Grid.SetColumn(okButton, 0);
			okButton.Text = "OK";
			okButton.VerticalOptions = LayoutOptions.Center;
			okButton.Clicked += Button_Clicked;
			okButton.HorizontalOptions = LayoutOptions.Fill;
			okButton.SetDynamicResource(Button.TextColorProperty, "greenTextColor");
			okButton.Style = customButtonStyle;
			okButton.Margin = new Thickness(4d, 4d, 4d, 4d);
			okButton.Padding = new Thickness(0d, 2d, 0d, 4d);
			gridButtonRow.Children.Add(okButton);

			cancelButton = new Button();
			cancelButton.ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Top, 0);
			cancelButton.ImageSource = "buttoncancel";
			Grid.SetColumn(cancelButton, 1);
			cancelButton.Text = "CANCEL";
			cancelButton.VerticalOptions = LayoutOptions.Center;
			cancelButton.Clicked += Button_Clicked;
			cancelButton.HorizontalOptions = LayoutOptions.Fill;
			cancelButton.SetDynamicResource(Button.TextColorProperty, "accentTextColor");
			cancelButton.Style = customButtonStyle;
			cancelButton.Margin = new Thickness(4d, 4d, 4d, 4d);
			cancelButton.Padding = new Thickness(0d, 2d, 0d, 4d);
			gridButtonRow.Children.Add(cancelButton);

			ButtonSeparator = new VerticalSeparatorView();
			Grid.SetColumn(ButtonSeparator, 0);
			Grid.SetColumnSpan(ButtonSeparator, 2);
			ButtonSeparator.HorizontalOptions = LayoutOptions.Center;
			ButtonSeparator.Margin = new Thickness(0d, 5d, 0d, 5d);
			ButtonSeparator.IsVisible = Device.RuntimePlatform == Device.iOS;
			gridButtonRow.Children.Add(ButtonSeparator);
			GridButtons.Children.Add(gridButtonRow);

			var separator = new SeparatorView();
			Grid.SetRow(separator, 0);
			separator.VerticalOptions = LayoutOptions.Start;
			GridButtons.Children.Add(separator);
			gridRoot.Children.Add(GridButtons);

			ActivityIndicator = new Xamarin.Forms.ActivityIndicator();
			ActivityIndicator.IsRunning = false;
			Grid.SetRow(ActivityIndicator, 0);
			Grid.SetRowSpan(ActivityIndicator, 2);
			ActivityIndicator.VerticalOptions = LayoutOptions.Center;
			ActivityIndicator.HorizontalOptions = LayoutOptions.Center;
			ActivityIndicator.SetDynamicResource(Xamarin.Forms.ActivityIndicator.ColorProperty, "defaultTextColor");
			gridRoot.Children.Add(ActivityIndicator);

			Content = gridRoot;
		}
	}
}
