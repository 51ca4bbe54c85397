using Chinese.Classes;
using Chinese.Parts.Classes;
using SkiaSharp;
using SQLite;
using Syncfusion.ListView.XForms.Control.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#if __ANDROID__
using Android.Graphics.Drawables;
using Android.Views;
using System.Timers;
#else
#endif

namespace Chinese.Parts.CharacterDrawing.Views
{
	public partial class WordDetailsView : MainContentPage
	{
		#region "LoadExamples"

		public async Task LoadExamples()
		{
			SQLiteConnection connection = Chinese.Classes.ADO.GetConnection();
			await Task.Run(() =>
			{
				try
				{
					string strCharacters = "";
					Classes.DictionaryEntry firstEntry = entries[0];
					if (firstEntry?.Character?.Length > 1)
					{
						if (characters?.Count > 0)
						{
							strCharacters = "";
							foreach (Classes.DictionaryEntry character in characters)
							{
								if (!strCharacters.Contains(character.Character))
									strCharacters += character.Character;
							}
						}
					}
					else
					{
						strCharacters = "";
						foreach (Classes.DictionaryEntry detail in viewDetails)
						{
							if (detail.GroupName == Localization.Language[App.Language].Characters && !strCharacters.Contains(detail.Character))
								strCharacters += detail.Character;
						}
					}

					Chinese.Classes.ADO.CharacterForm characterForm = drawingStudy.IS_TRADITIONAL ? Chinese.Classes.ADO.CharacterForm.Traditional : Chinese.Classes.ADO.CharacterForm.Simplified;

					List<Classes.DictionaryEntry> examples = new List<Classes.DictionaryEntry>();
					List<Classes.DictionaryEntry> words = App.ADO.Search(entries[0].Character, Chinese.Classes.ADO.SearchTypes.WordsComplete, characterForm, Chinese.Classes.ADO.TranslationLanguage.Both, Chinese.Classes.ADO.SearchLanguage.None, false, !drawingStudy.IS_TRADITIONAL, DictionaryListType.None, false, connection, false);
					words.ForEach(x =>
					{
						x.GroupName = "0|" + entries[0].Character;
						x.FocusedCharacter += entries[0].Character;
					});

					List<Classes.DictionaryEntry> characterWords = App.ADO.Search(strCharacters.Replace("\r", "").Replace("\n", ""), Chinese.Classes.ADO.SearchTypes.CharacterInWords, characterForm, Chinese.Classes.ADO.TranslationLanguage.Both, Chinese.Classes.ADO.SearchLanguage.None, false, !drawingStudy.IS_TRADITIONAL, DictionaryListType.None, false, connection, false);
					characterWords.RemoveAll(x => words.Exists(y => y.DICTIONARY_ID == x.DICTIONARY_ID));
					words.AddRange(characterWords);

					Color background = (Color)Application.Current.Resources[Device.RuntimePlatform == "iOS" && (showClose || isModal) ? "modalBackgroundColor" : "backgroundColor"];

					foreach (Classes.DictionaryEntry example in words)
					{
						if (string.IsNullOrEmpty(example.Translations))
							continue;

						example.List.TryAdd(example.PINYIN1, example);
						example.ModalBackgroundColor = background;
						example.IsExample = true;
						example.IsRightSeparatorVisible = Utils.IsTablet();

						if (entries[0].Character.Length > 1)
						{
							if (!example.GroupName.StartsWith("0"))
								example.GroupName = "";

							foreach (Classes.DictionaryEntry character in characters ?? new List<Classes.DictionaryEntry>())
							{
								if (!example.Character.Contains(character.Character))
									continue;

								string focused = character.Character;
								if (example.GroupName.Contains(focused))
									continue;

								if (example.FocusedCharacter == null)
									example.FocusedCharacter = "";

								if (example.Character.Contains(entries[0].Character))
								{
									example.GroupName = "0|" + entries[0].Character;
									example.FocusedCharacter += entries[0].Character;
								}
								else
								{
									if (!example.GroupName.StartsWith("0"))
										example.GroupName = example.GroupName + (entries[0].Character.IndexOf(focused) + 1) + "|" + (example.GroupName.EndsWith(":") ? " " : "") + focused;
									example.FocusedCharacter += focused;
								}
							}
						}
						else
						{
							if (example.Character == entries[0].Character)
								example.GroupName = "0|" + Localization.Language[App.Language].WordEquals + entries[0].Character;
							else if (example.Character.StartsWith(entries[0].Character))
								example.GroupName = "1|" + Localization.Language[App.Language].WordStartingWith + entries[0].Character;
							else if (example.Character.EndsWith(entries[0].Character))
								example.GroupName = "3|" + Localization.Language[App.Language].WordEndingWith + entries[0].Character;
							else if (example.Character.Contains(entries[0].Character))
								example.GroupName = "2|" + Localization.Language[App.Language].WordContaining + entries[0].Character;

							example.FocusedCharacter = entries[0].Character;
						}

						examples.Add(example);
					}

					if (App.Settings.SortDictionaryByPinyin)
					{
						examples = examples.OrderBy(x => x.GroupName)
							.ThenBy(x => !x.PINYIN2.Contains("|") ? x.PINYIN2.Replace(" ", "") : x.PINYIN2.Split('|')[0])
							.ThenBy(x => !drawingStudy.IS_TRADITIONAL ? x.SIMPLIFIED : x.TRADITIONAL)
							.ToList();
					}

					viewExamples = new ObservableCollection<Classes.DictionaryEntry>(examples);
				}
				catch (Exception e)
				{
					Console.WriteLine("-----------------------" + e);
				}
				finally
				{
					if (connection != null)
						Utils.CloseConnection(connection);
				}
			});
		}
		#endregion

		#region "Tabs"

		private async void TabView_SelectionChanged(object sender, EventArgs e)
		{
			if (sender == TabView)
			{
				if (SelectedSegment == 2 && writingDone)
				{
					characterIndex = TabView.SelectedIndex;
					canvasFingerView.InvalidateSurface();
					UpdateWriting(false);
				}
				return;
			}

			Color defaultTextColor = (Color)Application.Current.Resources["defaultTextColor"];
			Color grayTextColor = (Color)Application.Current.Resources["grayTextColor"];
			LabelListEntriesCount.TextColor = grayTextColor;
			LabelExamplesCount.TextColor = grayTextColor;
			listViewExamples.IsVisible = false;
			listViewListEntries.IsVisible = false;

			if (TabViewExamples.SelectedIndex == 0)
			{
				listViewListEntries.IsVisible = true;
				HandleScroll(SfListViewHelper.GetScrollView(listViewListEntries).ScrollY);
				LabelListEntriesCount.Text = viewListEntries?.Count.ToString() ?? "";
				LabelListEntriesCount.TextColor = defaultTextColor;
				if (Device.RuntimePlatform == "Android")
					FrameListEntriesCount.IsVisible = true;
				FilterAllLists();
			}
			else if (TabViewExamples.SelectedIndex == 1)
			{
				listViewExamples.IsVisible = true;
				HandleScroll(SfListViewHelper.GetScrollView(listViewExamples).ScrollY);
				await LoadExamples();
				listViewExamples.ItemsSource = viewExamples;
				LabelExamplesCount.Text = viewExamples?.Count.ToString() ?? "";
				LabelExamplesCount.TextColor = defaultTextColor;
				if (Device.RuntimePlatform == "Android")
					FrameExamplesCount.IsVisible = true;
			}
		}
		#endregion
	}
}
