/*
 * Shows a popup in one of three modes, chosen by which constructor runs: a list of menu items
 * picked by a single tap or by a radio toggle plus OK, a read-only dictionary entry panel, or a
 * grid of pinyin syllables that play audio. Each constructor stores its inputs in fields, sizes
 * the view and then calls BuildUI. BuildUI picks the item template, binds the items and switches
 * visibility between the main, unihan and pinyin grids. The nested loaders build item rows in code
 * and wire their taps and buttons back to the view's handlers. Those handlers read the shared
 * menuItems, canTap and isPinyin fields to decide whether to toggle an item, return it through ok,
 * or play sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chinese.Parts.Classes;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Chinese
{
	public partial class MenuItemPickerView : ContentView
	{
		/// <summary>
		/// Receives the chosen item. It stays null in the dictionary-entry and pinyin modes, so OK
		/// there only runs cancel.
		/// </summary>
		readonly Action<MenuItem> ok;
		readonly Action cancel;
		/// <summary>
		/// The items bound to the visible list. In the pinyin mode they are built from the two
		/// syllable arrays; in the dictionary-entry mode this stays null.
		/// </summary>
		List<MenuItem> menuItems;
		/// <summary>
		/// When true, one tap returns an item at once and the OK/Cancel row is hidden; when false,
		/// taps toggle items and OK confirms.
		/// </summary>
		readonly bool canTap;
		readonly DictionaryEntry dictionaryEntry;
		readonly string[] syllableToneNumber, syllableAccented;
		/// <summary>
		/// Set only by the pinyin constructor; it makes item taps play audio instead of selecting.
		/// </summary>
		bool isPinyin;

		// The layout built by InitializeComponent.
		Grid GridMain, GridUnihan, GridPinyin, GridButtons;
		ScrollView ScrollViewList;
		StackLayout StackLayout, StackLayoutPinyin;
		RowDefinition RowDefinition;
		Button buttonAllSyllables, okButton, cancelButton;
		VerticalSeparatorView ButtonSeparator;
		ActivityIndicator ActivityIndicator;

		public MenuItemPickerView(List<MenuItem> list, Action<MenuItem> okAction, Action cancelAction,
		                          bool tap = false, bool small = false, bool bigFont = false, bool chinese = false) {
			InitializeComponent();

			menuItems = list;
			ok = okAction;
			cancel = cancelAction;
			canTap = tap;

			cancelButton.Text = Localization.Language[App.Language].Cancel;

			// On tablets the popup takes half the window, or less when small is set: a 1000-wide
			// window gives 500, or 400 with small.
			if (Device.Idiom == TargetIdiom.Tablet)
				WidthRequest = App.WindowSize.Width / (small ? 2.5 : 2);
			else
				WidthRequest = App.WindowSize.Width;

			GridButtons.IsVisible = !canTap;

			// This mutates the caller's MenuItem objects, so the larger font or Chinese font stays
			// on them after the view is gone. For example, a Large size of 20 becomes 24.
			if (bigFont || chinese)
				menuItems.ForEach(x => {

					if (bigFont)
						x.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)) * 1.2;

					if (chinese)
						x.FontFamily = App.Settings.ChineseFont;

				});

			BuildUI();
		}

		/// <summary>
		/// Dictionary-entry mode: no list is shown, only the entry bound to the unihan grid with a
		/// single close button.
		/// </summary>
		public MenuItemPickerView(DictionaryEntry de, Action cancelAction) {
			InitializeComponent();

			dictionaryEntry = de;
			cancel = cancelAction;

			if (Device.Idiom == TargetIdiom.Tablet)
				WidthRequest = App.WindowSize.Width / 2;
			else
				WidthRequest = App.WindowSize.Width;

			BuildUI(unihan: true);

		}

		/// <summary>
		/// Pinyin mode: each accented syllable becomes the Title and the syllable at the same index
		/// in the tone-number array becomes the Description. That array must be at least as long as
		/// the accented one, or the index runs past its end.
		/// </summary>
		public MenuItemPickerView(string[] pinyinSyllableToneNumber,
		                          string[] pinyinSyllablesAccented) {
			InitializeComponent();

			syllableToneNumber = pinyinSyllableToneNumber;
			syllableAccented = pinyinSyllablesAccented;

			isPinyin = true;

			if (!Utils.IsTablet())
				StackLayoutPinyin.Margin = 5;

			VerticalOptions = LayoutOptions.Center;

			menuItems = new List<MenuItem>();
			var index = 0;
			foreach (var accented in syllableAccented)
				menuItems.Add(new MenuItem { Title = accented, Description = syllableToneNumber[index++] });

			if (Device.RuntimePlatform == Device.Android)
				buttonAllSyllables.ImageSource = "audio";

			BuildUI(pinyin: true);

		}


		/// <summary>
		/// Exactly one of unihan or pinyin is expected to be true at a time; when both are false,
		/// the plain menu-item list is built.
		/// </summary>
		void BuildUI(bool unihan = false, bool pinyin = false) {

			if (!unihan) {

				// An empty list returns before any template or source is bound, so nothing is
				// shown and the button row keeps its constructor state.
				if (menuItems.LastOrDefault() == null)
					return;

				if (!pinyin) {

					if (canTap) {

						// With more than five tap items, the row is given star height so the list
						// is limited to the available space rather than growing with its content.
						if (menuItems?.Count > 5)
							RowDefinition.Height = new GridLength(1, GridUnitType.Star);

						BindableLayout.SetItemTemplate(StackLayout, (DataTemplate)Resources["TapTemplate"]);

					} else

						BindableLayout.SetItemTemplate(StackLayout, (DataTemplate)Resources["RadioButtonTemplate"]);



					// Hides the separator under the last row, so the list does not end with a
					// line.
					if(menuItems?.LastOrDefault() is MenuItem menu)
					menu.IsBottomSeparatorVisible = false;

					// Guarantees a checked radio button: if three items arrive and none is
					// toggled, item 0 becomes toggled, so OK normally passes a non-null item.
					if (!menuItems.Exists(x => x.IsToggled) && menuItems.Count > 0)
						menuItems[0].IsToggled = true;

					BindableLayout.SetItemsSource(StackLayout, menuItems);

				} else {

					BindableLayout.SetItemTemplate(StackLayoutPinyin, (DataTemplate)Resources["PinyinTemplate"]);
					BindableLayout.SetItemsSource(StackLayoutPinyin, menuItems);
					GridMain.IsVisible = false;
					GridUnihan.IsVisible = false;
					GridPinyin.IsVisible = true;
					GridButtons.IsVisible = false;
					buttonAllSyllables.Text = Localization.Label.HearAllSyllables;

				}

			} else {

				// There is nothing to choose in this mode, so Cancel and its separator are hidden
				// and OK is stretched across both button columns as the only way to close.
				cancelButton.IsVisible = false;
				ButtonSeparator.IsVisible = false;
				GridButtons.IsVisible = true;
				Grid.SetColumnSpan(okButton, 2);

				GridMain.IsVisible = false;
				GridUnihan.IsVisible = true;

				GridUnihan.BindingContext = dictionaryEntry;

			}

		}

		void Button_Clicked(object sender, EventArgs e) {

			if (!(sender is Button button))
				return;

			// Both buttons are disabled before the callbacks run, so a second click cannot call ok
			// twice. Cancel runs right after ok, both here and in the tap path.
			if (button == okButton && okButton.IsEnabled) {
				okButton.IsEnabled = false;
				cancelButton.IsEnabled = false;
				// Passes null when no item is toggled.
				ok?.Invoke(menuItems.FirstOrDefault(x => x.IsToggled));
				cancel?.Invoke();
			} else if (button == cancelButton)
				cancel?.Invoke();
			else if (button == buttonAllSyllables) {

				// Joins all descriptions with commas: tone numbers "ma1", "ma2" give "ma1,ma2".
				// Then ê is replaced by e and ü by v, so "lü4" is sent as "lv4".
				var sound = "";
				foreach (var item in menuItems)
					sound += (String.IsNullOrEmpty(sound) ? "" : ",") + item.Description;

				Utils.PlayAudio(sound.Replace("ê", "e").Replace("ü", "v"), "I", true);

			} else if (button.CommandParameter is MenuItem menu)
				menu.Clicked?.Invoke();

		}

		void TapGestureRecognizer_OnTapped(object sender, EventArgs e) {

			if (!(sender is Grid grid))
				return;

			if (!(grid.BindingContext is MenuItem menu))
				return;

			// The tapped row's grid carries the MenuItem as its binding context. What the tap does
			// depends on the mode: return the item, flip its toggle, or play its tone-numbered
			// syllable.
			if (!isPinyin) {
				if (canTap) {
					ok?.Invoke(menu);
					cancel?.Invoke();
				} else
					menu.IsToggled = !menu.IsToggled;
			} else
				Utils.PlayAudio(menu.Description.Replace("ê", "e").Replace("ü", "v"), "I", true);

		}

		void TapCopyGestureRecognizer_OnTapped(object sender, EventArgs e) {

			if (!(sender is Label label))
				return;

				// The copy is not awaited, so the handler returns before the clipboard write
				// finishes.
				Clipboard.SetTextAsync(label.Text);

		}

		void TapAudioGestureRecognizer_OnTapped(object sender, EventArgs e) {

			if (!(sender is Label label))
				return;

				// The label's text is passed both as the sound to play and as the second argument
				// of PlayAudio.
				Utils.PlayAudio(label.Text, label.Text, true);

		}

	
		/// <summary>
		/// Row of the toggle-and-confirm mode: a radio button per item, its description, its
		/// icon, and a transparent button over the icon.
		/// </summary>
		sealed class RadioButtonTemplateLoader
		{
			internal object[] parentValues;
			internal MenuItemPickerView root;

			internal object LoadDataTemplate()
			{
				var itemGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
				itemGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "modalBackgroundColor");
				var tapGestureRecognizer = new TapGestureRecognizer();
				// Taps anywhere on the row reach the view's tap handler, which flips IsToggled in
				// this non-tap mode.
				tapGestureRecognizer.Tapped += root.TapGestureRecognizer_OnTapped;
				tapGestureRecognizer.SetBinding(BindableObject.BindingContextProperty, new Binding("."));
				itemGrid.GestureRecognizers.Add(tapGestureRecognizer);

				var itemFrame = new CustomListViewItemFrame { IsClippedToBounds = true, Padding = 0, HorizontalOptions = LayoutOptions.FillAndExpand };
				itemFrame.SetBinding(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, new Binding("CornerRadius", BindingMode.OneWay));
				var frameGrid = new Grid { RowSpacing = 0, IsClippedToBounds = true };
				frameGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				frameGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				var rowGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 5, 0, 5) };
				rowGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "modalBackgroundColor");
				rowGrid.ColumnDefinitions.Add(new ColumnDefinition());
				rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var radioButton = new Syncfusion.XForms.Buttons.SfRadioButton { Padding = 0, VerticalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.WordWrap, Margin = new Thickness(8, 0, 0, 0) };
				radioButton.SetDynamicResource(Syncfusion.XForms.Buttons.SfRadioButton.CheckedColorProperty, "accentTextColor");
				radioButton.SetDynamicResource(Syncfusion.XForms.Buttons.SfRadioButton.UncheckedColorProperty, "accentTextColor");
				// Every row takes the same group key from the view's resources, so the radio
				// buttons form one group and checking one clears the others.
				radioButton.GroupKey = (Syncfusion.XForms.Buttons.SfRadioGroupKey)root.Resources["menuItems"];
				radioButton.SetBinding(Syncfusion.XForms.Buttons.SfRadioButton.TextProperty, "Title");
				radioButton.SetDynamicResource(Syncfusion.XForms.Buttons.SfRadioButton.TextColorProperty, "defaultTextColor");
				radioButton.SetBinding(Syncfusion.XForms.Buttons.SfRadioButton.FontSizeProperty, "FontSize");
				radioButton.SetBinding(Syncfusion.XForms.Buttons.SfRadioButton.FontFamilyProperty, "FontFamily");
				radioButton.SetBinding(VisualElement.IsVisibleProperty, "IsSwitchVisible");
				radioButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
				// IsToggled is bound to the checked state, so a tap that flips IsToggled updates
				// the radio, and Button_Clicked's OK path finds the checked item by IsToggled.
				radioButton.SetBinding(Syncfusion.XForms.Buttons.SfRadioButton.IsCheckedProperty, "IsToggled");

				var description = new Label { Padding = 0, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), LineBreakMode = LineBreakMode.TailTruncation, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(24, 0, 0, 0) };
				description.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
				description.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleDescription");
				description.SetBinding(Label.TextProperty, "Description");
				rowGrid.Children.Add(new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0, VerticalOptions = LayoutOptions.Center, Children = { radioButton, description } });

				var icon = new CustomImage { Margin = 0, VerticalOptions = LayoutOptions.Center };
				icon.SetBinding(Image.SourceProperty, "Icon");
				icon.SetBinding(CustomImage.TintColorProperty, "IconColor");
				icon.SetBinding(VisualElement.IsVisibleProperty, "IsIconVisible");
				var iconFrame = new Frame { Margin = new Thickness(8, 0, 8, 0), VerticalOptions = LayoutOptions.Center, Padding = 4, HasShadow = false, IsClippedToBounds = true, CornerRadius = 8, Content = icon };
				iconFrame.SetBinding(VisualElement.IsVisibleProperty, "IsIconVisible");
				iconFrame.SetBinding(VisualElement.BackgroundColorProperty, "IconBackgroundColor");
				iconFrame.SetDynamicResource(Frame.BorderColorProperty, "separatorColor");
				Grid.SetColumn(iconFrame, 1);
				rowGrid.Children.Add(iconFrame);

				// This transparent button sits over the icon in column 1 and catches clicks there,
				// so those clicks are sent to Button_Clicked with the row's item rather than
				// toggling the row.
				var buttonItem = new Button { Background = Brush.Transparent };
				buttonItem.Clicked += root.Button_Clicked;
				buttonItem.SetBinding(Button.CommandParameterProperty, new Binding("."));
				Grid.SetColumn(buttonItem, 1);
				rowGrid.Children.Add(buttonItem);
				frameGrid.Children.Add(rowGrid);

				var separator = new SeparatorView();
				// Bound to the flag that BuildUI clears on the last item, so only that row loses
				// its bottom line.
				separator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
				Grid.SetRow(separator, 1);
				frameGrid.Children.Add(separator);

				itemFrame.Content = frameGrid;
				itemGrid.Children.Add(itemFrame);
				return itemGrid;
			}
		}

		/// <summary>
		/// Row of the pinyin mode: one syllable with its tone; a tap plays it.
		/// </summary>
		sealed class PinyinTemplateLoader
		{
			internal object[] parentValues;
			internal MenuItemPickerView root;

			internal object LoadDataTemplate()
			{
				var itemGrid = new Grid { Padding = new Thickness(10, 5) };
				var tapGestureRecognizer = new TapGestureRecognizer();
				// In this template TapGestureRecognizer_OnTapped takes its pinyin branch, because
				// isPinyin was set, and plays the row's Description.
				tapGestureRecognizer.Tapped += root.TapGestureRecognizer_OnTapped;
				tapGestureRecognizer.SetBinding(BindableObject.BindingContextProperty, new Binding("."));
				itemGrid.GestureRecognizers.Add(tapGestureRecognizer);

				var label = new Label { HorizontalOptions = LayoutOptions.Center, FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)) };
				label.SetBinding(Label.TextProperty, "Title");
				label.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
				itemGrid.Children.Add(label);
				return itemGrid;
			}
		}
}

}
