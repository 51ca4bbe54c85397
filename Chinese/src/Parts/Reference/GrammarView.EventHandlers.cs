/*
 * Event handlers for the grammar reference grid. They build a separate bold header row for the
 * Numbers, Locatifs and DirectionalVerbs tables, size the rows, filter rows from the search bar
 * text, and turn a tapped cell into a dictionary lookup. A tap first reduces the cell text to one
 * search word. That word is searched with App.ADO, mapped to a drawing study and opened modally by
 * ShowWordDetails. For the Classifiers, Pronouns and GrammaticalWords tables, a tap on the second
 * column may instead open a bubble listing the Chinese words of the example text, each of which
 * also leads to ShowWordDetails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using static Chinese.Classes.ADO;
using Chinese.Parts.CharacterDrawing;
using Chinese.Parts.CharacterDrawing.Views;
using Chinese.Parts.Classes;
using Chinese.Parts.Reference.Classes;
using Forms9Patch;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using static Chinese.Utils;
using TextAlignment = Xamarin.Forms.TextAlignment;
using Label = Xamarin.Forms.Label;
using Device = Xamarin.Forms.Device;
using Grid = Xamarin.Forms.Grid;

namespace Chinese.Parts.Reference
{
	public partial class GrammarView : CustomContentView
	{
		/// <summary>
		/// Rebuilds GridHeaderRow with one label per column, taking each text from the matching
		/// dataGrid column, so dataGrid must hold at least columnCount columns. Other reference
		/// types leave the header grid untouched. The first column sizes to its content and the
		/// rest share the remaining width equally.
		/// </summary>
		void CreateHeaderRows()
		{
			if (referenceType == ReferenceType.Numbers || referenceType == ReferenceType.Locatifs || referenceType == ReferenceType.DirectionalVerbs)
			{
				var columnCount = 0;
				if (referenceType == ReferenceType.Numbers)
					columnCount = 4;
				else if (referenceType == ReferenceType.Locatifs)
					columnCount = 6;
				else if (referenceType == ReferenceType.DirectionalVerbs)
					columnCount = 3;

				// Called on every layout change, so old definitions and the labels already in
				// Children are cleared first.
				GridHeaderRow.ColumnDefinitions.Clear();
				GridHeaderRow.Children.Clear();
				for (int i = 0; i < columnCount; i++)
				{
					GridHeaderRow.ColumnDefinitions.Add(new ColumnDefinition
						{ Width = new GridLength(1, i == 0 ? GridUnitType.Auto : GridUnitType.Star) });
					var header = new Label()
					{
						FontAttributes = FontAttributes.Bold,
						FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
						Text = dataGrid.Columns[i].HeaderText,
						TextColor = (Color)Application.Current.Resources["defaultTextColor"],
						VerticalOptions = LayoutOptions.Center,
						HorizontalOptions = LayoutOptions.Center,
						HorizontalTextAlignment = TextAlignment.Center,
						VerticalTextAlignment = TextAlignment.Center,
						Margin = new Thickness(15, 0, 15, 0),
					};
					GridHeaderRow.Children.Add(header);
					Grid.SetColumn(header, i);
				}
			}
		}

		void DataGridOnLayoutChanged(object sender, EventArgs e)
		{
			CreateHeaderRows();
		}

		/// <summary>
		/// Rows after row 0 take the grid's own computed height. For the three tables with a
		/// separate header row, every row, row 0 included, is then overridden with headerRowHeight.
		/// For other types row 0 is not assigned, so it keeps the height the event brought. Setting
		/// Handled makes the grid use the value.
		/// </summary>
		void DataGrid_OnQueryRowHeight(object sender, QueryRowHeightEventArgs e)
		{
			if (e.RowIndex > 0)
				e.Height = dataGrid.GetRowHeight(e.RowIndex);
			if (referenceType == ReferenceType.Numbers || referenceType == ReferenceType.Locatifs || referenceType == ReferenceType.DirectionalVerbs)
				e.Height = headerRowHeight;
			e.Handled = true;
		}

		async void DataGridOnGridTapped(object sender, GridTappedEventArgs e)
		{
			if (e.RowData is TableRow tableRow)
			{
				var strSearch = "";
				if (type == ReferenceType.Classifiers || type == ReferenceType.Pronouns || type == ReferenceType.GrammaticalWords)
				{
					bool bHaveChinese = true;
					// The search word is the text of Column1 before any 〔 annotation, or its first
					// line when the cell spans several lines.
					strSearch = tableRow.Column1;
					
					if (strSearch.Contains("〔"))
						strSearch = strSearch.Split('〔')[0].Trim();
					else if (strSearch.Contains("\r\n"))
						strSearch = strSearch.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();

					// A tap on the second column scans the example text of Column2 and Column3 for
					// Chinese words after removing counted forms of the word itself. With
					// strSearch 个, for example, 十一个 and 三个 are stripped. The two-character
					// numerals go first so that 十一个 is not left as a stray 十 by the 一个
					// replacement.
					if (e.RowColumnIndex.ColumnIndex == 1)
						bHaveChinese = !ShowChinese((tableRow.Column2 + " " + tableRow.Column3).Replace("十一" + strSearch, "").Replace("十二" + strSearch, "").Replace("十三" + strSearch, "").Replace("十四" + strSearch, "").Replace("十五" + strSearch, "").Replace("十六" + strSearch, "").Replace("十七" + strSearch, "").Replace("十八" + strSearch, "").Replace("十九" + strSearch, "").Replace("一" + strSearch, "").Replace("二" + strSearch, "").Replace("三" + strSearch, "").Replace("四" + strSearch, "").Replace("五" + strSearch, "").Replace("六" + strSearch, "").Replace("七" + strSearch, "").Replace("八" + strSearch, "").Replace("九" + strSearch, "").Replace("十" + strSearch, ""));
					
					// When ShowChinese opened its bubble, the direct lookup is skipped. Otherwise,
					// and for taps on any other column, the Column1 word itself is looked up.
					if (!bHaveChinese)
						strSearch = "";
				}
				else if (referenceType == ReferenceType.Numbers)
				{
					// Column 0 is never searched. Columns 1 and 3 use the first space-separated
					// token of Column2 or Column4, while column 2 uses the whole trimmed Column3.
					// Each cuts off any 〔 annotation.
					if (e.RowColumnIndex.ColumnIndex > 0)
					{
						if (e.RowColumnIndex.ColumnIndex == 1 || e.RowColumnIndex.ColumnIndex == 3)
						{
							strSearch = (e.RowColumnIndex.ColumnIndex == 1 ? tableRow.Column2 : tableRow.Column4).Split(' ')[0].Trim();
							if (strSearch.Contains("〔"))
								strSearch = strSearch.Split('〔')[0].Trim();
						}
						else if (e.RowColumnIndex.ColumnIndex == 2)
						{
							strSearch = tableRow.Column3.Trim();
							if (strSearch.Contains("〔"))
								strSearch = strSearch.Split('〔')[0].Trim();
						}
					}
				}
				else if (referenceType == ReferenceType.Locatifs || referenceType == ReferenceType.DirectionalVerbs)
				{
					// Grid column i reads Column(i+1) and takes its first space-separated token
					// before any 〔. Empty cells leave strSearch empty, so nothing opens.
					if (e.RowColumnIndex.ColumnIndex == 0)
					{
						if (!string.IsNullOrEmpty(tableRow.Column1))
						{
							strSearch = tableRow.Column1.Split(' ')[0].Trim();
							if (strSearch.Contains("〔"))
								strSearch = strSearch.Split('〔')[0].Trim();
						}
					}
					else if (e.RowColumnIndex.ColumnIndex == 1)
					{
						if (!string.IsNullOrEmpty(tableRow.Column2))
						{
							strSearch = tableRow.Column2.Split(' ')[0].Trim();
							if (strSearch.Contains("〔"))
								strSearch = strSearch.Split('〔')[0].Trim();
						}
					}
					else if (e.RowColumnIndex.ColumnIndex == 2)
					{
						if (!string.IsNullOrEmpty(tableRow.Column3))
						{
							strSearch = tableRow.Column3.Split(' ')[0].Trim();
							if (strSearch.Contains("〔"))
								strSearch = strSearch.Split('〔')[0].Trim();
						}
					}
					else if (e.RowColumnIndex.ColumnIndex == 3)
					{
						if (!string.IsNullOrEmpty(tableRow.Column4))
						{
							strSearch = tableRow.Column4.Split(' ')[0].Trim();
							if (strSearch.Contains("〔"))
								strSearch = strSearch.Split('〔')[0].Trim();
						}
					}
					else if (e.RowColumnIndex.ColumnIndex == 4)
					{
						if (!string.IsNullOrEmpty(tableRow.Column5))
						{
							strSearch = tableRow.Column5.Split(' ')[0].Trim();
							if (strSearch.Contains("〔"))
								strSearch = strSearch.Split('〔')[0].Trim();
						}
					}
					else if (e.RowColumnIndex.ColumnIndex == 5)
					{
						if (!string.IsNullOrEmpty(tableRow.Column6))
						{
							strSearch = tableRow.Column6.Split(' ')[0].Trim();
							if (strSearch.Contains("〔"))
								strSearch = strSearch.Split('〔')[0].Trim();
						}
					}
				}

				if (!string.IsNullOrEmpty(strSearch))
				{
					// Only the first match is used: its STUDY_ID gives the drawing studies, from
					// which Utils.GetStudy chooses the one to display. With no match or no study,
					// the tap does nothing.
					var listWords = App.ADO.Search(strSearch, SearchTypes.Words, CharacterForm.Both, TranslationLanguage.Both, SearchLanguage.Characters, false, true, DictionaryListType.None);
					if (listWords.Count > 0)
					{
						var listStudies = App.ADO.GetDrawingStudiesFromId(listWords[0].STUDY_ID);
						if (listStudies?.Count > 0)
						{
							var selection = Utils.GetStudy(listStudies, listWords[0]);
							await ShowWordDetails(selection);
						}
					}
				}
			}
		}

		/// <summary>
		/// Shows the word as a definition page inside a form-sheet navigation page pushed modally.
		/// The push is animated only on iOS, and IsModal follows IsTablet().
		/// </summary>
		async Task ShowWordDetails(DrawingStudy selection)
		{
			var page = new WordDetailsView(ParentNavigationPage, selection, true, true) { IsFormSheet = true, SeparatorVisibility = SeparatorVisibility.None, ContentPageType = ContentPageTypes.Definition };
			await Navigation.PushModalAsync(new CustomNavigationPage(page, false, true) { RemoveSeparator = true, IsFormSheet = true, IsModal = IsTablet() }, Device.RuntimePlatform == Device.iOS);
		}

		void Handle_TextChanged(object sender, TextChangedEventArgs e)
		{
			Search();
		}

		void Handle_Unfocused(object sender, FocusEventArgs e)
		{
			// An emptied search bar hides its cancel button when it loses focus. The callback is
			// optional, hence the null-conditional call.
			if (string.IsNullOrEmpty(searchBar.Text))
				searchBar.HideCancelButton?.Invoke();
		}

		/// <summary>
		/// The trimmed, lowercased text becomes a filter over TableRow values, and non-TableRow
		/// items are always excluded. Empty or whitespace text clears the filter so all rows show.
		/// RefreshFilter reapplies either state to the view.
		/// </summary>
		void Search()
		{
			string strSearch = searchBar.Text?.Trim().ToLower();

			if (!string.IsNullOrEmpty(strSearch))
				dataGrid.View.Filter = o =>
				{
					if (o is TableRow row)
					{
						// A row matches on the raw text or on its tone-number pinyin written with
						// accents ("ni3" finds "nǐ").
						if (row.Value.ContainsCharacters(strSearch) || row.Value.ContainsCharacters(Utils.ConvertNumericalPinYinToAccented(strSearch)))
							return true;
					}

					return false;
				};
			else
				dataGrid.View.Filter = null;

			dataGrid.View.RefreshFilter();
		}

		/// <summary>
		/// Returns true only when it has opened a bubble of words from text that have drawing
		/// studies. It returns false for empty text, text without Chinese, or when none of the
		/// words is known.
		/// </summary>
		bool ShowChinese(string text)
		{
			if (!string.IsNullOrEmpty(text))
			{
				// Keeps the Chinese words: every character ChineseRegex matches (non-Chinese)
				// becomes a space. Without Chinese, no popup is shown.
				string str = new Regex(Utils.ChineseRegex).Replace(text, " ");
				if (string.IsNullOrWhiteSpace(str))
					return false;

				// Appending a comma makes sure the split branch below runs even when the text is a
				// single word with no separator.
				if (!str.Contains(","))
					str += ",";

				if (str.Contains("/") || str.Contains(";") || str.Contains(",") || str.Contains(" ") || str.Contains("、") || str.Contains(")") || str.Contains(")"))
				{
					// Brackets 〔〕 are dropped and the text is split on every separator, so "他们 你,"
					// gives 他们 and 你.
					var words = str.Replace("〔", "").Replace("〕", "").Split(new[] { "/", ";", ",", " ", "、", "(", ")" }, StringSplitOptions.RemoveEmptyEntries);

					var listMenuItems = new List<MenuItem>();
					foreach (var word in words)
					{
						// A word is kept only if a drawing study exists for it. The first study
						// supplies pinyin, translation and colour, and traditional forms use
						// traditionalColor.
						var listStudies = App.ADO.GetDrawingStudiesFromId(word.Replace("(", "").Replace(")", ""));
						if (listStudies.Count > 0)
						{
							// Items whose word equals the first split word start toggled.
							var menuItem = new MenuItem("", word, "character", false, "")
							{
								IsIconVisible = false,
								IsInteractive = false,
								IsSwitchVisible = true,
								ShowTapIcon = true,
								IsToggled = word == words[0],
								IsEnabled = true,
								TextColor = listStudies[0].IS_TRADITIONAL ? (Color)Application.Current.Resources["traditionalColor"] : Utils.TintColor,
								ForceShowTap = true,
								Description = listStudies[0].PINYIN1,
								Description2 = listStudies[0].Translation,
								DrawingStudy = listStudies[0],
								FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
							};
							listMenuItems.Add(menuItem);
						}
					}

					if (listMenuItems.Count > 0)
					{
						// bubble is declared before it is built so the picker callbacks can refer
						// to it and hide it. Picking an item hides the bubble and starts
						// ShowWordDetails without awaiting it, while the second callback only
						// hides the bubble.
						BubblePopup bubble = null;
						bubble = new BubblePopup(HomePage.Instance)
						{
							Padding = new Thickness(0),
							HasShadow = true,
							OutlineWidth = 1,
							OutlineRadius = (float)Application.Current.Resources["groupCornerRadius"],
							OutlineColor = (Color)Application.Current.Resources["bubbleBorderColor"],
							BackgroundColor = Utils.BackgroundTintColor,
							IsAnimationEnabled = true,
							Content = new GroupView
							{
								Title = null,
								NoMargin = true,
								InnerMargin = new Thickness(1),
								View = new MenuItemPickerView(listMenuItems, menuItem =>
								{
									if (bubble != null)
										bubble.IsVisible = false;
									Utils.Forget(ShowWordDetails(menuItem.DrawingStudy));
								}, () =>
								{
									if (bubble != null)
										bubble.IsVisible = false;
								})
							},
							IsVisible = true,
							CloseWhenBackgroundIsClicked = true
						};

						// More than five words caps the bubble at half the screen height.
						if (listMenuItems.Count > 5)
							bubble.HeightRequest = App.ScreenHeight / 2;

						return true;
					}
				}
			}

			return false;
		}
	}
}
