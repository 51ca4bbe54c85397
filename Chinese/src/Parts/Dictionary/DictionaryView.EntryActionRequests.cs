/*
 * Builds the row views for dictionary search results and handles the actions a user can take on
 * one entry: speaking its pinyin, copying it, changing its favorite state, and opening a word page
 * for the entry or for one of its subwords. Two static data templates create a card layout and a
 * list layout whose child views bind by property name to the bound item. The action handlers read
 * the entry through SearchResult, which forwards to DictionaryEntry, and use WORD directly when it
 * is set. Opening a word page pushes it, then polls m_oData every 50 ms and closes this view once
 * that field becomes non-null.
 */
using System;
using System.Linq;

using Xamarin.Essentials;
using Xamarin.Forms;

using Chinese.Droid;

using Xamarin.Forms.Xaml;
using Chinese.Parts.Classes;

namespace Chinese.Parts.Dictionary {
	[XamlFilePath("Parts/Dictionary/DictionaryView.xaml")]
	public partial class DictionaryView : CustomContentView {

		/// <summary>
		/// When non-null, the favorite and tap actions use this word as is instead of resolving one
		/// from SearchResult. Because the field is typed WordEntry, the "WORD is WordEntry" tests
		/// below are true exactly when it is non-null.
		/// </summary>
		public WordEntry WORD = null;

        /// <summary>
        /// Both accessors go straight to DictionaryEntry, so writes through SearchResult change
        /// that same entry.
        /// </summary>
        public DictionaryEntry SearchResult
		{
			get => DictionaryEntry;
			set => DictionaryEntry = value;
		}

		/// <summary>
		/// Each template is created once and shared by all instances, while its factory builds
		/// fresh views for every item.
		/// </summary>
		internal static readonly DataTemplate CardTemplate = new DataTemplate(CreateCardView);
		internal static readonly DataTemplate ListTemplate = new DataTemplate(CreateListView);

		/// <summary>
		/// The card variant fades the two progress bars through opacity bindings and adds a
		/// transparent bottom spacer that is shown or hidden together with the separator.
		/// </summary>
		static View CreateCardView () {

			Label word = new Label();
			word.SetBinding(Label.FormattedTextProperty, "SimplifiedTraditionalSpans");

			Label definition = new Label { TextType = TextType.Html };
			definition.SetBinding(Label.TextProperty, "HtmlDefinition");

			CheckBox favorite = new CheckBox();
			favorite.SetBinding(CheckBox.IsCheckedProperty, "FAVORITE");

			ProgressBar wordProgress = new ProgressBar();
			wordProgress.SetBinding(ProgressBar.ProgressProperty, "Level");
			wordProgress.SetBinding(ProgressBar.ProgressColorProperty, "ProgressColor");
			wordProgress.SetBinding(VisualElement.OpacityProperty, "WordProgressOpacity");

			ProgressBar pinyinProgress = new ProgressBar();
			pinyinProgress.SetBinding(ProgressBar.ProgressProperty, "PinyinLevel");
			pinyinProgress.SetBinding(VisualElement.OpacityProperty, "PinyinProgressOpacity");

			Image tapIcon = new Image();
			tapIcon.SetBinding(VisualElement.IsVisibleProperty, "IsTapIconVisible");

			Label historyDate = new Label();
			historyDate.SetBinding(Label.TextProperty, "HistoryDate");

			BoxView separator = new BoxView { HeightRequest = 1 };
			separator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");

			BoxView bottomSpace = new BoxView { HeightRequest = 1, Color = Color.Transparent };
			bottomSpace.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");

			// The card wrapper takes its corner radius, margin and background from the item, so
			// one template can render differently shaped rows.
			Xamarin.Forms.PancakeView.PancakeView card = new Xamarin.Forms.PancakeView.PancakeView {
				Content = new StackLayout {
					Children = { word, definition, favorite, wordProgress, pinyinProgress, tapIcon, historyDate, separator, bottomSpace }
				}
			};
			card.SetBinding(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "CornerRadius");
			card.SetBinding(View.MarginProperty, "ItemMargin");
			card.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
			return card;
		}

		/// <summary>
		/// The list variant has no card wrapper and hides the progress bars through IsVisible
		/// instead of opacity.
		/// </summary>
		static View CreateListView () {

			Label word = new Label();
			word.SetBinding(Label.FormattedTextProperty, "SimplifiedTraditionalSpans");

			Label definition = new Label { TextType = TextType.Html };
			definition.SetBinding(Label.TextProperty, "HtmlDefinition");

			CheckBox favorite = new CheckBox();
			favorite.SetBinding(CheckBox.IsCheckedProperty, "FAVORITE");

			ProgressBar wordProgress = new ProgressBar();
			wordProgress.SetBinding(ProgressBar.ProgressProperty, "Level");
			wordProgress.SetBinding(ProgressBar.ProgressColorProperty, "ProgressColor");
			wordProgress.SetBinding(VisualElement.IsVisibleProperty, "IsWordVisible");

			ProgressBar pinyinProgress = new ProgressBar();
			pinyinProgress.SetBinding(ProgressBar.ProgressProperty, "PinyinLevel");
			pinyinProgress.SetBinding(VisualElement.IsVisibleProperty, "IsPinyinProgressVisible");

			Image tapIcon = new Image();
			tapIcon.SetBinding(VisualElement.IsVisibleProperty, "IsTapIconVisible");

			Label historyDate = new Label();
			historyDate.SetBinding(Label.TextProperty, "HistoryDate");

			BoxView separator = new BoxView { HeightRequest = 1 };
			separator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");

			StackLayout layout = new StackLayout {
				Children = { word, definition, favorite, wordProgress, pinyinProgress, tapIcon, historyDate, separator }
			};
			layout.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
			return layout;
		}

