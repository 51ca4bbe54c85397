/*
 * Shows a searchable list of grammar points grouped by HSK level, and speaks an entry's Chinese
 * example when it is tapped. The constructor sets up sorting, grouping and the platform layout.
 * The grammar rows are loaded only when the parent page first appears: they are queried off the UI
 * thread, their punctuation is normalised, and they are bound to the list. Typing in the search
 * bar installs a filter on the list's data source that tests the structure, pinyin, English and
 * French fields.
 */
using Chinese.Classes;
using Chinese.Parts.Classes;
using Chinese.Parts.Reference.Classes;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Reference
{
    public partial class HskView : CustomContentView
    {
        /// <summary>
        /// Set on the parent page's first Appearing event, so the tracking event and the load run
        /// once even though the page can appear many times.
        /// </summary>
        bool loadedOnce = false;

        #region CONSTRUCTORS
        /// <summary>
        /// ParentContentPage must be set before BuildUI, because BuildUI subscribes to its
        /// Appearing event.
        /// </summary>
        public HskView(CustomNavigationPage np, MainContentPage cp)
        {
            InitializeComponent();
            ParentNavigationPage = np;
            ParentContentPage = cp;
            BuildUI();
        }

        #endregion CONTSTURCTORS

        #region METHODS

        /// <summary>
        ///  Construction des touches de l'écran
        /// </summary>
        void BuildUI()
        {
            searchBar.Placeholder = Localization.Language[App.Language].Search;

            //Pour le regroupement par sections
            listViewGrammar.DataSource.SortDescriptors.Add(new Syncfusion.DataSource.SortDescriptor("STRUCTURE_PINYIN", Syncfusion.DataSource.ListSortDirection.Ascending));
            // Rows are grouped by the GroupName built in LoadGrammar, so each HSK level becomes a
            // section, and the sort descriptor above orders rows by structure pinyin.
            listViewGrammar.DataSource.GroupDescriptors.Add(new Syncfusion.DataSource.GroupDescriptor()
            {
                PropertyName = "GroupName",
            });

            listViewGrammar.ItemGenerator = new ItemGeneratorExt(listViewGrammar) { Items = false };

            if (Device.RuntimePlatform == Device.iOS)
            {
                GridGrammar.Padding = new Thickness(8, 0, 8, 0);
            }
            else
            {
                // On platforms other than iOS, the search area background follows the theme: the
                // resource colour in dark theme, white otherwise.
                gridSearch.BackgroundColor = App.IsDarkTheme ? (Color)Application.Current.Resources["modalBackgroundColor"] : Color.FromHex("#FFFFFF");
                if (Utils.IsTablet())
                {
                    // The margin is chosen once, from the orientation at build time. A landscape
                    // tablet gets 200 units on each side and a portrait one gets none; nothing
                    // here recomputes it on rotation.
                    if (HomePage.Instance.Width > HomePage.Instance.Height)
                    {
                        GridGrammar.Margin = new Thickness(200, 0, 200, 0);
                    }
                    else
                    {
                        GridGrammar.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }

            //Tracking
            ParentContentPage.Appearing += async delegate
            {
                if (!loadedOnce)
                {
                    // Set before the await, so an Appearing event raised while loading does not
                    // start a second load.
                    loadedOnce = true;
                    // The event name always uses the French label, whatever the app language,
                    // followed by the page title.
                    Microsoft.AppCenter.Analytics.Analytics.TrackEvent($"{Localization.Language[Languages.French].Tables} : {ParentContentPage.Title}");
                    await LoadGrammar();
                }
            };
        }

        /// <summary>
        /// Chargement la liste des points grammaticaux
        /// </summary>
        /// <returns></returns>
        async Task LoadGrammar()
        {
            //Grammaire
            ObservableCollection<DictionaryEntry> viewGrammar = new ObservableCollection<DictionaryEntry>();
            // The connection is closed in the finally block even when the search or the row
            // building throws.
            SQLite.SQLiteConnection connection = ADO.GetConnection(false);
            try
            {
                List<DictionaryEntry> grammarPoints = null;
                // The database search runs on a worker thread; the rows are processed and bound
                // after the await.
                await Task.Run(() =>
                {
                    grammarPoints = App.ADO.Search("", ADO.SearchTypes.Grammar, ADO.CharacterForm.Both, connection);
                });

                // A null or empty result leaves viewGrammar empty, but the list is still bound and
                // the spinner hidden.
                if (grammarPoints?.Count > 0)
                {
                    foreach (DictionaryEntry c in grammarPoints)
                    {
                        if (c != null)
                        {
                            // The ideographic enumeration comma becomes a comma, and spaces just
                            // inside parentheses are removed. A null value becomes empty.
                            string pin = c.STRUCTURE_PINYIN?.Trim().Replace("、", ",").Replace("( ", "(").Replace(" )", ")") ?? "";
                            // The three structure parts are joined with §, and the example below
                            // uses the same separator.
                            string struc = $"{c.STRUCTURE}§{pin}§{c.STRUCTURE_ENGLISH}";

                            // ASCII full stops become ideographic ones and any doubled stop is
                            // collapsed, so "你好." becomes "你好。". "你好" gets "。" appended by the
                            // check below.
                            string chinois = c.CHINESE?.Trim().Replace(".", "。").Replace("。。","。") ?? "";
                            // An empty Chinese value ends up as just "。".
                            if (!chinois.EndsWith("？") && !chinois.EndsWith("。") && !chinois.EndsWith("！"))
                            {
                                chinois += "。";
                            }
                            string pinyin = c.PINYIN?.Trim().Replace("、", ",").Replace("。", ".").Replace("( ", "(").Replace(" )", ")") ?? "";
                            // Pinyin and English accept either a full-width or an ASCII ending
                            // mark; anything else gets an ASCII full stop, so "Ni hao" becomes "Ni
                            // hao.".
                            if (!pinyin.EndsWith("？") && !pinyin.EndsWith("?") && !pinyin.EndsWith(".") && !pinyin.EndsWith("！") && !pinyin.EndsWith("!"))
                            {
                                pinyin += ".";
                            }
                            string english = c.ENGLISH?.Trim() ?? "";
                            if (!english.EndsWith("？") && !english.EndsWith("?") && !english.EndsWith(".") && !english.EndsWith("！") && !english.EndsWith("!"))
                            {
                                english += ".";
                            }
                            string traduc = $"{chinois}§{pinyin}§{english}";

                            // Each row gets a new Guid for its Uid. GroupName takes the level text
                            // before the first dot: "3.2" gives "HSK 3", while a null level gives
                            // "HSK " with nothing after it. Full-width commas in the example
                            // become ", ".
                            viewGrammar.Add(new DictionaryEntry()
                            {
                                Uid = Guid.NewGuid().ToString(),
                                GroupName = $"HSK {c.STRUCTURE_LEVEL?.Split('.')[0]}",
                                IsGrammar = true,
                                Character = Localization.Language[App.Language].Grammar,
                                ShowGrammarLevel = false,
                                Grammar = struc,
                                CharacterComplete = traduc.Replace("，", ", "),
                                STRUCTURE = c.STRUCTURE,
                                STRUCTURE_PINYIN = c.STRUCTURE_PINYIN,
                                STRUCTURE_ENGLISH = c.STRUCTURE_ENGLISH,
                                STRUCTURE_FRENCH = c.STRUCTURE_FRENCH,
                                CHINESE = c.CHINESE,
                            });
                        }
                    }
                }
                // If an exception is thrown, these lines are skipped and the activity indicator
                // stays visible.
                listViewGrammar.ItemsSource = viewGrammar;
                ActivityIndicator.IsVisible = false;
            }
            finally
            {
                connection?.CloseConnection();
            }
        }

        #endregion METHODS

        #region EVENT HANDLER

        /// <summary>
        /// Lecture de l'exemple sélectionné
        /// </summary>
        void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Only DictionaryEntry items are spoken, and any current audio is stopped first.
            if (e.ItemData is DictionaryEntry dic)
            {
                DependencyService.Get<Interfaces.IAudioPlayer>().Stop();
                DependencyService.Get<Interfaces.ITextToSpeech>().Speak(dic.CHINESE);
            }
        }

        /// <summary>
        /// Lorsque l'un change le texte, on recherche les textes qui peuvent
        /// contenir cette chaine de caractères 
        /// </summary>
        void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            Search();
        }

        /// <summary>
        /// Perte du focus de la recherche
        /// </summary>
        void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            //Si on a rien saisi on cache la touche Cancel
            if (string.IsNullOrEmpty(searchBar.Text))
            {
                // Invoked with a null check, since HideCancelButton may be unset.
                searchBar.HideCancelButton?.Invoke();
            }
        }

        /// <summary>
        /// Recherche
        /// </summary>
        void Search()
        {
            // Trimmed and lower-cased once, then captured by the filter; null or blank text clears
            // the filter instead.
            string strSearch = searchBar.Text?.Trim().ToLower();

            if (!string.IsNullOrEmpty(strSearch))
            {
                listViewGrammar.DataSource.Filter = (peo) =>
                {
                    if (peo is DictionaryEntry dic)
                    {
                        // Each test is a case-insensitive substring match, and the first field
                        // that contains the text accepts the item.
                        if (dic.STRUCTURE?.IndexOf(strSearch, StringComparison.InvariantCultureIgnoreCase) > -1)
                        {
                            return true;
                        }
                        // The search text is converted with ChineseToPinyin.Pinyin before
                        // matching, and that conversion runs again for every item tested.
                        if (dic.STRUCTURE_PINYIN?.IndexOf(ChineseToPinyin.Pinyin(strSearch, false, false, true, false), StringComparison.InvariantCultureIgnoreCase) > -1)
                        {
                            return true;
                        }
                        if (dic.STRUCTURE_ENGLISH?.IndexOf(strSearch, StringComparison.InvariantCultureIgnoreCase) > -1)
                        {
                            return true;
                        }
                        if (dic.STRUCTURE_FRENCH?.IndexOf(strSearch, StringComparison.InvariantCultureIgnoreCase) > -1)
                        {
                            return true;
                        }

                        if (dic.STRUCTURE?.IndexOf(strSearch, StringComparison.InvariantCultureIgnoreCase) > -1)
                        {
                            return true;
                        }
                    }
                    return false;
                };
            }
            else
            {
                listViewGrammar.DataSource.Filter = null;
            }
            // Applies the new or cleared predicate to the displayed items.
            listViewGrammar.DataSource.RefreshFilter();
        }

        #endregion
    }
}
