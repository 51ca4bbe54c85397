/*
 * Handles swiping and pressing in the hanzi study list. It builds the red swipe panel and records
 * the displayed text and time when a swipe starts. When a swipe ends in any direction but left, it
 * stores that direction and, if no review gesture handler exists, awaits
 * LearnWriting.AfterReview(true). A left swipe instead pauses an updating item and resets its
 * offset. Presses on DisplayHanzi are forwarded to its triple-tap recognizer.
 */
using System;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SwipeDirection = Syncfusion.ListView.XForms.SwipeDirection;

namespace Chinese.Parts.CharacterDrawing
{
	public partial class StudyListView : CustomContentView
	{
		static SvgImage imgCorrect = new SvgImage() { Source = "studyHanzi.svg", AfterColorReplace = SVGHelper.ColorScheme(null) };
		static SvgImage imgWrong = new SvgImage() { Source = "studyHanzi.svg", AfterColorReplace = SVGHelper.ToWrong(null) };

		/// <summary>
		/// The last item that was pulled up
		/// </summary>
		static string LastItem;

		static SwipeDirection LastDirection;

		static StudyListView current;

		public StudyListView()
		{
			InitializeComponent();

			// Every new view overwrites this static reference, so it points at the most recently
			// created instance.
			current = this;
		}


		/// <summary>
		/// Builds the swipe template: a red panel with a centered white icon
		/// </summary>
		DataTemplate CreateSwipeTemplate()
		{
			return new DataTemplate(() =>
			{
				var frame = new CustomListViewItemFrame();
				frame.BindingContextChanged += Swipe_BindingContextChanged;
				frame.Direction = SwipeDirection.Right;

				var outerGrid = new Grid();
				outerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");

				var innerGrid = new Grid();
				innerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "redTextColor");

				object fontSolid;
				// The view's own resources are checked first, then the application's; if neither
				// has the key, fontSolid stays null and so does FontFamily.
				if (!Resources.TryGetValue("fontSolid", out fontSolid))
					Application.Current.Resources.TryGetValue("fontSolid", out fontSolid);

				var icon = new Label
				{
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					Text = "\uF056",
					FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
					TextColor = Color.White,
					FontFamily = (string)fontSolid
				};

				innerGrid.Children.Add(icon);
				outerGrid.Children.Add(innerGrid);
				frame.Content = outerGrid;

				return frame;
			});
		}


		void Swipe_BindingContextChanged(object sender, EventArgs e)
		{
			// The two enum types are compared by their integer values, and the items are refreshed
			// only when the directions differ.
			if ((int)LearnWriting.CurrentDirection == (int)LastDirection)
				return;

			foreach (var item in myListView.ItemsSource)
			{
				// Items of other types in ItemsSource are skipped.
				if ((object)item is StudyHanziData == false)
					continue;

				var data = (StudyHanziData)item;
				data.OnPropertyChanged("WasGoodCorrect");
				data.OnPropertyChanged("WasGoodWrong");
			}
		}


		void DisplayHanzi_PressedChanged(object sender, EventArgs e)
		{
			// Suppresses a press on the item just swiped: if the text matches LastItem and
			// ScrollDone was 0.5 s ago, nothing fires, while at 0.9 s the tap goes through.
			if (LastItem == DisplayHanzi.Text && DateTime.Now.Subtract(ScrollDone).TotalSeconds < .8)
				return;

			foreach (var ev in DisplayHanzi.GestureRecognizers)
			{
				if (ev.GetType() != typeof(TapGestureRecognizer))
					continue;

				var tap = (TapGestureRecognizer)ev;

				if (tap.NumberOfTapsRequired != 3)
					continue;

				// Only the first recognizer that needs three taps is fired.
				tap.SendTapped(sender);
				break;
			}
		}


		public static DateTime LastPressedChangeExecute;

		public static DateTime ScrollDone;



		void Swipe_SwipeStarted(object sender, Syncfusion.ListView.XForms.SwipeStartedEventArgs e)
		{
			LastItem = DisplayHanzi.Text;

			LastPressedChangeExecute = DateTime.Now;
		}


		async void Swipe_SwipeEnded(object sender, Syncfusion.ListView.XForms.SwipeEndedEventArgs e)
		{
			var data = (StudyHanziData)sender;

			if (data == null)
				return;

			if (e.Direction == SwipeDirection.Left)
			{
				if (data.Updating)
				{
					data.Pause();
					data.SwipeViewOffset = 0;
				}
				// Returning here leaves LastDirection unchanged, so a left swipe never affects the
				// direction comparison in Swipe_BindingContextChanged.
				e.Handled = true;
				return;
			}


			LastDirection = e.Direction;

			if (ReviewHanziGestures.Current == null)
				await LearnWriting.AfterReview(true);
		}


		private void Swipe_SwipeOffsetChanged(object sender, Syncfusion.ListView.XForms.SwipeOffsetChangedEventArgs e)
		{
			if (e.Offset > 0)
			{
				var data = (StudyHanziData)sender;

				if (data.WasGood != 2 || data.WasGoodCorrectFrame == null)
					return;
			}
		}




		void ToggleNumber_Clicked()
		{
			LearnWriting.ShowPinYinNumber = !LearnWriting.ShowPinYinNumber;
			// Each toggle always leaves the two flags opposite; for example, number false and tone
			// true become number true and tone false.
			LearnWriting.ShowPinYinTone = !LearnWriting.ShowPinYinNumber;
		}

		void ToggleTone_Clicked()
		{
			LearnWriting.ShowPinYinTone = !LearnWriting.ShowPinYinTone;
			LearnWriting.ShowPinYinNumber = !LearnWriting.ShowPinYinTone;
		}
	}
}
