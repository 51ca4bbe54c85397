/*
 * Builds the rows of the word details list: it loads the dictionary entries for the current word,
 * adds a separator row, and then adds a row for each distinct non-punctuation character of the
 * studied word that the character search returned. When decomposition is expanded, component rows
 * follow each of those character rows. Search results are grouped by character: later results for
 * a character already seen go into the first entry's List instead of forming new rows. A
 * single-character word also gets characters-from-component and variant rows, and grammar and
 * source rows come last. A connection is opened only when none is passed in, and only that one is
 * closed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Chinese.Classes;
using Chinese.Parts.Classes;
using P42.Utils;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Chinese.Classes.ADO;
using static Chinese.Parts.Dictionary.DictionaryView;
using static Chinese.Utils;
using Device = Xamarin.Forms.Device;

namespace Chinese.Parts.CharacterDrawing.Views
{
	public partial class WordDetailsView : MainContentPage
	{
		async Task GetDataAsync(SQLiteConnection connection = null)
		{
			// True only when this method opened the connection itself, so a connection supplied by
			// the caller is never closed here.
			bool disposeConnection = false;

			try
			{
				LabelWord.Text = word;
				Device.BeginInvokeOnMainThread(() => LoadingVerticalOptions = LayoutOptions.FillAndExpand);
				Color backgroundColor = (Color)Application.Current.Resources[Device.RuntimePlatform == "iOS" && (showClose || isModal) ? "modalBackgroundColor" : "backgroundColor"];

				if (connection == null)
				{
					connection = GetConnection();
					disposeConnection = true;
				}

				await LoadEntries(connection);
				// When LoadEntries leaves loadingOk false, nothing more is built. A page showing a
				// close button that is alone on the navigation stack also closes itself.
				if (!loadingOk)
				{
					if (showClose && Navigation.NavigationStack.Count == 1)
						await Close();
					return;
				}

				if (word.Length == 1)
					Device.BeginInvokeOnMainThread(LoadStrokes);

				List<DictionaryEntry> components = new();

				viewDetails = new ObservableCollection<DictionaryEntry>();

				// The collection is bound before any rows are added, so every later Add reaches
				// the layout through change notifications.
				BindableLayout.SetItemsSource(listViewDetails, viewDetails);
				viewDetails.Add(mainEntry);

				await Task.Delay(1);

				componentVisibilitySeparator = new DictionaryEntry() { IsComponentVisibilitySeparator = true, IsComponentVisibleChecked = App.Settings.DecompositionExpanded, ModalBackgroundColor = backgroundColor };
				viewDetails.Add(componentVisibilitySeparator);

				// Appends each character of the studied word that occurs in the main entry. A
				// character repeated in the word is appended once per occurrence.
				foreach (char c in drawingStudy.WORD)
				{
					if (mainEntry.Character.Contains(c))
						mainEntry.FocusedCharacter += c;
				}

				characters = new List<DictionaryEntry>();
				string search = "";

				// Keeps each non-punctuation character once. For example, "你好，你" becomes "你好".
				// This step expects entries to hold at least one item.
				foreach (char c in entries[0].Character)
				{
					if (!Utils.ChinesePunctuation.Contains(c) && !search.Contains(c))
						search += c;
				}

				await Task.Run(() => characters = App.ADO.Search(search, SearchTypes.Characters, CharacterForm.Both, TranslationLanguage.Both, SearchLanguage.None, false, true, DictionaryListType.None, false, connection));

				List<DictionaryEntry> final = new();
				foreach (DictionaryEntry entry in characters)
				{
					
					entry.GroupName = Localization.Language[App.Language].Characters;
					entry.ShowSeparator = true;
					// A single-character word's own entry matches WORD exactly, so it is not
					// flagged as a character row.
					if (entry.Character != drawingStudy.WORD)
                    {
						entry.IsCharacter = true;
                    }
					entry.CanSwipe = true;
					// The first result for a character becomes the row and files itself under
					// PINYIN1. Later results for that character, such as a second reading, are
					// filed under DICTIONARY_ID. TryAdd drops a key that is already present.
					DictionaryEntry fin = final.FirstOrDefault(x => x.Character == entry.Character);
					if (fin != null)
                    {
						fin.List.TryAdd(entry.DICTIONARY_ID, entry);
                    } 
					else
                    {
						entry.List.TryAdd(entry.PINYIN1, entry);
						final.Add(entry);
                    }
				}

				string withoutPunctuation = drawingStudy.WORD?.Trim() ?? "";

				foreach (char p in Utils.ChinesePunctuation)
					withoutPunctuation = withoutPunctuation.Replace(p.ToString(), "");

				List<DictionaryEntry> searched = new();

				// Characters with no grouped entry in final produce no row.
				foreach (char chr in withoutPunctuation.Distinct().ToList())
                {
					DictionaryEntry relevant = final.FirstOrDefault(x => x.Character == chr.ToString());

					if (relevant != null)
						searched.Add(relevant);
                }

				List<DictionaryEntry> toAdd = new List<DictionaryEntry>();

				foreach (DictionaryEntry word in searched)
				{
					word.ModalBackgroundColor = backgroundColor;
					word.CanSwipe = true;
					toAdd.Add(word);

					List<string> decompositions = new();
					if (!App.Settings.DecompositionExpanded)
                    {
						word.IsTreeVisible = false;
					} else
                    {
						bool showedSearchLine = false;

						// Here "this.word" is the studied word, because the loop variable shadows
						// it. Components are gathered only when the word has one distinct
						// character, as in "好" or "好好"; otherwise decompositions stays empty and
						// the tree is hidden.
						if (this.word.Distinct().Count() == 1)
						{
							if (!string.IsNullOrEmpty(word.Radical) && !decompositions.Contains(word.Radical))
								decompositions.Add(word.Radical);

							if (!string.IsNullOrEmpty(word.Decomposition))
							{
								foreach (char cd in word.Decomposition)
								{
									if (!string.IsNullOrEmpty(cd.ToString()) && !decompositions.Contains(cd.ToString()))
										decompositions.Add(cd.ToString());
								}
							}
						}

						decompositions = decompositions?.Distinct().ToList();


						if (decompositions?.Count > 0)
						{
							string searchComponents = "";

							foreach (string decomposition in decompositions)
							{
								// Leaves out the character itself, parts already added, and
								// punctuation, so the component search asks only for real parts.
								if (word.Character != decomposition && !searchComponents.Contains(decomposition) && !ChinesePunctuation.Contains(decomposition))
								{
									searchComponents += decomposition;
								}
							}

							List<DictionaryEntry> current = App.ADO.Search(searchComponents, ADO.SearchTypes.Characters, ADO.CharacterForm.Both, connection);

							List<DictionaryEntry> toRemove = new();
							foreach (DictionaryEntry currentEntry in current)
							{
								// Drops search results whose simplified and traditional forms both
								// fall outside the gathered parts.
								if (!decompositions.Contains(currentEntry.SIMPLIFIED) && !decompositions.Contains(currentEntry.TRADITIONAL))
									toRemove.Add(currentEntry);
							}
							foreach (DictionaryEntry removeEntry in toRemove)
								current.Remove(removeEntry);

							if (current?.Count > 0 && decompositions?.Count > 0)
							{
								components = new List<DictionaryEntry>();

								List<DictionaryEntry> intermediary = new List<DictionaryEntry>();

								// Orders the components by decompositions, so the radical comes
								// first, followed by the decomposition characters in their written
								// order.
								foreach (string str in decompositions)
								{
									if (!ChinesePunctuation.Contains(str))
										intermediary.AddRange(current.Where(x => x.Character == str));
								}

								foreach (DictionaryEntry entry in intermediary)
								{
									// Only the first component row gets the joining line of the
									// tree.
									if (!showedSearchLine)
									{
										showedSearchLine = true;
										entry.IsTreeJoinVisible = true;
									}
									entry.GroupName = string.Concat(Localization.Language[App.Language].Component, "s");
									entry.IsComponent = true;
									entry.IsCharacter = true;
									entry.CanSwipe = true;
									components.Add(entry);

								}

								if (components.Count > 0)
								{
									word.IsTreeVisible = App.Settings.DecompositionExpanded;

									DictionaryEntry groupStart = null;
									List<DictionaryEntry> updatedList = new();
									// Merges each run of adjacent rows with the same Character
									// into the first row of that run. This works because
									// intermediary already lists the results for one part
									// together.
									foreach (DictionaryEntry addWord in components)
									{
										if (groupStart != null)
										{
											if (groupStart?.Character == addWord.Character)
											{
												groupStart.List.TryAdd(addWord.DICTIONARY_ID, addWord);
												continue;
											}
										}

										addWord.List.TryAdd(addWord.PINYIN1, addWord);
										updatedList.Add(addWord);
										groupStart = addWord;
									}

									updatedList.ForEach(addWord => toAdd.Add(addWord));
								} else
                                {
									word.IsTreeVisible = false;
								}
							} else
                            {
								word.IsTreeVisible = false;
							}
							// Whichever row is last at this point, the final component or the
							// character itself, loses the bottom tree line. This runs only when
							// some parts were found.
							toAdd[toAdd.Count - 1].IsTreeBottomVisible = false;
						} else
						{
							word.IsTreeVisible = false;
						}
					}
				}

				viewDetails.AddRange(toAdd);

				try
				{
					// The loop has ended, so "word" again refers to the studied word here.
					if (word.Distinct().Count() == 1)
					{
						await AddCharactersFromComponent(currentUuid);

						if (Device.RuntimePlatform == "iOS")
							await Task.Delay(1);

						await AddVariants();
					}

					if (Device.RuntimePlatform == "iOS")
					{
						await Task.Delay(1);

						// In-list rows are added here only on iOS.
						await AddInListEntries(true);

						await Task.Delay(1);
					}

					await AddGrammar();

					AddSource();

					if (Device.RuntimePlatform == "iOS")
						ScrollViewDetails.ClearValue(VisualElement.HeightRequestProperty);
					else
						ActivityIndicator.IsRunning = false;
				}
				finally
				{
					// Closes the owned connection and clears the flag, so the outer finally does
					// not close it a second time.
					if (disposeConnection && connection != null)
					{
						Utils.CloseConnection(connection);
						disposeConnection = false;
					}
				}
			}
			catch (Exception ex)
			{

				// Errors are written to the console and not rethrown. The outer finally still
				// closes an owned connection when the failure happened before the inner try was
				// reached.
				Console.WriteLine("-------------------------------" + ex.ToString());
			}
			finally
			{
				if (disposeConnection && connection != null)
					Utils.CloseConnection(connection);
			}
		}
	}
}
