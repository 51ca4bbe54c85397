/*
 * The code behind a word detail page: the constructor loads the XAML, attaches a fresh view model
 * and turns on iOS safe-area insets. The tab handler highlights a tab when moving forward and
 * unhighlights it when moving back. On reaching a tab past index 1, it fetches stroke data for the
 * current word once. LoadComponents runs in two passes over the word's part rows. The radical pass
 * builds the radical row and an empty component row, and the component pass fills that row, so the
 * radical pass must run first. After each await, a uuid comparison drops the work if another word
 * has become current.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WordDetailsView : MainContentPage
    {
        public WordDetailsView()
        {
            InitializeComponent();
            BindingContext = new WordDetailViewModel();
            // Pads the page inside the iOS safe area. The call has no effect on other platforms.
            On<iOS>().SetUseSafeArea(true);
        }

        // From WordDetailsView.SwipeAndFavorites.cs: a tab handler of another design (HanziWriter,
        // SelectionChangedEventArgs.NewIndex/PreviousIndex, CHARACTER_REFERENCE_DEFINITION).
        async void TabView_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            // Equal indexes count as forward, so reselecting the same tab highlights it again.
            if (e.NewIndex >= e.PreviousIndex)
            {
                TabView?.HighlightTab();
                if (TabView.SelectedIndex > 1)
                {
                    // The null check makes the fetch happen only once per loaded word. A null
                    // mainEntry gives false, so nothing is fetched.
                    if (characterStrokes == null && (mainEntry?.CHARACTER_REFERENCE_DEFINITION ?? false))
                    {
                        // If Init returns false, characterStrokes stays null and the next forward
                        // selection tries again.
                        if (!string.IsNullOrEmpty(word) && await HanziWriter.Init())
                        {
                            characterStrokes = await HanziWriter.CharacterStrokes(word);
                            DelayedSpeedRangeSliderDragCompleted();
                        }
                    }
                }
            }
            else
            {
                TabView?.UnHighlightTab();
            }
        }

        // From WordDetailsView.ExamplesTab.cs: components read from a `parts` table of another
        // design (ComponentParts, Settings.InvertSimplifiedTraditional); unused.
		#region "LoadComponents"

		private async Task LoadComponents(bool loadComponents, SQLiteConnection connection, string uuid)
		{
			// Marks whether this method owns the connection. Only a connection opened here is
			// closed in finally.
			bool useLocalConnection = false;
			if (connection == null)
			{
				connection = Chinese.Classes.ADO.GetConnection(false);
				useLocalConnection = true;
			}

			string radicals = "";
			string components = "";

			try
			{
				// Creates only the study map that the current pass writes to.
				if (!loadComponents && radicalStudies == null)
					radicalStudies = new ConcurrentDictionary<string, string>();
				else if (loadComponents && componentsStudies == null)
					componentsStudies = new ConcurrentDictionary<string, string>();

				// A different uuid means another word was loaded while this call waited, so the
				// results would be stale.
				if (currentUuid != uuid)
					return;

				List<Classes.DictionaryEntry> list = new List<Classes.DictionaryEntry>();
				// IsTraditional receives the negated setting and IsSimplified receives the setting
				// as is. IsRadical is 1 for the radical pass and 0 for the component pass.
				await Task.Run(() => list = connection.Query<Classes.DictionaryEntry>("SELECT *, parts.PART as Character, 0 as IS_EXAMPLE FROM parts" +
					" LEFT JOIN dictionary ON dictionary.DICTIONARY_ID = parts.DICTIONARY_ID AND dictionary.IS_TRADITIONAL = @IsTraditional" +
					" WHERE dictionary.IS_SIMPLIFIED = @IsSimplified AND dictionary.IS_RADICAL = @IsRadical AND WORD = @Word ORDER BY parts.ID",
					!App.Settings.InvertSimplifiedTraditional, App.Settings.InvertSimplifiedTraditional, loadComponents ? 0 : 1, word));

				if (currentUuid != uuid)
					return;


				// Keys are "PINYIN2|character" and the values are unused, so the dictionaries act
				// as sets. A character with two readings is appended twice.
				Dictionary<string, Classes.DictionaryEntry> radicalsDic = new Dictionary<string, Classes.DictionaryEntry>();
				Dictionary<string, Classes.DictionaryEntry> componentsDic = new Dictionary<string, Classes.DictionaryEntry>();
				foreach (Classes.DictionaryEntry dic in list)
				{
					if (!loadComponents)
					{
						if (dic.IsRadical)
						{
							if (!dic.IsTraditional && dic.IsRadical && !string.IsNullOrEmpty(dic.SIMPLIFIED?.Trim()) && !radicalsDic.ContainsKey(dic.PINYIN2 + "|" + dic.SIMPLIFIED))
							{
								radicals += dic.SIMPLIFIED;
								radicalStudies.TryAdd(dic.SIMPLIFIED, dic.STUDY_ID);
								radicalsDic.Add(dic.PINYIN2 + "|" + dic.SIMPLIFIED, null);
							}
							if (dic.IsTraditional && !string.IsNullOrEmpty(dic.TRADITIONAL?.Trim()) && !radicalsDic.ContainsKey(dic.PINYIN2 + "|" + dic.TRADITIONAL))
							{
								radicals += dic.TRADITIONAL;
								radicalStudies.TryAdd(dic.TRADITIONAL, dic.STUDY_ID);
								radicalsDic.Add(dic.PINYIN2 + "|" + dic.TRADITIONAL, null);
							}
							// Also maps the part character itself, so a lookup by either form
							// finds the study id.
							radicalStudies.TryAdd(dic.Character, dic.STUDY_ID);
						}
					}
					else if (!dic.IsRadical)
					{
						if (!dic.IsTraditional && !string.IsNullOrEmpty(dic.SIMPLIFIED?.Trim()) && !componentsDic.ContainsKey(dic.PINYIN2 + "|" + dic.SIMPLIFIED))
						{
							components += dic.SIMPLIFIED;
							componentsStudies.TryAdd(dic.SIMPLIFIED, dic.STUDY_ID);
							componentsDic.Add(dic.PINYIN2 + "|" + dic.SIMPLIFIED, null);
						}
						if (dic.IsTraditional && !string.IsNullOrEmpty(dic.TRADITIONAL?.Trim()) && !componentsDic.ContainsKey(dic.PINYIN2 + "|" + dic.TRADITIONAL))
						{
							components += dic.TRADITIONAL;
							componentsStudies.TryAdd(dic.TRADITIONAL, dic.STUDY_ID);
							componentsDic.Add(dic.PINYIN2 + "|" + dic.TRADITIONAL, null);
						}
					}
				}

				if (currentUuid != uuid)
					return;

				if (loadComponents)
				{
					await Task.Run(() => _ = ComponentParts.GetComponentParts(components));
					// Removes characters already shown as radicals. For example, components "口木"
					// with radicals "木" become "口".
					if (radicalsInList?.Radicals != null)
						foreach (char c in radicalsInList.Radicals)
							components = components.Replace(c.ToString(), "");

					componentsInList.Components = components;
					componentsInList.IsComponentsLoading = false;
					componentsInList.ComponentsLoaded = true;

					// The more/less button is enabled only when the list is longer than
					// RadicalComponentMax.
					if (components.Length > componentsInList.RadicalComponentMax)
						componentsInList.IsComponentsButtonEnabled = true;

					if (components.Length > 0)
						componentsInList.IsComponentsTextVisible = true;

					// A late word change marks the row as not loaded, so its filled-in text is not
					// treated as final.
					if (currentUuid != uuid)
					{
						componentsInList.ComponentsLoaded = false;
						return;
					}

					componentsInList.NotifyPropertyChanged("RadicalComponentLabel");

					// Scrolls to the current offset without animation, leaving the visible
					// position unchanged.
					double scroll = ScrollViewDetails.ScrollY;
					Utils.Forget(ScrollViewDetails.ScrollToAsync(0, scroll, false));
				}

				Color background = (Color)Application.Current.Resources[Device.RuntimePlatform == "iOS" && (showClose || isModal) ? "modalBackgroundColor" : "backgroundColor"];

				if (!loadComponents)
				{
					if (radicalsDic.Count > 0)
					{
						List<string> radicalsKeys = radicalsDic.Keys.ToList();
						// Keys begin with pinyin, so they sort by reading first: "kou3|口" comes
						// before "mu4|木".
						radicalsKeys.Sort((x, y) => string.Compare(x, y));
						// Keeps the text after the last '|', removes repeats, then deletes every
						// occurrence of the word's first character. For word "林" and keys "mu4|木",
						// the result is "木".
						radicals = string.Join("", radicalsKeys.Select(x =>
						{
							string[] r = x.Split('|');
							return r[r.Length - 1];
						})
						.Distinct()).Replace(word.Distinct().ToList()[0].ToString(), "");
						if (radicals.Length > 0)
						{
							radicalsInList = new Classes.DictionaryEntry()
							{
								IsRadicals = true,
								Radicals = radicals,
								IsCharacters = true,
								CharactersAction = CharactersAction,
								CharactersMoreLessAction = CharacterMoreLessAction,
								ModalBackgroundColor = background,
								CanLock = true
							};
							// The radical row is added only when characters remain after
							// filtering.
							viewDetails.Add(radicalsInList);
						}
					}

					// In this pass, components is still empty. The row is a placeholder that a
					// later call with loadComponents true fills in.
					componentsInList = new Classes.DictionaryEntry()
					{
						ComponentsLoaded = false,
						IsComponents = true,
						Components = components,
						IsCharacters = true,
						CharactersAction = CharactersAction,
						CharactersMoreLessAction = CharacterMoreLessAction,
						ModalBackgroundColor = background,
						CanLock = true
					};

					viewDetails.Add(componentsInList);
				}
			}
			catch (Exception e)
			{
				// Exceptions are written to the console and swallowed, so the caller's await
				// completes normally.
				Console.WriteLine("----------------------------" + e);
			}
			finally
			{
				if (useLocalConnection && connection != null)
					Utils.CloseConnection(connection);
			}
		}
		#endregion

    }
}
