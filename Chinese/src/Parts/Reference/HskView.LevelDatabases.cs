/*
 * Loads grammar rows for seven levels from separate SQLite files and merges them into one list
 * with heading and spacer rows. It then hands that list to listViewGrammar and wires the search
 * bar to it. DisplayHskEntries runs LoadHskData, which reads every level, builds the display list
 * and subscribes SearchBar_Changed and SearchBar_Completed. SearchBar_Changed rebuilds the view's
 * filter. SearchBar_Completed either records the text in Settings.Search or scrolls to a row next
 * to the first heading. The handlers share listViewGrammar, searchBar and Settings.Search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;


using SQLite;

using Xamarin.Forms;


namespace Chinese.Parts.Reference
{
    public partial class HskView : CustomContentView
    {
        public HskView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does no work of its own beyond awaiting the full load.
        /// </summary>
        async Task DisplayHskEntries()
        {
            await LoadHskData();
        }

        /// <summary>
        /// Works in two passes: it first collects every level's rows in database order, then
        /// regroups them into display rows before loading the view.
        /// </summary>
        async Task LoadHskData()
        {
            // The indicator is hidden again on both the error return and the normal end.
            ActivityIndicator.IsVisible = true;
            // Clearing the items source first keeps rows from an earlier load off screen while
            // this one runs.
            listViewGrammar.ClearValue(ItemsListWithDisplackmentContainer.ItemsSourceProperty);

            // These ids are turned into strings below and matched against DictGroup names, not
            // ids.
            int translationCurrentLang = (int)Translate(TranslateProperty.TranslateCurrentLang);
            int translationNativeLang = (int)Translate(TranslateProperty.TranslateNativeLang);

            var list = new List<Classes.Grammar>();
            // i runs from 1 to 7, opening grammar1.db through grammar7.db with a new connection
            // for each level.
            for (var i = 1; i < 8; i++)
            {
                var dict = Utils.GetDataAppDirectory("grammar" + i + ".db");
                var dictConnexion = new SQLiteAsyncConnection(dict);

                string[] parentNames = { translationCurrentLang.ToString(), translationNativeLang.ToString() };
                try
                {
                    // This row is built from the level number, zeros and nulls. It is added before
                    // the query runs, so it is in the list even when the query for this level
                    // fails.
                    list.Add(new Classes.Grammar(i, 0, 0, null, null));
                    // Each subquery folds related rows into one column: characters and soundmarks
                    // joined by their separator, and gold cards as id|name pairs joined by ';'.
                    var query = $"select d.Id, (select group_concat(c.Character, ' /> ') from r_c_e rce left join character c on c.Id = rce.CharacterId where rce.EntryId = d.Id order by rce.Rank) as CharacterComplete, (select group_concat(s.Soundmark, ' /> ') from r_s_e rse left join soundmark s on s.Id = rse.SoundmarkId where rse.EntryId = d.Id order by s.Rank) as SoundmarkComplete, (select group_concat(gc.Id || '|' || gc.Name, ';') from golden_cards_gold_card_entry gcge left join golden_cards_gold_card gc on gc.Id = gcge.GoldCardId where gcge.EntryId = d.Id) as GroupId";

                    // Looks up the group whose Name equals each language string. If none matches,
                    // FirstOrDefaultAsync yields null, reading Id throws, and the catch below ends
                    // the whole load.
                    object[][] parent = new object[parentNames.Length][];
                    var p = 0;
                    foreach (string s in parentNames)
                        parent[p++] = new object[] { (await dictConnexion.Table<Classes.DictGroup>().Where(w => w.Name == s).FirstOrDefaultAsync()).Id };

                    StringBuilder queryBuilder = new StringBuilder();

                    queryBuilder.AppendLine(query);

                    queryBuilder.AppendLine("FROM grammar d");

                    // The three placeholders in this clause are filled in order with the current
                    // group id and then the level number twice.
                    queryBuilder.AppendLine(@"LEFT JOIN ""grammar_translated"" p0
                            ON d.ID = p0.""grammarId"" 
                            AND p0.""langId"" = ? 
                         WHERE ( d.rank >= (select min(rank) from grammar_hsk where hskLevel = ?) and d.rank <= (select max(rank) from grammar_hsk where hskLevel = ?))");

                    queryBuilder.AppendLine($@"ORDER BY d.rank");

                    // The pieces are joined back in order into query, which is what gets executed.
                    var queryArray = Utils.SplitStringByLen(queryBuilder.ToString(), 1000);
                    query = "";
                    foreach (var q in queryArray)
                        query += q;

                    // Each slot keeps the last id of its parent. Only parentValues[0], the current
                    // language's group, is passed to the query.
                    var parentValues = new object[parent.Length];
                    for (var j = 0; j < parent.Length; j++)
                    {
                        // Each parent holds one id, so this inner loop runs once per parent.
                        for (var k = 0; k < parent[j].Length; k++)
                        {
                            parentValues[j] = parent[j][k];
                        }
                    }

                    // Parameters bind in order: group id, then i twice. This keeps rows whose rank
                    // lies between the lowest and highest rank listed for level i.
                    var listTmp = await dictConnexion.QueryAsync<Classes.Grammar>(query, parentValues[0], i, i);
                    list.AddRange(listTmp);
                }
                catch (Exception e)
                {
                    // An error in any level shows the error and returns, so rows already gathered
                    // are never loaded into the view.
                    ShowError(e);
                    ActivityIndicator.IsVisible = false;
                    return;
                }
            }

            var listDir = new List<Classes.Grammar>();
            DateTime lastDate = new DateTime(2018, 06, 03);
            // oneSign is true once a heading has been emitted for the current Added value. It
            // resets whenever Added changes, so a heading starts each run of consecutive rows that
            // share an Added value.
            bool oneSign = false;
            bool firstEntry = true;
            foreach (Classes.Grammar g in list)
            {
                Classes.Grammar tmpGram = g;

                if (lastDate != g.Added)
                {
                    oneSign = false;
                    lastDate = g.Added;
                }
                if (!oneSign)
                {
                    // The heading is a clone whose Sign is the day of month and whose margins are
                    // 10. The very first heading gets a top margin of 40 instead.
                    var gram = g.Clone() as Classes.Grammar;
                    gram.Sign = g.Added.Day.ToString();
                    gram.TopMargin = 10;
                    gram.BottomMargin = 10;
                    if (firstEntry)
                    {
                        gram.TopMargin = 40;
                        firstEntry = false;
                    }
                    // Every heading except the first is preceded by a spacer clone with no Sign,
                    // zero margins, Id 0 and Rank 0. Example: rows A and B with one Added value,
                    // then C with another, give heading(A), A, B, spacer, heading(C), C.
                    if (gram.TopMargin == 10)
                    {
                        var gram2 = g.Clone() as Classes.Grammar;
                        gram2.TopMargin = 0;
                        gram2.BottomMargin = 0;
                        gram2.Sign = null;
                        gram2.Id = 0;
                        gram2.Rank = 0;
                        listDir.Add(gram2);
                    }
                    listDir.Add(gram);
                    tmpGram = gram;
                    oneSign = true;
                }

                // Rows are matched on Rank, heading clones aside. A spacer clone added earlier in
                // this pass can match here too, since it carries a Rank as well.
                var existing = listDir.Where(l => l.Rank == g.Rank && l.Sign == null).FirstOrDefault();
                // A rank not yet present among non-heading rows is appended unchanged.
                if (existing == null)
                    listDir.Add(g);
                else
                {
                    // When tmpGram has no ExampleSound, the matched row is replaced by a clone of
                    // g. The clone keeps its own text as History and takes Hsk from the replaced
                    // row, and it moves to the end of listDir.
                    if (tmpGram.ExampleSound == null)
                    {
                        var newExisting = g.Clone() as Classes.Grammar;
                        newExisting.History = newExisting.Grammar_internal;
                        newExisting.Hsk = existing.Hsk;
                        listDir.Remove(existing);
                        listDir.Add(newExisting);
                        tmpGram = newExisting;
                    }
                    else
                    {
                        // Otherwise the matched row stays in place, saves its text as History and
                        // gets g's text prepended. Example: existing "X" and g "Y" give "Y, X".
                        existing.History = existing.Grammar_internal;
                        var joker = g.Grammar_internal + ", " + existing.Grammar_internal;
                        existing.Grammar_internal = joker;
                    }
                }
            }

            await listViewGrammar.LoadItemsAsyncClear(listDir);

            // Handlers are subscribed each time a load finishes with searchBar set, and gridSearch
            // is passed as DisapperAction.
            if (searchBar != null)
            {
                listViewGrammar.IsFiltering = true;
                searchBar.TextChanged += SearchBar_Changed;
                searchBar.Completed += SearchBar_Completed;
                searchBar.DisapperAction = gridSearch;
            }

            ActivityIndicator.IsVisible = false;
        }

        /// <summary>
        /// Text is lowercased, stripped of accents and trimmed. IsFiltering is switched off while
        /// the view is rebuilt and restored to its earlier value afterwards.
        /// </summary>
        public async void SearchBar_Changed(object sender, TextChangedEventArgs e)
        {
            string strSearch = Utils.RemoveAccents(searchBar.Text.ToLower()).Trim();
            var tmpIsFiltering = listViewGrammar.IsFiltering;
            listViewGrammar.IsFiltering = false;

            listViewGrammar.ClearValue(ItemsListWithDisplackmentContainer.FilterProperty);
            bool isSyncfusion = Settings.TypeGridFilter == (byte)Common.Enums.TypeGridFilter.Syncfusion;
            // A filter delegate is set only in Syncfusion mode. It keeps DictionaryEntry items
            // whose Grammar, CharacterComplete or GroupName contains the normalized text, and it
            // rejects items of any other type.
            if (isSyncfusion)
            {
                if (!string.IsNullOrEmpty(strSearch))
                    listViewGrammar.Filter = (w) =>
                    {
                        if (w is Chinese.Parts.Classes.DictionaryEntry ww)
                        {
                            if (ww.Grammar != null && Utils.RemoveAccents(ww.Grammar.Trim().ToLower()).Contains(strSearch))
                                return true;
                            if (ww.CharacterComplete != null && Utils.RemoveAccents(ww.CharacterComplete.Trim().ToLower()).Contains(strSearch))
                                return true;
                            if (ww.GroupName != null && Utils.RemoveAccents(ww.GroupName.Trim().ToLower()).Contains(strSearch))
                                return true;
                        }

                        return false;
                    };
                else
                {
                    // With empty text the data source filter is removed and re-applied so that all
                    // rows show again.
                    if (listViewGrammar.DataSource != null)
                        listViewGrammar.DataSource.Filter = null;

                    if (listViewGrammar.DataSource != null)
                        listViewGrammar.DataSource.RefreshFilter();

                    listViewGrammar.RefreshView();
                }
            }
            // Both filter modes end by reloading the items and recalculating the layout.
            await listViewGrammar.LoadItemsAsyncClear();
            listViewGrammar.RecalcLayout();

            listViewGrammar.IsFiltering = tmpIsFiltering;

            // If no heading row is displayed after filtering, "KeySearch=>text" is put first in
            // Settings.Search. This happens only when no entry beginning with KeySearch exists
            // yet. Example: ["a"] becomes ["S=>text","a"] when KeySearch is "S".
            if (!string.IsNullOrEmpty(strSearch))
            {
                var list = (listViewGrammar.DataSource?.DisplayItems ?? listViewGrammar.ItemsSource) as IList;
                var display = list?.Cast<Chinese.Parts.Classes.Grammar>().FirstOrDefault(l => l.Sign != null);
                if (display == null)
                {
                    string searchHistory = $"{Translate(TranslateProperty.KeySearch)}=>{strSearch}";
                    if (Settings.Search.Count(s => s.StartsWith(Translate(TranslateProperty.KeySearch))) == 0)
                        Settings.Search = new List<string>() { searchHistory }.Concat(Settings.Search).ToList();
                }
            }
        }

        /// <summary>
        /// Hides the search bar and then works on whichever rows are displayed, using the filtered
        /// items when a data source exists.
        /// </summary>
        public void SearchBar_Completed(object sender, EventArgs e)
        {
            searchBar.IsVisible = false;

            var list = (listViewGrammar.DataSource?.DisplayItems ?? listViewGrammar.ItemsSource) as IList;

            if (list != null)
            {
                var display = list.Cast<Chinese.Parts.Classes.Grammar>().FirstOrDefault(l => l.Sign != null);
                // With no heading shown, every entry starting with KeySearch is dropped and one
                // new entry is put first. This entry uses searchBar.Text as typed, not the
                // normalized text.
                if (display == null)
                {
                    string searchHistory = Translate(TranslateProperty.KeySearch) + "=>" + searchBar.Text;
                    if (Settings.Search.Count(s => s.StartsWith(Translate(TranslateProperty.KeySearch))) != 0)
                        Settings.Search = Settings.Search.Where(s => !s.StartsWith(Translate(TranslateProperty.KeySearch))).ToList();

                    Settings.Search = new List<string>() { searchHistory }.Concat(Settings.Search).ToList();
                    return;
                }

                var g = display;
                var index = list.IndexOf(g);
                var itemsList = list.Cast<Chinese.Parts.Classes.Grammar>();

                // Scrolls to the first non-heading row after the first heading. If there is none,
                // it scrolls to the last non-heading row before that heading.
                var next = itemsList.Where((arg, i) => i > index).FirstOrDefault(gg => gg.Sign == null);
                if (next != null)
                {
                    listViewGrammar.ScrollTo(next, ScrollToPosition.Start, true);
                }
                else
                {
                    var previous = itemsList.Where((arg, i) => i < index).LastOrDefault(gg => gg.Sign == null);
                    if (previous != null)
                    {
                        listViewGrammar.ScrollTo(previous, ScrollToPosition.Start, true);
                    }
                }
            }
        }

        /// <summary>
        /// The layout of the grammar list is recalculated whenever the grid's size changes.
        /// </summary>
        void GridGrammar_SizeChanged(object sender, EventArgs e)
        {
            listViewGrammar.RecalcLayout();
        }
    }
}
