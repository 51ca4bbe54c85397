/*
 * Provides a modal editor for a study list, for creating one or for editing an existing list's
 * name, group, description and words. The constructor stores the list, its original word text and
 * an optional StudyListView, then BuildUI localizes the labels, fills the fields and adds toolbar
 * actions for existing lists. When a list has a non-empty UUID it is shown locked and cannot be
 * saved. Saving in Handle_Clicked writes the list row first so it has an id; when the word text
 * changed, it rebuilds the study entries on a background task and reports unmatched Chinese
 * tokens. Each completed action pops the modal and refreshes HomePage.DrawView.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using System;
using System.Text;
using Xamarin.Forms.Internals;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Chinese.Classes;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using Chinese.Interfaces;
using Device = Xamarin.Forms.Device;

namespace Chinese.Parts.CharacterDrawing
{
	public partial class StudyListViewEdition : CustomContentView
	{
		/// <summary>
		/// Null while creating a new list; Handle_Clicked creates the object on the first save.
		/// </summary>
		private Parts.Classes.DrawingList drawingList;
		/// <summary>
		/// Word text as received, compared with entryWords at save time to decide whether study
		/// entries are rebuilt.
		/// </summary>
		StringBuilder words;
		/// <summary>
		/// Null when opened through the two shorter constructors; it is only used to reload or pop
		/// the study page after a reset or delete.
		/// </summary>
		private StudyListView studyListView;

		/// <summary>
		/// A new list.
		/// </summary>
		public StudyListViewEdition (CustomNavigationPage np, MainContentPage cp) : this(np, cp, null, null, null)
		{
		}

		/// <summary>
		/// A list edited from the lists' home, with its words one per line.
		/// </summary>
		public StudyListViewEdition (CustomNavigationPage np, MainContentPage cp, Parts.Classes.DrawingList list, StringBuilder characters) : this(np, cp, list, characters, null)
		{
		}

		public StudyListViewEdition (CustomNavigationPage np, MainContentPage cp, Parts.Classes.DrawingList list, StringBuilder characters, StudyListView view)
		{
			// InitializeComponent must run before BuildUI, and ParentContentPage must be set
			// before it, because BuildUI reads both the XAML controls and the parent page.
			this.InitializeComponent();
			this.ParentNavigationPage = np;
			this.ParentContentPage = cp;
			drawingList = list;
			words = characters;
			studyListView = view;
			this.BuildUI();
		}


		void BuildUI()
		{
			if (Device.RuntimePlatform == "Android")
			{
				this.ParentContentPage.IsEditing = true;
			}
			this.ParentContentPage.Appearing += (s, e) =>
			{
				
			};

			if (Device.RuntimePlatform == "Android")
			{
				// Pads the bottom by the system navigation bar height so the buttons are not drawn
				// under it.
				double navigationBarHeight = DependencyService.Get<IPlatformSpecific>().BottomNavifationBarHeight();
				this.Padding = new Thickness(0, 0, 0, navigationBarHeight);
				GridContent.Padding = new Thickness(0, 0, 0, 0);

				this.MainSeparator.IsLight = false;
				this.MainSeparator.IsVisible = false;
				this.ButtonSeparator.IsVisible = false;

				TabView.CornerRadius = 0;
				
				// Tablet side margins depend on orientation at build time: 200 on each side in
				// landscape (width greater than height), 100 in portrait.
				if (Utils.IsTablet())
				{
					if (HomePage.Instance.Width > HomePage.Instance.Height)
					{
						this.GridContent.Margin = new Thickness(200, 0, 200, 0);
					}
					else
					{
						this.GridContent.Margin = new Thickness(100, 0, 100, 0);
					}
				}
			}

			// Segment order matters: index 0 shows the information grid and index 1 the words grid
			// in TabView_SelectionChanged.
			List<SfSegmentItem> sources = new List<SfSegmentItem>
				{
					new SfSegmentItem { Text = Localization.Language[App.Language].Informations.ToUpper(), FontAttributes = FontAttributes.Bold},
					new SfSegmentItem { Text = Localization.Language[App.Language].Words.ToUpper(), FontAttributes = FontAttributes.Bold},
				};
			TabView.ItemsSource = new ObservableCollection<SfSegmentItem>(sources);

			tbListName.Text = Localization.Language[App.Language].ListLabel;
			tbGroupName.Text = Localization.Language[App.Language].ListGroup;
			tbDescription.Text = Localization.Language[App.Language].ListDescription;
			tbListCreation.Text = Localization.Language[App.Language].CreationDate;
			tbListUpdate.Text = Localization.Language[App.Language].UpdateDate;

			tbWordEdition1.Text = Localization.Language[App.Language].ListWords1;
			tbWordEdition2.Text = Localization.Language[App.Language].ListWords2;

			buttonOK.Text = "  " + Localization.Language[App.Language].Save + "  ";
			buttonCancel.Text = "  " + Localization.Language[App.Language].Cancel + "  ";
			
			if (drawingList != null)
			{
				// Event names are always built from the French labels, whatever App.Language is,
				// so every language reports under the same name.
				Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : Édition d'une liste", null);
			}
			else
			{
				Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : Nouvelle liste", null);
			}

			if (drawingList != null)
			{


				entryListName.Text = drawingList.NAME;
					entryGroupeName.Text = drawingList.GROUP_NAME;
					entryDescription.Text = drawingList.DESCRIPTION;
					// Dates are stored as ticks; a zero creation date takes the update date so the
					// field does not show the DateTime minimum.
					if(drawingList.DATE_CREATION == 0)
						drawingList.DATE_CREATION = drawingList.DATE_UPDATE;
				entryListCreation.Text = new DateTime(drawingList.DATE_CREATION).ToShortDateString();
				entryListUpdate.Text = new DateTime(drawingList.DATE_UPDATE).ToShortDateString();
				
				// A non-empty UUID marks a protected list: every input becomes read-only, Save is
				// disabled and the lock banner is shown.
				if (!string.IsNullOrEmpty(drawingList.UUID))
				{
					GridLock.IsVisible = true;
					LabelLock.Text = Localization.Language[App.Language].ListProtected;
					entryListName.IsReadOnly = true;
					entryGroupeName.IsReadOnly = true;
					entryDescription.IsReadOnly = true;
					entryWords.IsReadOnly = true;
					this.buttonOK.IsEnabled = false;
				}

			}
			else
			{
				entryListCreation.Text = DateTime.Today.ToShortDateString();
				entryListUpdate.Text = DateTime.Today.ToShortDateString();
			}

			if (drawingList != null)
			{
				if (!string.IsNullOrEmpty(drawingList.UUID?.Trim()))
				{
					// The unlock action is offered only for protected lists; the icon argument is
					// passed only on platforms other than iOS.
					this.ParentContentPage.ToolbarItems.Add(new ToolbarItem(Utils.Device.OnPlatform("unlock", "unlock", "unlock"), Utils.Device.OS != Utils.TargetPlatform.iOS ? "unlock" : null, Unlock));

				}
				this.ParentContentPage.ToolbarItems.Add(new ToolbarItem(Utils.Device.OnPlatform("duplicate", "duplicate", "duplicate"), Utils.Device.OS != Utils.TargetPlatform.iOS ? "duplicate" : null, Duplicate));
				this.ParentContentPage.ToolbarItems.Add(new ToolbarItem(Utils.Device.OnPlatform("updatelist", "refresh", "refresh"), Utils.Device.OS != Utils.TargetPlatform.iOS ? "refresh" : null, ResetProgress));

				// These actions exist only for a stored list; a new list gets no toolbar items.
				this.ParentContentPage.ToolbarItems.Add(new ToolbarItem(Utils.Device.OnPlatform("trash", "trash", "trash"), Utils.Device.OS != Utils.TargetPlatform.iOS ? "trash" : null, async () =>
				 {
					 await DeleteList();
				}));
				
			}
			GridSafeArea.IsVisible = true;

			Device.BeginInvokeOnMainThread(() =>
			{
				if (words != null)
				{
					// Line breaks are flattened to spaces for display, e.g. "你\r\n好" becomes "你
					// 好"; the single pass of the double-space replacement leaves "a   b" as "a
					// b", which saving tolerates because empty tokens are dropped.
					this.entryWords.Text = words.ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("  ", " ");
				}
			});
		}

		/// <summary>
		/// Delete a list.
		/// </summary>
		async Task DeleteList()
		{
			string listDetailDelete = Localization.Language[App.Language].DeleteList;
			// The sheet's result is compared with the localized delete label, so any other choice,
			// including cancel, does nothing.
			string actionResult = await Utils.DisplayCustomActionSheet(this.ParentContentPage, drawingList.NAME, Localization.Language[App.Language].Cancel, listDetailDelete, "\uF2ED");
			if (actionResult == listDetailDelete)
			{
				App.ADO.DeleteDrawingList(drawingList.LIST_ID);
				await this.Navigation.PopModalAsync(true);
				// On phones or a narrow split view, the study page behind this modal is popped as
				// well; on a wide tablet, the detail pane is cleared instead, and only when a
				// study page was supplied.
				if (Device.Idiom != TargetIdiom.Tablet || (App.IsSplitView && !App.IsWideSplitView))
				{
					Utils.Forget(HomePage.DrawView.LoadLists());
					this.studyListView?.Navigation.PopAsync();
				}
				else if (this.studyListView != null)
				{
					Utils.Forget(HomePage.DrawView.LoadLists());
					HomePage.DrawView.SetEmptyDetail();
				}
			}
		}
		
		/// <summary>
		/// Reset progress for the list.
		/// </summary>
		async void ResetProgress()
		{
			string listDetailReset = Localization.Language[App.Language].ResetProgression;
			string actionResult = await Utils.DisplayCustomActionSheet(this.ParentContentPage, drawingList.NAME, Localization.Language[App.Language].Cancel, listDetailReset, "\uF2F9");
			if (actionResult == listDetailReset)
			{
				// After the scores are reset, the open study page reloads its words, then the home
				// view's progress is updated.
				App.ADO.ResetScores(drawingList);
				if(this.studyListView != null)
				{
					await this.studyListView.LoadWords();
				}
				await HomePage.DrawView.UpdateProgress();
			}
		}

		/// <summary>
		/// Handle_s the clicked
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">The EventArgs</param>
		async void Handle_Clicked(object sender, System.EventArgs e)
		{
			// Shared click handler for the Save and Cancel buttons.
			Xamarin.Forms.Button button = sender as Xamarin.Forms.Button;
			if (button == null)
			{
				return;
			}
			else if (button == this.buttonOK)
			{
				bool newList = false;
				// Locks every input and both buttons while saving, so a second tap cannot start
				// another save.
				this.entryListName.IsReadOnly = true;
				this.entryGroupeName.IsReadOnly = true;
				this.entryDescription.IsReadOnly = true;
				this.entryWords.IsReadOnly = true;
				this.buttonOK.IsEnabled = false;
				this.buttonCancel.IsEnabled = false;
				this.ProgressBar.IsVisible = true;
				if (drawingList == null)
				{
					drawingList = new Parts.Classes.DrawingList();
				}

				drawingList.NAME = entryListName.Text;
				drawingList.GROUP_NAME = entryGroupeName.Text ?? "";
				drawingList.DESCRIPTION = entryDescription.Text ?? "";
				drawingList.DATE_UPDATE = DateTime.Today.Ticks;

				// A blank or whitespace-only group falls back to the localized Miscellaneous
				// group.
				if (string.IsNullOrEmpty(drawingList.GROUP_NAME?.Trim()))
				{
					drawingList.GROUP_NAME = Localization.Language[App.Language].Miscellaneous;
				}

				// LIST_ID 0 means the row is not stored yet; the id returned by the insert must be
				// set before study entries are added under it.
				if (drawingList.LIST_ID == 0)
				{
					newList = true;
					drawingList.STUDY = true;
					drawingList.DATE_CREATION = DateTime.Today.Ticks;
					drawingList.LIST_ID = App.ADO.InsertDrawingLists(drawingList);
				}
				else
				{
					App.ADO.UpdateDrawingLists(drawingList);
				}
				entryListCreation.Text = new DateTime(drawingList.DATE_CREATION).ToShortDateString();
				entryListUpdate.Text = new DateTime(drawingList.DATE_UPDATE).ToShortDateString();

				if (string.IsNullOrEmpty(entryWords.Text))
				{
					entryWords.Text = "";
				}
				// Parentheses, spaces and tabs all become separators, e.g. "你好 (nǐ hǎo)\t谢谢"
				// yields the tokens 你好, nǐ, hǎo and 谢谢.
				StringBuilder word = new StringBuilder(entryWords.Text.Replace("(", " ").Replace(")", " ").Replace(" ", "\r\n").Replace("\t", "\r\n"));
				string[] parts = word.ToString().Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
				int index = 0;
				// Progress denominator: the number of distinct non-blank tokens, 4 in the example
				// above.
				int count = parts.ToList().Where(x => !string.IsNullOrEmpty(x?.Trim())).Distinct().ToList().Count();
				List<string> notFound = new List<string>();
				string section = "";
				int countSucceeded = 0;
				if (entryWords.Text != null)
				{
					// Entries are rebuilt only when the text differs from the original words; for
					// a new list words is null, so the comparison always succeeds.
					if (entryWords.Text != words?.ToString())
					{
						await Task.Run(() =>
						{
							// Existing entries for the list are cleared first, then each token is
							// checked and added over one connection that is closed after the loop.
							App.ADO.ClearDrawingStudy(drawingList.LIST_ID, "", true);
							var connection = ADO.GetConnection(false);
							Regex chineseRegex = new Regex(Utils.ChineseRegex);
							foreach (var s in parts)
							{
								if (!string.IsNullOrEmpty(s.Trim()))
								{
									bool found = false;
									try
									{
										found = App.ADO.CheckAddDrawingStudy(drawingList.LIST_ID, s, section, connection);
									}
									catch { }
									if (!found)
									{
										// Every character that is not Chinese is stripped from a
										// token before it is reported, so only the Chinese part of
										// an unmatched token appears in the alert. Tokens without
										// Chinese characters (pinyin notes) are never listed.
										string str = chineseRegex.Replace(s.Replace(" ", ""), string.Empty);
										if (!string.IsNullOrEmpty(str?.Trim()))
										{
											if (!notFound.Contains(str?.Trim()))
											{
												notFound.Add(str.Trim());
											}
										}
									}
									else
									{
										// Counts matched tokens, duplicates included.
										countSucceeded++;
									}
								}

								// Progress is set on the main thread because this loop runs on a
								// worker thread.
								Device.BeginInvokeOnMainThread(() =>
								{
									this.ProgressBar.Progress = (index + 1.0) / (count * 1.0);
								});
								index++;
							}
							Utils.CloseConnection(connection);
						});
						if (notFound.Count > 0)
						{
							string notFoundChar = "";
							foreach (string character in notFound)
							{
								if (!string.IsNullOrEmpty(character))
								{
									// Unmatched tokens are joined with ", ", capped at 200
									// characters plus "..."; the title shows the number of
									// distinct unmatched entries.
									notFoundChar += (!string.IsNullOrEmpty(notFoundChar) ? ", " : "") + character;
								}
							}

							if (notFoundChar.Length > 200)
							{
								notFoundChar = notFoundChar.Substring(0, 200) + "...";
							}
							await this.ParentContentPage.DisplayAlert(Localization.Language[App.Language].NotFound + " (" + notFound.Count + ")", notFoundChar, "OK");
						}
					}
				}
				// Set on the in-memory list after the database writes, for the list views
				// refreshed below.
				drawingList.ENTRY_COUNT = countSucceeded;
				if (HomePage.DrawView != null)
				{
					await HomePage.DrawView.UpdateMessages();
				}
				// An edited list updates its existing row on the home view; a new list makes the
				// home view reload all lists, passing the new one.
				if (!newList)
				{
					if (HomePage.DrawView != null)
					{
						await HomePage.DrawView.SetListViewEntry(false, drawingList, true);
					}
				}
				else
				{
					if (HomePage.DrawView != null)
					{
						await HomePage.DrawView.LoadLists(drawingList);
					}
				}
				await this.Navigation.PopModalAsync(true);
			}
			else if (button == this.buttonCancel)
			{
				// Cancel saves nothing; CloseOK is set before popping, as in Unlock and Duplicate.
				this.CloseOK = true;
				await this.Navigation.PopModalAsync(true);
			}
		}

		/// <summary>
		/// Unlock a list detail.
		/// </summary>
		async void Unlock()
		{
			string listDetailReset = Localization.Language[App.Language].ListEditable;
			// The confirmation text joins the list name with two explanatory labels, separated by
			// blank lines.
			string actionResult = await Utils.DisplayCustomActionSheet(this.ParentContentPage, drawingList.NAME + "\r\n\r\n" + Localization.Label.ListDuplicateEditableMessage2 + "\r\n\r\n" + Localization.Label.ListDuplicateEditableMessage, Localization.Language[App.Language].Cancel, listDetailReset, "\uF09C");
			if (actionResult == listDetailReset)
			{
				this.buttonOK.IsEnabled = false;
				// The UUID is cleared on the object before it is passed to
				// MakeEditableDrawingList, and Save stays disabled while the modal closes.
				drawingList.UUID = null;
				App.ADO.MakeEditableDrawingList(drawingList);
				if (HomePage.DrawView != null)
				{
					await HomePage.DrawView.LoadLists(drawingList);
				}
				this.CloseOK = true;
				await this.Navigation.PopModalAsync(true);
			}
		}

		/// <summary>
		/// Duplicate a list detail
		/// </summary>
		async void Duplicate()
		{
			string listDetailReset = Localization.Language[App.Language].ListDuplicate;
			string message = drawingList.NAME;
			// A protected list gets an extra note in the confirmation text.
			if (!string.IsNullOrEmpty(drawingList.UUID?.Trim()))
			{
				message += "\r\n\r\n" + Localization.Label.ListDuplicateEditableMessage3;
			}
			string actionResult = await Utils.DisplayCustomActionSheet(this.ParentContentPage, message, Localization.Language[App.Language].Cancel, listDetailReset, "\uF0C5");
			if (actionResult == listDetailReset)
			{
				this.buttonOK.IsEnabled = false;
				// The same object is turned into the copy: UUID cleared, name suffixed (e.g. "HSK
				// 1" becomes "HSK 1 - " plus the copy label), and LIST_ID replaced by the id
				// DuplicateDrawingLists returns.
				drawingList.UUID = null;
				drawingList.NAME += " - " + Localization.Label.ListCopy;
				drawingList.LIST_ID = App.ADO.DuplicateDrawingLists(drawingList);
				if (HomePage.DrawView != null)
				{
					await HomePage.DrawView.LoadLists(drawingList);
				}
				this.CloseOK = true;
				await this.Navigation.PopModalAsync(true);
			}
		}

		void Handle_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
		{
			Xamarin.Forms.Entry entry = sender as Xamarin.Forms.Entry;
			if (entry == null)
			{
				return;
			}
			else if (entry == this.entryListName)
			{
				// Save is enabled only while the name is non-empty; a name of only spaces still
				// enables it.
				if(string.IsNullOrEmpty(entry.Text))
				{
					this.buttonOK.IsEnabled = false;
				}
				else
				{
					this.buttonOK.IsEnabled = true;
				}
			}
		}


		/// <summary>
		/// Handle_s the focused
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">The FocusEventArgs</param>
		void Handle_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
		{
		}


		/// <summary>
		/// Handle_s the unfocused
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">The FocusEventArgs</param>
		void Handle_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
		{
		}

		/// <summary>
		/// Tabs the view_ selection changed
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">The SelectionChangedEventArgs</param>
		void TabView_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
		{
			// Index 0 shows the information fields; any other index shows the words editor.
			if (TabView.SelectedIndex == 0)
			{
				GridInformations.IsVisible = true;
				GridCharacters.IsVisible = false;
			}
			else
			{
				GridInformations.IsVisible = false;
				GridCharacters.IsVisible = true;
			}
		}


		/// <summary>
		/// Raises the size changed event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
		void StudyListViewEdition_OnSizeChanged(object sender, System.EventArgs e)
		{
			// Layout is forced on the main thread after each size change so the tablet margins and
			// grids are measured again.
			Xamarin.Forms.Device.BeginInvokeOnMainThread(this.ForceLayout);
		}

		void ScrollView_OnScrolled(object sender, ScrolledEventArgs e)
		{
			// The top separator appears only once the content is scrolled down and hides again at
			// the top.
			if (e.ScrollY > 0)
			{
				this.MainSeparator.IsVisible = true;
			}
			else
			{
				this.MainSeparator.IsVisible = false;
			}

		}

	}
}