		void SpeakRequest () {

            // Each occurrence of the syllable separator directly followed by the pinyin separator
            // becomes a single space before the pinyin is passed to speech.
            Utils.Speak(SearchResult.PinYin.Replace(Config.PinYinSyllableSeparator + Config.PinYinSeparator, " "));
        }

		void CopyRequest () {

			// The clipboard receives three lines: the Word label text, the PinYin label text and
			// the definition text from Item2. A definition longer than 100 characters selects the
			// "Definition copied" message, and a shorter one selects the "Entry definition copied"
			// message.
			Tuple<Word, string> tuple = DictionaryEntry.GetDefinitions(false);
			bool bLong = tuple.Item2.Length > 100;
			Clipboard.SetTextAsync(Word.Text + "\n" + PinYin.Text + "\n" + tuple.Item2);
			ToastHandler.ShowShortToast(Translation.Get(bLong ? "Definition copied to clipboard" : "Entry definition copied to clipboard"));
		}

		void FavoriteRequest () {

			// FAVORITE takes the handler's return value. With WORD set, the lookup uses the word's
			// raw text, its simplified/traditional form, its raw pinyin and its first English
			// sense. Otherwise the entry itself is passed.
			if (WORD != null)
				SearchResult.FAVORITE = WordsHandler.WordHasFavorite(WORD.TextRaw, WORD.SimplifiedTraditional, WORD.PinYinRaw, WORD.EnglishFirst);
			else
				SearchResult.FAVORITE = WordsHandler.IsFavorite(SearchResult);
			// The message depends on the resulting state and on length. For example, a
			// 150-character definition that ends up favorited shows "Definition added to
			// favorites".
			bool bLong = SearchResult.GetDefinitions(false).Item2.Length > 100;
			ToastHandler.ShowShortToast(Translation.Get(SearchResult.FAVORITE ? (bLong ? "Definition added to favorites" : "Entry added to favorites") : (bLong ? "Definition removed from favorites" : "Entry removed from favorites")));
			Settings.IsFavoriteWasModified = true;
		}

		void TapRequest () {

			WordAction();
		}

		void WordAction () {

			// Without WORD, the word is resolved from the entry's fields, and English[0] requires
			// at least one English sense.
			Word word = WORD;
			if (word == null) {
				
				DictionaryEntry dictionaryEntry = SearchResult;				
				word = DictionaryHandler.GetTargetWord(dictionaryEntry.SimplifiedTraditionalWord, dictionaryEntry.PinYin, dictionaryEntry.English[0], dictionaryEntry.English);
			}

			if (word != null) {

				// Only a word with a Parent opens a page; in every other case the tap does
				// nothing.
				if (word.Parent != null) {
                    
                    // The search entry is handed to the page only when WORD is set. Note that the
                    // test reads the field WORD, not the local word.
                    WordPage page = new WordPage {
						Title = Translation.Get(word.PinYin.Word), TabBookHierarchy = WordPage.TabBookHierarchyType.HierarchyWithTitle,
						CurrentWord = word, TabBookTabBar = WordPage.TabBookTabBarType.NoTabBar,
						DictionaryEntry = WORD is WordEntry ? SearchResult : null
					};
                    Handle(page);
                    return;
				}
            }
		}

        void SubwordRequest (string text) {

            // A null result leaves the view unchanged. The page is built the same way as in
            // WordAction.
            Word word = WordsHandler.GetWordFromSubword(this, text);
            if (word != null) {
                
                WordPage page = new WordPage {
                    Title = Translation.Get(word.PinYin.Word), TabBookHierarchy = WordPage.TabBookHierarchyType.HierarchyWithTitle,
                    CurrentWord = word, TabBookTabBar = WordPage.TabBookTabBarType.NoTabBar,
                    DictionaryEntry = WORD is WordEntry ? SearchResult : null
                };
				Handle(page);
                return;
            }
        }

		/// <summary>
		/// Stays null until a result is assigned to it, and Handle waits on that assignment.
		/// </summary>
		object m_oData = null;
		async void Handle(WordPage page) {

			// The field is cleared before pushing so that a value left by an earlier page cannot
			// end the wait immediately.
			m_oData = null;
			CWApplication.PushPage(page);
			await Navigation.PushAsync(page, true);

			// If a result has been sent back :
			while (m_oData == null)
				await System.Threading.Tasks.Task.Delay(50);	// Wait for m_oData asynchroneous state to be given !
			// This line is reached only after m_oData is non-null, so the view closes once a
			// result has arrived.
			Close();                
		}

	}
}
