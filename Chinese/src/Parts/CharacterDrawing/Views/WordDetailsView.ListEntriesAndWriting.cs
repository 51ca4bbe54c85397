/*
 * Builds the word-details page's rows for the lists holding the word and for the characters built
 * from it, opens another word when a row is tapped, and runs the stroke-order animation on the
 * writing tab. SetWriting builds the per-character segments and stroke data once, guarded by
 * writingDone. LaunchWriting resets characterIndex and strokeIndex, and UpdateWriting then starts
 * a timer that advances them and redraws canvasFingerView. The two paint handlers draw the guide
 * grid and the strokes from that shared state. Only SelectedSegment 2 draws or animates, and
 * ResetUI keeps the drawing area square whenever the size changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using P42.Utils;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Chinese.Parts.Classes;
using Chinese.Parts.CharacterDrawing.Writer;
using static Chinese.Parts.Classes.DictionaryEntry;
using DictionaryEntry = Chinese.Parts.Classes.DictionaryEntry;
using Syncfusion.SfRangeSlider.XForms;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;

namespace Chinese.Parts.CharacterDrawing.Views
{
	public partial class WordDetailsView : MainContentPage
	{
		/// <summary>
		/// When studying, up to six list entries plus a "show more" row are appended to
		/// viewDetails; otherwise the grouped listViewListEntries is filled. A connection passed in
		/// is left open, while one opened here is closed in the finally block.
		/// </summary>
		async Task AddInListEntries(bool studying, bool refresh = false, SQLite.SQLiteConnection connection = null)
		{
			var closeConnection = false;
			if (connection == null)
			{
				connection = Chinese.Classes.ADO.GetConnection();
				closeConnection = true;
			}

			// The spinner starts only outside study mode, but the finally block always stops it.
			if (!studying)
				ActivityIndicator.IsRunning = true;
			try
			{

				// Each character whose string appears in Utils.ChinesePunctuation is skipped, so
				// only the word's own characters are searched.
				var strCharacters = "";
				foreach (var c in mainEntry.WORD)
				{
					if (!Utils.ChinesePunctuation.Contains(c.ToString()))
						strCharacters += c.ToString();
				}

				List<DictionaryEntry> list = null;
				await Task.Run(() =>
				{
					// The query runs on a worker thread; studying only switches the second
					// argument between -1 and -2.
					var dics = App.ADO.GetListAndDictionaryEntries(strCharacters, studying ? -1 : -2, 0, 0, -1, connection);

					list = dics;
				});

				// Rows are merged only when they follow one another with the same SIMPLIFIED. For
				// example, rows (HSK, group 1) then (Mine, no group) become one row with LIST_NAME
				// "HSK (1)\r\nMine". TryAdd ignores a repeated DICTIONARY_ID.
				DictionaryEntry last = null;
				var toRemove = new List<DictionaryEntry>();
				for (var i = 0; i < list.Count; i++)
				{
					var item = list[i];
					item.ShowSeparator = false;
					if (last != null)
					{
						if (last?.SIMPLIFIED == item.SIMPLIFIED)
						{
							toRemove.Add(item);
							last.List.TryAdd(item.DICTIONARY_ID, item);
							if (!last.LIST_NAME.Contains(item.LIST_NAME + (item.LIST_GROUP != "" ? " (" + item.LIST_GROUP + ")" : "")))
								last.LIST_NAME += (String.IsNullOrEmpty(last.LIST_NAME) ? "" : "\r\n") + item.LIST_NAME + (item.LIST_GROUP != "" ? " (" + item.LIST_GROUP + ")" : "");
							continue;
						}
					}
					// A kept row registers itself under its Character and becomes the target for
					// the duplicates that follow it.
					item.List.Add(item.Character, item);
					last = item;
					item.LIST_NAME += item.LIST_GROUP != "" ? " (" + item.LIST_GROUP + ")" : "";

				}

				// Merged rows are removed after the loop so the indices stay valid while it runs.
				foreach (var tr in toRemove)
					list.Remove(tr);


				var listViewItems = new List<DictionaryEntry>();

				// The modal background resource is used only on iOS when the page shows a close
				// button or is modal.
				var backColor = (Color)Application.Current.Resources[Device.RuntimePlatform == Device.iOS && (showClose || isModal) ? "modalBackgroundColor" : "backgroundColor"];

				if (studying)
				{
					// The header row is added only if viewDetails has no list separator yet, so
					// repeated calls don't duplicate it. Its count is taken after the merge.
					if (!viewDetails.ToList().Exists((x) => x.IsListSeparator))
					{
						charactersInList = new DictionaryEntry()
						{
							Character = (studying ? Localization.Language[App.Language].CharactersInActiveList : Localization.Language[App.Language].CharactersInList) + " (" + list.Count + ")",
							IsListSeparator = true,
							IsListChecked = studying,
							InListAction = ToggleInActiveList,
							ModalBackgroundColor = backColor
						};
						listViewItems.Add(charactersInList);
					}
				}

				foreach (var item in list)
				{
					item.ModalBackgroundColor = backColor;
					item.IsInList = true;
					// Each character of drawingStudy.WORD found in the entry is appended in order,
					// so a repeated character is appended again.
					foreach (var c in drawingStudy.WORD)
					{
						if (item.Character.Contains(c.ToString()))
							item.FocusedCharacter += c.ToString();
					}
					item.LISTS = item.LIST_NAME;
					item.CanSwipe = true;
					item.ShowSeparator = false;
					listViewItems.Add(item);
				}

				if (studying)
				{
					// The seventh entry onward is replaced by one ShowMoreList row, which ShowItem
					// turns into a switch to segment 1.
					viewDetails.AddRange(listViewItems.Count <= 6 ? listViewItems : listViewItems.Take(6));
					if (listViewItems.Count > 6)
						viewDetails.Add(new DictionaryEntry()
						{
							ShowMoreList = true
						});
				}
				else
				{
					// The grouping is reset and viewListEntries is replaced as a whole rather than
					// updated in place.
					listViewListEntries.DataSource.GroupDescriptors.Clear();
					listViewListEntries.DataSource.GroupDescriptors.Add(new GroupDescriptor("GroupName"));
					viewListEntries = new ObservableCollection<DictionaryEntry>(listViewItems);
					listViewListEntries.ItemsSource = viewListEntries;
				}

			}
			catch (Exception e)
			{
				// Errors are only logged; the finally block still releases the connection and the
				// spinner.
				Console.WriteLine("----------------------------------" + e);
			}
			finally
			{
				if (closeConnection)
					connection?.CloseConnection();
				ActivityIndicator.IsRunning = false;
			}

		}

		/// <summary>
		/// Adds the row of the characters built from this one (CHARACTER_COMPONENTS). With
		/// loadComponents the row's characters are loaded again; a newer load (uuid) drops the
		/// result.
		/// </summary>
		async Task AddCharactersFromComponent(string uuid, bool loadComponents = false)
		{
			var list = new List<DictionaryEntry>();
			await Task.Run(() => list = App.ADO.GetCharactersFromComponent(word));
			// If another load changed currentUuid while the query ran, the result is dropped
			// before the UI is touched.
			if (uuid != currentUuid)
				return;

			// Each row contributes its traditional or simplified form according to IS_TRADITIONAL.
			// The word itself is excluded, and duplicates keep their first position.
			var components = string.Concat(list.Select(x => x.IS_TRADITIONAL ? x.TRADITIONAL : x.SIMPLIFIED).Where(x => x != word).Distinct());
			// With loadComponents set and an existing row, that row is updated in place. Otherwise
			// a new row is built, and it is shown only when it has characters.
			if (componentsInList == null || !loadComponents)
			{
				componentsInList = new DictionaryEntry()
				{
					IsComponents = true,
					Components = components,
					IsCharacters = true,
					CharactersAction = CharactersAction,
					CharactersMoreLessAction = CharacterMoreLessAction,
					ModalBackgroundColor = (Color)Application.Current.Resources[Device.RuntimePlatform == Device.iOS && (showClose || isModal) ? "modalBackgroundColor" : "backgroundColor"],
					CanLock = true
				};
				if (components.Length > 0)
					viewDetails.Add(componentsInList);
			}
			componentsInList.Components = components;
			componentsInList.IsComponentsLoading = false;
			componentsInList.ComponentsLoaded = true;
			// For example, if RadicalComponentMax were 8, nine characters would enable the button
			// and eight would not.
			componentsInList.IsComponentsButtonEnabled = components.Length > componentsInList.RadicalComponentMax;
			componentsInList.IsComponentsTextVisible = components.Length > 0;
		}

		/// <summary>
		/// The switch of the lists row: show only the lists switched on for study, or all.
		/// </summary>
		void ToggleInActiveList(bool value)
		{
			App.Settings.CharactersInActiveList = value;
			// The save is not awaited, so the filter runs at once.
			App.Settings.Save().Forget();
			FilterAllLists();
		}

		async void ListView_ItemTapped(System.Object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
		{
			// ItemData that is not a DictionaryEntry becomes null, which ShowItem ignores.
			await ShowItem(e.ItemData as DictionaryEntry);
		}

		async void CharacterTapGestureRecognizer_OnTapped(System.Object sender, System.EventArgs e)
		{
			var selection = (sender as Grid)?.BindingContext as DictionaryEntry;
			if (selection != null)
				await ShowItem(selection);
		}

		async Task ShowItem(DictionaryEntry selection)
		{
			// Separator, character, variant and source rows never navigate.
			if (selection != null && !selection.IsComponentVisibilitySeparator && !selection.IsListSeparator
				&& !selection.IsCharactersSeparator && !selection.IsCharacters && !selection.IS_VARIANT
				&& !selection.IsSource)
			{
				if (selection.ShowMoreList)
				{
					SetSelectedSegment(1, true);
					TabViewDetails.SelectedIndex = 1;
				}
				else if (selection.IsInList || selection.IsExample)
				{
					// A tap on the word already shown returns to segment 0 when needed and scrolls
					// to the top instead of opening a new page.
					if (selection.Character?.Trim() == LabelWord.Text?.Trim())
					{
						if (selection.IsExample || SelectedSegment == 1)
						{
							SetSelectedSegment(0, true);
							TabViewDetails.SelectedIndex = 0;
						}
						await ScrollViewDetails.ScrollToAsync(0, 0, true);
					}
					else if (selection.SIMPLIFIED != this.word && selection.TRADITIONAL != this.word)
					{
						// The row's STUDY_ID picks the study, and only the first match opens; no
						// match does nothing.
						var list = App.ADO.GetDrawingStudiesFromId(selection.STUDY_ID);
						if (list?.Count > 0)
							await ShowWordDetails(list[0]);
					}
				}
				else if (selection.SIMPLIFIED != this.word && selection.TRADITIONAL != this.word)
				{
					var list = App.ADO.GetDrawingStudiesFromId(selection.STUDY_ID);
					if (list?.Count > 0)
						await ShowWordDetails(list[0]);
				}
			}
		}


		public async Task ShowWordDetails(DrawingStudy selection = null)
		{
			// When opened from the dictionary, the page is pushed modally in a form-sheet
			// navigation page, marked modal on tablets and animated only on iOS. Otherwise it goes
			// onto the navigation stack.
			var detailsView = new Parts.CharacterDrawing.Views.WordDetailsView(ParentNavigationPage, selection, fromDictionary, showPractice, false, true)
			{
				Title = "",
				SeparatorVisibility = SeparatorVisibility.None,
				ContentPageType = ContentPageTypes.Definition
			};

			if (fromDictionary)
				await Navigation.PushModalAsync(new CustomNavigationPage(detailsView, false, true)
				{
					RemoveSeparator = true,
					IsSmall = false,
					IsFormSheet = true,
					IsModal = Utils.IsTablet()
				}, Device.RuntimePlatform == Device.iOS);
			else
				await Navigation.PushAsync(detailsView);
		}

		async void Handle_Clicked(object sender, EventArgs e)
		{
			await ShowDrawCharacterView();
		}

		void TapGestureRecognizer_OnTapped(System.Object sender, System.EventArgs e)
		{
			try
			{
				// Audio errors are swallowed so a tap never fails.
				PlayAudio();
			}
			catch
			{

			}
		}

		void TapGestureRecognizer_OnLongTapped(System.Object sender, System.EventArgs e)
		{
			try
			{
				// Copies the displayed word; the returned task is not awaited.
				Clipboard.SetTextAsync(LabelWord.Text);
			}
			catch
			{

			}
		}

		void SetWriting()
		{
			// Later calls skip the build, so the slider and its DragCompleted handler are set up
			// once.
			if (!writingDone)
			{
				writingDone = true;

				segments = new List<SfSegmentItem>();
				characterStrokes = new List<Character>();

				// A distinct character gets both a segment and a Character only if it has stroke
				// data. This keeps segments and characterStrokes index-aligned; for example, "妈妈"
				// yields one of each.
				foreach (var item in word.Distinct())
				{
					var characterList = App.ADO.CharacterStrokes(item.ToString());
					var chStroke = characterList?.Count > 0 ? characterList[0] : null;
					if (chStroke != null)
					{
						var it = new SfSegmentItem
						{
							Text = item.ToString(),
							FontAttributes = FontAttributes.Bold
						};
						segments.Add(it);

						var data = chStroke.DATA;
						// The stroke record's DATA is parsed as JSON to build the Character.
						var jsonData = JObject.Parse(data);
						var newChar = new Character(chStroke.CHARACTER, jsonData);

						characterStrokes.Add(newChar);
					}
				}

				// With one character the tab bar is hidden and the writing area gets a top margin
				// of 7 instead of 0.
				if (segments.Count == 1)
				{
					GridTabView.IsVisible = false;
					WritingGroupView.Margin = new Thickness(7, 7, 7, 4);
				}
				else
				{
					GridTabView.IsVisible = true;
					WritingGroupView.Margin = new Thickness(7, 0, 7, 4);
				}

				if (segments.Count > 0)
				{
					TabView.ItemsSource = new ObservableCollection<SfSegmentItem>(segments);
					TabView.VisibleSegmentsCount = segments.Count;
					TabView.AutoScrollSelectedItem = true;
				}

				// The speed runs from 200 to 1000 in steps of 100, and the value changes only on a
				// snap.
				speedRangeSlider = new SfRangeSlider
				{
					VerticalOptions = LayoutOptions.Center,
					Maximum = 1000,
					Minimum = 200,
					ShowRange = false,
					ShowValueLabel = false,
					ToolTipPlacement = ToolTipPlacement.BottomRight,
					SnapsTo = SnapsTo.StepValues,
					StepFrequency = 100,
					ValueChangeMode = ValueChangeMode.OnSnap,
					TickFrequency = 100,              // Sets the frequency of the ticks
					Orientation = Syncfusion.SfRangeSlider.XForms.Orientation.Horizontal,
					TrackSelectionColor = (Color)Application.Current.Resources["lightTextColor"],
					TrackColor = (Color)Application.Current.Resources["lightTextColor"],
					TickPlacement = Syncfusion.SfRangeSlider.XForms.TickPlacement.Inline,
					TickColor = (Color)Application.Current.Resources["lightTextColor"],
					KnobColor = (Color)Application.Current.Resources["accentTextColor"],
					HeightRequest = 20,
				};
				speedRangeSlider.DragCompleted += SpeedRangeSlider_OnDragCompleted;
				GridSpeedSlider.Children.Add(speedRangeSlider);
				Grid.SetColumn(speedRangeSlider, 1);
			}

			// The value is reapplied from the settings on every call.
			speedRangeSlider.Value = App.Settings.StrokeSpeed;
			GridWriting.IsVisible = true;
			LaunchWriting();
			// ResetUI is queued so that it runs after the current layout pass.
			Device.BeginInvokeOnMainThread(ResetUI);
		}

		void LaunchWriting()
		{
			// The tab is reselected only when there are several segments.
			if (TabView.VisibleSegmentsCount > 1)
				TabView.SelectedIndex = 0;
			characterIndex = 0;
			strokeIndex = 0;

			canvasFingerView.InvalidateSurface();
			UpdateWriting();
		}

		void UpdateWriting(bool refresh = false)
		{
			// A fresh start sets strokeIndex to -1 so the first tick shows stroke 0. The button
			// shows the stroke count followed by 画.
			if (!refresh)
			{
				strokeIndex = -1;
				ButtonShow.Text = characterStrokes[characterIndex].Strokes.Count + " 画 ";
			}

			if (!mainEntry.Pinyin.Contains(" "))
			{
				// The reading comes from the viewDetails row whose Character matches the current
				// segment. Readings split on "|" are deduplicated, so "hǎo|hào|hǎo" becomes "hǎo;
				// hào".
				var readWord = viewDetails.FirstOrDefault((x) => x.Character == segments[characterIndex].Text);
				if (readWord != null)
				{
					var pinyin = readWord.PINYIN1.Contains("|") ? string.Join("; ", readWord.PINYIN1.Split('|').Distinct()) : readWord.PINYIN1;
					LabelCharacterPinyin.Text = pinyin;
					if (App.Settings.HearStrokePinyin && !strokePinyinPlayed)
					{
						// The flag turns true only on the last character, so each character is
						// spoken during the first pass and later passes are silent.
						strokePinyinPlayed = characterIndex == characterStrokes.Count - 1;
						pinyin = readWord.PINYIN2.Contains("|") ? string.Join("; ", readWord.PINYIN2.Split('|').Distinct()) : readWord.PINYIN2;
						_ = Utils.PlayAudio(pinyin.Replace(" ", "").Trim(), null, true);
					}
				}
			}
			else
			{

				try
				{
					// Syllables are indexed by characterIndex; an index out of range is caught and
					// leaves the label unchanged.
					var readPinyin = mainEntry.PINYIN2.Split(' ')[characterIndex];
					LabelCharacterPinyin.Text = mainEntry.Pinyin.Split(' ')[characterIndex];
					if (App.Settings.HearStrokePinyin && !strokePinyinPlayed)
					{
						strokePinyinPlayed = characterIndex == characterStrokes.Count - 1;
						_ = Utils.PlayAudio(readPinyin.Replace(" ", "").Trim(), null, true);
					}
				}
				catch { }

			}

			// The previous timer is disposed first so only one animation runs.
			timerWriting?.Dispose();
			timerWriting = new Timer((state) =>
			{
				// While the app sleeps, ticks are skipped but the timer keeps running.
				if (App.IsSleeping)
				{
					return;
				}

				Device.BeginInvokeOnMainThread(() =>
				{
					ButtonShow.Text = characterStrokes[characterIndex].Strokes.Count + " 画 ";
					// Leaving the writing tab or going to the background disposes the timer, and
					// only another UpdateWriting call restarts it.
					if (SelectedSegment != 2 || inBackground)
					{
						timerWriting.Dispose();
						return;
					}
					strokeIndex++;
					// After the last stroke the animation moves to the next character, wrapping
					// back to the first. With one segment, UpdateWriting restarts directly and
					// sets strokeIndex back to -1.
					if (strokeIndex >= characterStrokes[characterIndex].Strokes.Count)
					{
						strokeIndex = 0;

						if (characterIndex < characterStrokes.Count - 1)
							characterIndex++;
						else
							characterIndex = 0;

						if (TabView.VisibleSegmentsCount > 1)
							TabView.SelectedIndex = characterIndex;
						else
							UpdateWriting();
					}
					else
						canvasFingerView.InvalidateSurface();


				});

			}, null, !refresh ? 500 : 0, 1300 - App.Settings.StrokeSpeed);




		}


		void ButtonGridHandle_Clicked(object sender, System.EventArgs e)
		{
			var res = Application.Current.Properties["grid_style"].ToString();

			// Cycles the style 0 → 1 → 2 → 3 → 0; any other value becomes 1. The key is read
			// directly, while the grid paint handler adds it if it is missing.
			if (res == "0")
				res = "1";
			else if (res == "1")
				res = "2";
			else if (res == "2")
				res = "3";
			else if (res == "3")
				res = "0";
			else
				res = "1";

			Application.Current.Properties["grid_style"] = res;
			Application.Current.SavePropertiesAsync();

			canvasGridView.InvalidateSurface();
		}

		void ButtonShowHandle_Clicked(object sender, System.EventArgs e)
		{
			showOutline = !showOutline;

			App.Settings.ShowOutline = showOutline;
			App.Settings.Save().Forget();

			canvasFingerView.InvalidateSurface();
		}

		void ButtonClearHandle_Clicked(object sender, System.EventArgs e)
		{
			// Restarts the current character from before its first stroke, with the usual 500 ms
			// delay.
			canvasFingerView.InvalidateSurface();

			UpdateWriting();
		}

		void OnCanvasGridViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
		{
			// The grid is drawn only on the writing tab.
			if (SelectedSegment != 2) return;
			var info = args.Info;
			var canvas = args.Surface.Canvas;
			canvas.Clear(SKColors.Transparent);

			var paint = new SKPaint
			{
				Style = SKPaintStyle.Stroke,
				Color = App.IsDarkTheme ? SKColors.LightGray : SKColors.DarkGray,
				StrokeWidth = App.IsDarkTheme ? 0.5f : 1,
				StrokeCap = SKStrokeCap.Round,
				StrokeJoin = SKStrokeJoin.Round,
				IsAntialias = true,
				PathEffect = SKPathEffect.CreateDash(new[] { 10f, 10f }, 20)
			};
			var gridStyle = "1";

			// A missing style is stored as "1" and drawn as such.
			if (Application.Current.Properties.ContainsKey("grid_style"))
				gridStyle = Application.Current.Properties["grid_style"].ToString();
			else
				Application.Current.Properties?.Add("grid_style", "1");


			switch (gridStyle)
			{
				// Style 0 draws nothing, 1 draws both diagonals plus the centre cross, 2 draws
				// only the centre cross, and 3 draws lines at thirds.
				case "0":
					return;
				case "1":

					canvas.DrawLine(0, 0, info.Width, info.Height, paint);
					canvas.DrawLine(info.Width, 0, 0, info.Height, paint);
					canvas.DrawLine(info.Width / 2, 0, info.Width / 2, info.Height, paint);
					canvas.DrawLine(0, info.Height / 2, info.Width, info.Height / 2, paint);

					break;
				case "2":
					canvas.DrawLine(info.Width / 2, 0, info.Width / 2, info.Height, paint);
					canvas.DrawLine(0, info.Height / 2, info.Width, info.Height / 2, paint);
					break;
				case "3":
					// info.Width and info.Height are integers, so the divisions truncate; a width
					// of 301 puts the lines at 100 and 200.
					canvas.DrawLine(info.Width / 3, 0, info.Width / 3, info.Height, paint);
					canvas.DrawLine(info.Width / 3 * 2, 0, info.Width / 3 * 2, info.Height, paint);
					canvas.DrawLine(0, info.Height / 3, info.Width, info.Height / 3, paint);
					canvas.DrawLine(0, info.Height / 3 * 2, info.Width, info.Height / 3 * 2, paint);
					break;
			}
		}

		/// <summary>
		/// Draws the character of the writing tab in hanzi-writer's glyph space (1024 wide, y up,
		/// baseline 0, em box from -124 to 900): the strokes already shown, the current one in
		/// green, and the others as an outline when it is on.
		/// </summary>
		void OnCanvasFingerViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
		{
			var info = args.Info;
			var canvas = args.Surface.Canvas;
			canvas.Clear();
			if (SelectedSegment != 2 || characterStrokes == null || characterIndex >= characterStrokes.Count)
				return;

			var character = characterStrokes[characterIndex];
			// One scale is used for both axes so the glyph stays square, with 1024 glyph units
			// spanning the canvas width.
			scaleX = scaleY = info.Width / 1024f;
			// The baseline sits 124/1224 of the height above the bottom; a height of 612 puts it
			// at 550.
			var baseline = info.Height - info.Height * 124f / 1224f;
			canvas.Translate(0, baseline);
			// The negative y scale flips the glyph's y-up coordinates onto the canvas's y-down
			// space after the origin is moved to the baseline.
			var matrix = SKMatrix.CreateScale(scaleX, -scaleY);
			for (var i = 0; i < character.Strokes.Count; i++)
			{
				SKPaint paint;
				// With strokeIndex at -1 no stroke is drawn solid, and only the outline shows if
				// it is on.
				if (i < strokeIndex)
				{
					characterPaint.Color = currentColor;
					paint = characterPaint;
				}
				else if (i == strokeIndex)
				{
					currentStrokePaint.Color = greenColor;
					paint = currentStrokePaint;
				}
				else if (showOutline)
				{
					characterPaint.Color = currentColor.WithAlpha(40);
					paint = characterPaint;
				}
				else
				{
					continue;
				}
				// Each stroke's SVG path is parsed on every paint and disposed after drawing.
				using (var path = SKPath.ParseSvgPathData(character.Strokes[i].Path))
				{
					path.Transform(matrix);
					canvas.DrawPath(path, paint);
				}
			}
		}

		void Handle_SizeChanged(object sender, System.EventArgs e)
		{
			// Resizing matters only once the page has loaded and the writing tab is built and
			// showing.
			if (loadedOnce && writingDone)
				if (SelectedSegment == 2)
					Device.BeginInvokeOnMainThread(ResetUI);
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			if (loadedOnce && writingDone)
				if (SelectedSegment == 2)
					Device.BeginInvokeOnMainThread(ResetUI);

			// On tablets, a single-character word reloads its strokes when the width changes from
			// an earlier nonzero width. A zero oldWidth marks the first allocation.
			if (Device.Idiom == TargetIdiom.Tablet && oldWidth != width && oldWidth != 0 && !string.IsNullOrEmpty(word) && word.Length == 1 && strokes != null)
				LoadStrokes();

			oldWidth = width;

		}


		void ResetUI()
		{
			if (SelectedSegment != 2) return;
			try
			{
				// In portrait the character grid is made a square as wide as GridMain.
				if (Width <= Height)
				{
					GridCharacters.HeightRequest = GridMain.Width;
					GridCharacters.WidthRequest = GridMain.Width;
					GridCharacters.VerticalOptions = LayoutOptions.Center;
					GridCharacters.HorizontalOptions = LayoutOptions.Center;
				}

				if (!Utils.IsTablet())
				{
					// On phones, if the space left below the grid is smaller than the parameters
					// panel, the grid shrinks by the panel's height, clamped to between 0 and
					// GridWriting's width. For example, 400 minus 120 gives 280.
					if (GridWriting.Height - GridCharacters.Height < GridWritingParameters.Height)
					{
						var newHeight = Math.Clamp(GridCharacters.HeightRequest - GridWritingParameters.Height, 0, GridWriting.Width);
						GridCharacters.HeightRequest = newHeight;
						GridCharacters.WidthRequest = newHeight;
						GridCharacters.VerticalOptions = LayoutOptions.Center;
						GridCharacters.HorizontalOptions = LayoutOptions.Center;
					}


					canvasFingerView.WidthRequest = GridCharacters.Width;
					canvasFingerView.HeightRequest = GridCharacters.Height;
					canvasGridView.WidthRequest = GridCharacters.Width;
					canvasGridView.HeightRequest = GridCharacters.Height;
				}

				// The grid is forced square using its smaller side, so a request of 300 by 280
				// becomes 280 by 280. The canvases follow the grid's current size.
				if (GridCharacters.WidthRequest > GridCharacters.HeightRequest || GridCharacters.Width > GridCharacters.Height)
				{
					var newSize = (GridCharacters.WidthRequest > GridCharacters.HeightRequest ? GridCharacters.HeightRequest : GridCharacters.Height);
					GridCharacters.HeightRequest = newSize;
					GridCharacters.WidthRequest = newSize;
					GridCharacters.VerticalOptions = LayoutOptions.Center;
					GridCharacters.HorizontalOptions = LayoutOptions.Center;

					canvasFingerView.WidthRequest = GridCharacters.Width;
					canvasFingerView.HeightRequest = GridCharacters.Height;
					canvasGridView.WidthRequest = GridCharacters.Width;
					canvasGridView.HeightRequest = GridCharacters.Height;
				}
				else if (GridCharacters.WidthRequest < GridCharacters.HeightRequest || GridCharacters.Width < GridCharacters.Height)
				{
					var newSize = (GridCharacters.WidthRequest < GridCharacters.HeightRequest ? GridCharacters.WidthRequest : GridCharacters.Width);
					GridCharacters.HeightRequest = newSize;
					GridCharacters.WidthRequest = newSize;
					GridCharacters.VerticalOptions = LayoutOptions.Center;
					GridCharacters.HorizontalOptions = LayoutOptions.Center;

					canvasFingerView.WidthRequest = GridCharacters.Width;
					canvasFingerView.HeightRequest = GridCharacters.Height;
					canvasGridView.WidthRequest = GridCharacters.Width;
					canvasGridView.HeightRequest = GridCharacters.Height;
				}

				var width = 1024d;
				if (Utils.IsTablet())
				{
					// On tablets the grid is capped at 1024 / 1.8 (about 569) when either side
					// exceeds 512.
					if (GridCharacters.WidthRequest > width / 2 || GridCharacters.HeightRequest > width / 2)
					{
						topMargin = 102.4f;
						GridCharacters.WidthRequest = width / 1.8;
						GridCharacters.HeightRequest = width / 1.8;
					}
					else
						topMargin = 102.4f;

				}

				topMargin = 0;

				// The tab bar and ButtonClear follow the grid's requested size, so the clear
				// button covers the whole drawing area.
				GridTabView.WidthRequest = GridCharacters.WidthRequest;
				TabView.WidthRequest = GridCharacters.WidthRequest;
				ButtonClear.WidthRequest = GridCharacters.WidthRequest;
				ButtonClear.HeightRequest = GridCharacters.HeightRequest;

				// Both canvases are redrawn so that they pick up the new size.
				canvasGridView.InvalidateSurface();
				canvasFingerView.InvalidateSurface();
			}
			catch { }
		}
	}
}
