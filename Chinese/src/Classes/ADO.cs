/*
 * Gives the app one data-access object over its SQLite dictionary database. It searches dictionary
 * words, characters and example sentences, reads and writes each word's study progress in
 * DRAWING_STUDY, keeps user study lists in DRAWING_LIST and DRAWING_LIST_STUDY, and adds up
 * practice statistics in the DRAWING_HISTORY_DAY, _MONTH and _YEAR tables. Most methods take a
 * connection from GetConnection, build SQL text, run it and hand the connection to
 * Utils.CloseConnection; methods with an optional connection argument release only a connection
 * they opened themselves. Failures are mostly caught and written to the console, so callers get an
 * empty list, null, zero or false instead of an exception. At start-up CheckDatabase can export
 * the user data to a file, replay it on a fresh connection, and only then fill the stroke-median
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Chinese.Interfaces;
using Chinese.Parts;
using Chinese.Parts.CharacterDrawing;
using Chinese.Parts.CharacterDrawing.Writer;
using Chinese.Parts.Classes;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms;
using Character = Chinese.Parts.CharacterDrawing.Writer.Character;
using DictionaryEntry = Chinese.Parts.Classes.DictionaryEntry;
using Environment = System.Environment;
using Path = System.IO.Path;

namespace Chinese.Classes
{
	/// <summary>
	/// Instance state is limited to the caches below (the Characters table, the current study ids
	/// and the median flags); each method takes a connection for the duration of its own call.
	/// </summary>
	public class ADO
	{
		#region  -->Classes

		/// <summary>
		/// Selects which query Search builds. Words and WordsComplete take the same word path,
		/// Characters and CharacterInWords look up characters and the words that contain them,
		/// Strokes only checks the CHARACTERS table, and the three example types read EXAMPLES.
		/// </summary>
		public enum SearchTypes
		{
			Words,
			/// <summary>
			/// Search tests Words and WordsComplete together, so this value behaves exactly like
			/// Words.
			/// </summary>
			WordsComplete,
			Characters,
			CharacterInWords,
			/// <summary>
			/// Its query selects the constant 1, so the returned entries carry no data and only
			/// their count tells whether the character has a row in CHARACTERS.
			/// </summary>
			Strokes,
			Examples,
			Grammar,
			/// <summary>
			/// Same as Examples, but the rows come in random order and are cut to
			/// App.Settings.DetailExampleCount, so two calls can return different sentences.
			/// </summary>
			ExamplesFast
		}

		/// <summary>
		/// In a Words search, Simplified and Traditional join DRAWING_STUDY on one form with the
		/// matching IS_TRADITIONAL flag, while Both and None share the branch that accepts either
		/// form. In a Characters search, None builds no query at all and the result stays empty.
		/// </summary>
		public enum CharacterForm
		{
			Simplified,
			Traditional,
			Both,
			None
		}

		/// <summary>
		/// Names the column a LIKE word search matches: Characters the hanzi columns, Pinyin one of
		/// the three pinyin columns, CurrentLanguage the translation columns ENGLISH_SORT or
		/// FRENCH_SORT.
		/// </summary>
		public enum SearchLanguage
		{
			Characters,
			Pinyin,
			CurrentLanguage,
			None
		}

		/// <summary>
		/// Only read together with SearchLanguage.CurrentLanguage, where French picks FRENCH_SORT
		/// and English picks ENGLISH_SORT; Both adds no translation condition to the WHERE clause.
		/// </summary>
		public enum TranslationLanguage
		{
			English,
			French,
			Both
		}

		#endregion

		#region  -->static vars

		private static SQLiteConnection _connection;

		/// <summary>
		/// The connection comes from the platform IDatabase service registered with
		/// DependencyService. Every other method of the class gets its connection here;
		/// CheckDatabase calls the service itself so it can ask for GetDictionaryConnection(true).
		/// </summary>
		public static SQLiteConnection GetConnection(bool newConnection = false)
		{
			return DependencyService.Get<IDatabase>().GetDictionaryConnection();
		}

		#endregion

		#region  -->properties

		/// <summary>
		/// Maps each CHARACTERS.CHARACTER value to its row; stays null until Characters is first
		/// read.
		/// </summary>
		private Dictionary<string, CharacterStrokes> characters;
		public Dictionary<string, CharacterStrokes> Characters
		{
			get
			{
				// The first read loads the whole CHARACTERS table in one query. Later reads return
				// the same dictionary, and nothing in this class loads it again.
				if (characters == null) LoadCharacters();

				return characters;
			}
		}

		/// <summary>
		/// Cached study ids of the current study round. GetCurrentElements fills it, and
		/// ResetCurrentElements(false) sets it back to null so the next read queries again.
		/// </summary>
		private List<string> currentElements;

		public List<string> CurrentElements
		{
			// GetCurrentElements already stores its list in the field, so the ?? assignment writes
			// the same list a second time. Setting null through the setter also forces a reload on
			// the next read.
			get => currentElements ?? (currentElements = GetCurrentElements());
			set => currentElements = value;
		}

		#endregion

		#region  -->Cache

		/// <summary>
		/// Becomes true only after LoadMedians has returned inside LoadCachedData, so readers can
		/// test it before they use Matcher.Medians.
		/// </summary>
		public bool IsReadyMedians { get; private set; }

		private bool IsCacheLoaded { get; set; }

		/// <summary>
		/// Runs at most once per instance. The flag is set before loading, so if LoadMedians
		/// throws, later calls return at once and IsReadyMedians stays false.
		/// </summary>
		private void LoadCachedData()
		{
			if (IsCacheLoaded) return;

			IsCacheLoaded = true;

			LoadMedians();

			IsReadyMedians = true;
		}

		#endregion

		#region  -->characters

		/// <summary>
		/// Reads every CHARACTERS row into the cache and wraps each row's CHARACTER string in a
		/// Character object. Dictionary.Add throws ArgumentException if a CHARACTER value occurs
		/// twice.
		/// </summary>
		private void LoadCharacters()
		{
			var connection = GetConnection();

			var sql = @" SELECT  C.CHARACTER
							,  C.DATA
				FROM CHARACTERS C ";

			characters = new Dictionary<string, CharacterStrokes>();

			foreach (var c in connection.Query<CharacterStrokes>(sql))
			{
				c.Character = new Character(c.CHARACTER);

				characters.Add(c.CHARACTER, c);
			}

			Utils.CloseConnection(connection);
		}

		#endregion

		#region  -->medians

		private void LoadMedians()
		{
			// The medians file is an embedded resource of the assembly that holds App; its name is
			// Utils.ResourcePath followed by the file name.
			var path = Utils.ResourcePath() + "HanziWriter.medians.bin";

			// The list is replaced before the stream is opened, so a missing resource leaves
			// Matcher.Medians empty rather than holding the medians of an earlier load.
			Matcher.Medians = new List<Median>();

			using (var stream = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream(path))
			{
				if (stream != null)
				{
					// The buffer is sized from the stream length and filled by one Read call, then
					// parsed in place.
					var buf = new byte[stream.Length];

					stream.Read(buf, 0, Convert.ToInt32(stream.Length));

					// Records are packed back to back with no index. DecodeMedian returns the
					// offset just past the record it read, and the loop stops once that offset
					// reaches the buffer length.
					for (var m = 0; m < buf.Length;)
					{
						var (median, next) = DecodeMedian(buf, m);

						Matcher.Medians.Add(median);

						m = next;
					}
				}
			}
		}

		/// <summary>
		/// Decodes one record: two bytes of character code with the low byte first, one byte of
		/// stroke count, then for each stroke a count byte followed by that many value bytes. For
		/// the bytes 0x2D 0x4E 1 2 10 20 read from offset 0, it returns code point 0x4E2D, one
		/// stroke with the values 10 and 20, and next offset 6.
		/// </summary>
		private (Median, int) DecodeMedian(byte[] buffer, int m)
		{
			// With only 16 bits the code lies in the Basic Multilingual Plane;
			// char.ConvertFromUtf32 throws ArgumentOutOfRangeException for a value in the
			// surrogate range.
			var character = char.ConvertFromUtf32(buffer[m] + (buffer[m + 1] << 8));
			var medians = new List<List<double>>();

			var numStrokes = buffer[m + 2];
			// The three header bytes are consumed, so m now points at the count byte of the first
			// stroke.
			m += 3;

			for (var s = 0; s < numStrokes; s++)
			{
				// The count is a single byte, so a stroke holds at most 255 values, and each value
				// read after it lies between 0 and 255.
				var numPoints = buffer[m];

				if (buffer.Length < m)
				{
					var test = buffer.Skip(m + 1).Take(numPoints + 1).ToArray();
					var list = new List<double>();

					foreach (var t in test) list.Add(Convert.ToDouble(t));

					medians.Add(list);
				}
				else
				{
					var list = new List<double>();

					// The values are copied in stored order as raw byte values turned into
					// doubles, with no scaling.
					for (var p = 0; p < numPoints; p++) list.Add(buffer[m + (p + 1)]);

					medians.Add(list);
				}

				// Skips the count byte and the values after it; for a count of 2 the offset moves
				// on by 3.
				m += numPoints + 1;
			}

			return (new Median {Character = character, Medians = medians}, m);
		}
		#endregion

		/// <summary>
		/// A fixed preset of the full Search: no stroke data and no caller connection.
		/// forceNewConnection is true, so Search also calls Close on the connection after handing
		/// it back.
		/// </summary>
		public List<DictionaryEntry> SearchDictionary(string search,
													  SearchTypes searchType,
													  CharacterForm form = CharacterForm.None,
													  TranslationLanguage translationLanguage = TranslationLanguage.Both,
													  SearchLanguage searchLanguage = SearchLanguage.None,
													  bool like = false,
													  bool merge = true,
													  DictionaryListType dictionaryListType = DictionaryListType.None) =>
			Search(search,
				   searchType,
				   form,
				   translationLanguage,
				   searchLanguage,
				   like,
				   merge,
				   dictionaryListType,
				   false,
				   null,
				   true);

		/// <summary>
		/// The dictionary view's search: the text is read in the mode the search bar chose
		/// (Settings.SelectedSearch: 0 characters, 1 pinyin, 2 the interface language) and matched
		/// with LIKE; with each, every distinct character is looked up on its own. The language
		/// found is None for characters, which the view groups and retries character by character.
		/// An empty text lists the history or the favourites, and nothing for a plain search.
		/// </summary>
		public List<DictionaryEntry> GetEntries(string search,
												out SearchLanguage searchLanguage,
												bool each,
												bool merge,
												DictionaryListType dictionaryListType = DictionaryListType.None)
		{
			var sl = App.Settings.SelectedSearch == 1 ? SearchLanguage.Pinyin
				: App.Settings.SelectedSearch == 2 ? SearchLanguage.CurrentLanguage
				: SearchLanguage.Characters;
			searchLanguage = sl == SearchLanguage.Characters ? SearchLanguage.None : sl;

			// The translation language follows the interface language and is never Both, so a
			// CurrentLanguage search always gets a FRENCH_SORT or ENGLISH_SORT condition.
			var lang = App.Language == Languages.French ? TranslationLanguage.French : TranslationLanguage.English;
			var list = new List<DictionaryEntry>();
			if (string.IsNullOrEmpty(search))
			{
				// An empty text with a list type sends Search down its empty-search branch, where
				// the condition is DS.HISTORY = 1 or DS.FAVORITE = 1.
				if (dictionaryListType != DictionaryListType.None)
					list.AddRange(SearchDictionary("", SearchTypes.Words, CharacterForm.Both, lang, sl, false, merge, dictionaryListType));
				return list;
			}
			// With each set, the text is cut into distinct characters, so "abca" gives "a", "b"
			// and "c". Each lookup then passes like as false, which makes it an exact
			// single-character match that also joins the CHARACTERS stroke columns.
			var searches = each ? search.Select(x => x.ToString()).Distinct().ToList() : new List<string> { search };
			foreach (var s in searches)
			{
				list.AddRange(SearchDictionary(s, SearchTypes.Words, CharacterForm.Both, lang, sl, !each, merge, dictionaryListType));
			}
			// Distinct relies on DictionaryEntry's own equality, so an entry returned by two
			// lookups is dropped only if that equality treats the two copies as equal.
			return list.Distinct().ToList();
		}

		/// <summary>
		/// MAIN CHARACTER + WORD SEARCH
		/// </summary>
		/// <param name="search"></param>
		/// <param name="searchType"></param>
		/// <param name="form"></param>
		/// <param name="connection"></param>
		/// <returns></returns>
		public List<DictionaryEntry> Search(string search,
											SearchTypes searchType,
											CharacterForm form = CharacterForm.None,
											SQLiteConnection connection = null) =>
			Search(search,
				   searchType,
				   form,
				   TranslationLanguage.Both,
				   SearchLanguage.None,
				   false,
				   true,
				   DictionaryListType.None,
				   false,
				   connection);

		/// <summary>
		/// MAIN CHARACTER + WORD SEARCH
		/// </summary>
		/// <param name="search"></param>
		/// <param name="searchType"></param>
		/// <param name="form"></param>
		/// <param name="translationLanguage"></param>
		/// <param name="searchLanguage"></param>
		/// <param name="like"></param>
		/// <param name="merge"></param>
		/// <param name="dictionaryListType"></param>
		/// <param name="withStrokeData"></param>
		/// <param name="connection"></param>
		/// <param name="forceNewConnection"></param>
		/// <returns></returns>
		public List<DictionaryEntry> Search(string search,
											SearchTypes searchType,
											CharacterForm form = CharacterForm.None,
											TranslationLanguage translationLanguage = TranslationLanguage.Both,
											SearchLanguage searchLanguage = SearchLanguage.None,
											bool like = false,
											bool merge = true,
											DictionaryListType dictionaryListType = DictionaryListType.None,
											bool withStrokeData = false,
											SQLiteConnection connection = null,
											bool forceNewConnection = false)
		{
			// Marks whether this call opened the connection. The finally block hands back only
			// such a connection, while forceNewConnection calls Close on whatever connection the
			// call used, including one passed in by the caller.
			var weCreatedConnection = false;

			try
			{
				// For a translation search the accents are stripped so the text can match the
				// _SORT columns. The pinyin column choice further down still tests the raw search,
				// not this copy.
				var newSearch = searchLanguage == SearchLanguage.CurrentLanguage ? search.RemoveAccents() : search;

				if (connection == null)
				{
					// WE DONT USE CACHED CONNECTIONS BECAUSE IT SLOWS DOWN EVERYHTING, AND I DONT KNOW WHY!

					if (!forceNewConnection)
						connection = ADO.GetConnection();
					else
						connection = ADO.GetConnection();

					weCreatedConnection = true;
				}

				// The {0} placeholder receives the column list. The later string.Format(sql,
				// param) calls pass an empty param and leave the text unchanged as long as no
				// braces remain in the SQL.
				var sql = @" SELECT DISTINCT  {0}
									FROM  DICTIONARY D ";

				var result = new List<DictionaryEntry>();

				if (searchType == SearchTypes.Words || searchType == SearchTypes.WordsComplete)
				{
					// A single character searched exactly adds the CHARACTERS columns, and S.DATA
					// only when withStrokeData is set. The CHARACTERS join below uses the same
					// test; if the two tests differ, the query names an alias S it never joins.
					if (newSearch.Length == 1 && !like)
						sql = string.Format(
							sql,
							@" D.DICTIONARY_ID
								,  D.SIMPLIFIED
								,  D.TRADITIONAL
								,  D.PINYIN1
								,  D.PINYIN2
								,  D.PINYIN3
								,  D.ZHUYIN
								,  D.ENGLISH
								,  D.FRENCH
								,  S.RADICAL
								,  " +
								(withStrokeData ? " S.DATA, " : "") +
								@"  S.DECOMPOSITION
								,  S.ETYMOLOGY_TYPE
								,  S.ETYMOLOGY_PHONETIC
								,  S.ETYMOLOGY_SEMANTIC
								,  S.ETYMOLOGY_HINT
								,  S.MATCHES
								,  S.NB_STROKE
								,  DS.STUDY_ID
								,  DS.IS_CURRENT
								,  DS.FAVORITE
								,  DS.DRAWING_LEVEL
								,  DS.PINYIN_LEVEL
								,  DS.LAST_DRAWN
								,  DS.HISTORY
								,  DS.HISTORY_DATE
								,  " +
								// only for charcter study
								"  DS.IS_TRADITIONAL " +
								", 1 AS ReversedFocus ");
					else
						sql = string.Format(
							sql,
							@"D.DICTIONARY_ID
										,  D.SIMPLIFIED
										,  D.TRADITIONAL
										,  D.PINYIN1
										,  D.PINYIN2
										,  D.PINYIN3
										,  D.ZHUYIN
										,  D.ENGLISH
										,  D.FRENCH
										,  DS.STUDY_ID
										,  DS.IS_CURRENT
										,  DS.FAVORITE
										,  DS.FAVORITE_DATE
										,  DS.DRAWING_LEVEL
										,  DS.PINYIN_LEVEL
										,  DS.LAST_DRAWN
										,  DS.HISTORY
										,  DS.HISTORY_DATE
										,  " +
								// only for charcter study
								"  DS.IS_TRADITIONAL " +
								", 1 AS ReversedFocus "
						);


					// A tone digit from 1 to 5 selects PINYIN2; otherwise a letter from
					// Utils.PinyinLetter selects PINYIN1; otherwise PINYIN3. For "ni3" the digit
					// wins and the condition becomes PINYIN2 LIKE ?.
					var chars = new[] { '1', '2', '3', '4', '5' };

					var pinyinLetters = Utils.PinyinLetter.ToCharArray();

					// the SIMPLIFIED chars are the local list

					var join = string.Empty;

					if (form == CharacterForm.Simplified)
					{
						// The inner join keeps only dictionary words that have a simplified
						// DRAWING_STUDY row, so a dictionary entry without a study row never
						// appears in a word search.
						join += " JOIN DRAWING_STUDY DS ON (DS.IS_TRADITIONAL = 0 AND DS.STUDY_ID = D.SIMPLIFIED) ";

						if (newSearch.Length == 1 && !like) join += "  JOIN CHARACTERS S ON (S.CHARACTER = DS.STUDY_ID) ";

						// With a search text, the WHERE clause matches the text. Without one, the
						// list type decides the rows: None keeps the words of lists switched on
						// for study, while History and Favorites keep the study rows carrying that
						// flag.
						if (!string.IsNullOrEmpty(newSearch))
						{
							if (!like)
								join += " WHERE D.SIMPLIFIED = ? ";
							else if (searchLanguage == SearchLanguage.Characters)
								join += " WHERE D.SIMPLIFIED LIKE ? ";
							else if (searchLanguage == SearchLanguage.Pinyin)
								if (search.IndexOfAny(chars) != -1)
									join += " WHERE D.PINYIN2 LIKE ? ";
								else if (search.IndexOfAny(pinyinLetters) != -1)
									join += " WHERE D.PINYIN1 LIKE ? ";
								else
									join += " WHERE D.PINYIN3 LIKE ? ";
							else if (searchLanguage == SearchLanguage.CurrentLanguage)
								if (translationLanguage == TranslationLanguage.French)
									join += " WHERE D.FRENCH_SORT LIKE ? ";
								else if (translationLanguage == TranslationLanguage.English)
									join += " WHERE D.ENGLISH_SORT LIKE ? ";
						}
						else if (dictionaryListType == DictionaryListType.None)
						{
							// The list tables only filter rows; none of their columns is selected,
							// so SELECT DISTINCT folds a word found in several study lists into
							// one row.
							join += @" JOIN DRAWING_LIST_STUDY DLS ON (DS.STUDY_ID = DLS.STUDY_ID) 
									JOIN DRAWING_LIST DL ON (DLS.LIST_ID = DL.LIST_ID AND DL.STUDY = 1) ";
						}
						else if (dictionaryListType == DictionaryListType.History)
						{
							join += " WHERE DS.HISTORY = 1 ";
						}
						else if (dictionaryListType == DictionaryListType.Favorites)
						{
							join += " WHERE DS.FAVORITE = 1 ";
						}
					}
					else if (form == CharacterForm.Traditional)
					{
						// the TRADITIONAL chars are the local list

						join += " JOIN DRAWING_STUDY DS ON (DS.IS_TRADITIONAL = 1 AND DS.STUDY_ID = D.TRADITIONAL) ";

						if (newSearch.Length == 1 && !like) join += " JOIN CHARACTERS S ON (S.CHARACTER = DS.STUDY_ID) ";


						if (!string.IsNullOrEmpty(newSearch))
						{
							if (!like)
								join += " WHERE D.TRADITIONAL = ? ";
							else if (searchLanguage == SearchLanguage.Characters)
								join += " WHERE D.TRADITIONAL LIKE ? ";
							else if (searchLanguage == SearchLanguage.Pinyin)
								if (search.IndexOfAny(chars) != -1)
									join += " WHERE D.PINYIN2 LIKE ? ";
								else if (search.IndexOfAny(pinyinLetters) != -1)
									join += " WHERE D.PINYIN1 LIKE ? ";
								else
									join += " WHERE D.PINYIN3 LIKE ? ";
							else if (searchLanguage == SearchLanguage.CurrentLanguage)
								if (translationLanguage == TranslationLanguage.French)
									join += " WHERE D.FRENCH_SORT LIKE ? ";
								else if (translationLanguage == TranslationLanguage.English)
									join += " WHERE D.ENGLISH_SORT LIKE ? ";
						}
						else if (dictionaryListType == DictionaryListType.None)
						{
							join += @" JOIN DRAWING_LIST_STUDY DLS ON (DS.STUDY_ID = DLS.STUDY_ID) 
									JOIN DRAWING_LIST DL ON (DLS.LIST_ID = DL.LIST_ID AND DL.STUDY = 1) ";
						}
						else if (dictionaryListType == DictionaryListType.History)
						{
							join += " WHERE DS.HISTORY = 1 ";
						}
						else if (dictionaryListType == DictionaryListType.Favorites)
						{
							join += " WHERE DS.FAVORITE = 1 ";
						}
					}
					else
					{
						// One dictionary row can join two study rows here: its simplified form
						// with IS_TRADITIONAL 0 and its traditional form with IS_TRADITIONAL 1.
						// The merge step below folds such pairs.
						join += " JOIN DRAWING_STUDY DS ON ((DS.IS_TRADITIONAL = 0 AND DS.STUDY_ID = D.SIMPLIFIED)" +
								" OR (DS.IS_TRADITIONAL = 1 AND DS.STUDY_ID = D.TRADITIONAL)) ";

						if (newSearch.Length == 1 && !like) join += " JOIN CHARACTERS S ON (S.CHARACTER = DS.STUDY_ID) ";

						if (!string.IsNullOrEmpty(newSearch))
						{
							// Exact matching binds the search twice, once for each form.
							if (!like)
								join += " WHERE D.SIMPLIFIED = ? OR D.TRADITIONAL = ? ";
							else if (searchLanguage == SearchLanguage.Characters)
								join += " WHERE D.SIMPLIFIED LIKE ? OR D.TRADITIONAL LIKE ? ";
							else if (searchLanguage == SearchLanguage.Pinyin)
								if (search.IndexOfAny(chars) != -1)
									join += " WHERE D.PINYIN2 LIKE ? ";
								else if (search.IndexOfAny(pinyinLetters) != -1)
									join += " WHERE D.PINYIN1 LIKE ? ";
								else
									join += " WHERE D.PINYIN3 LIKE ? ";
							else if (searchLanguage == SearchLanguage.CurrentLanguage)
								if (translationLanguage == TranslationLanguage.French)
									join += " WHERE D.FRENCH_SORT LIKE ? ";
								else if (translationLanguage == TranslationLanguage.English)
									join += " WHERE D.ENGLISH_SORT LIKE ? ";
						}
						else if (dictionaryListType == DictionaryListType.None)
						{
							join += @" JOIN DRAWING_LIST_STUDY DLS ON (DS.STUDY_ID = DLS.STUDY_ID) 
									JOIN DRAWING_LIST DL ON (DLS.LIST_ID = DL.LIST_ID AND DL.STUDY = 1) ";
						}
						else if (dictionaryListType == DictionaryListType.History)
						{
							join += " WHERE DS.HISTORY = 1 ";
						}
						else if (dictionaryListType == DictionaryListType.Favorites)
						{
							join += " WHERE DS.FAVORITE = 1 ";
						}
					}

					join += " ORDER BY D.SIMPLIFIED, D.TRADITIONAL, LOWER(D.PINYIN2) ";

					sql += join;

					var param = string.Empty;

					var parameters = new List<object>();

					if (!string.IsNullOrEmpty(newSearch))
					{
						if (like)
						{
							result = new List<DictionaryEntry>();

							// The search is wrapped for a substring match, so "ni" becomes "%ni%".
							var newSearch2 = "%" + newSearch + "%";

							parameters.Add(newSearch2);

							if (searchLanguage == SearchLanguage.Pinyin)
							{
								parameters.Add(newSearch2);

								parameters.Add(newSearch2);
							}
							else if (form == CharacterForm.Both)
							{
								parameters.Add(newSearch2);
							}

							// Localized labels for the group headers. Each GroupName puts a sort
							// digit and a bar in front of the label.
							var start = Localization.Language[App.Language].WordEquals;
							var search1 = Localization.Language[App.Language].WordStartingWith;
							var search2 = Localization.Language[App.Language].WordEndingWith;
							var search3 = Localization.Language[App.Language].WordContaining;
							var other = Localization.Language[App.Language].OtherGroup;

							result = connection.Query<DictionaryEntry>(string.Format(sql, param), parameters.ToArray());

							// Only character and pinyin searches get groups; a translation search
							// returns its rows without a GroupName.
							if (searchLanguage == SearchLanguage.Characters || searchLanguage == SearchLanguage.Pinyin)
								for (var i = 0; i < result.Count; i++)
								{
									var res = result[i];

									if (searchLanguage == SearchLanguage.Characters)
									{
										res.FocusedCharacter = newSearch;

                                        res.ReversedFocus = true;

										// With merge, the simplified form is compared, because
										// merged runs are keyed on it; without merge, the
										// traditional form is compared.
										var searchCharacter = merge ? res.SIMPLIFIED : res.TRADITIONAL;

										// The tests run in the order equals, starts, ends,
										// contains, while the digits sort 0 equals, 1 starts, 2
										// contains, 3 ends. Searching "ab": "ab" gets 0, "abc"
										// gets 1, "cab" gets 3 and "cabd" gets 2. A word ending
										// with the text goes to 3 before the contains test is
										// reached.
										if (searchCharacter == newSearch)
										{
											res.GroupName = "0|" + start + newSearch + " ";

											res.GroupIndex = 0;
										}
										else if (searchCharacter.StartsWith(newSearch))
										{
											res.GroupName = "1|" + search1 + newSearch + " ";

											res.GroupIndex = 1;
										}
										else if (searchCharacter.EndsWith(newSearch))
										{
											res.GroupName = "3|" + search2 + newSearch + " ";

											res.GroupIndex = 3;
										}
										else if (searchCharacter.Contains(newSearch))
										{
											res.GroupName = "2|" + search3 + newSearch + " ";

											res.GroupIndex = 2;
										}
									}
									else
									{
										// The three pinyin columns hold aligned readings that the
										// index j walks together, separated by '|' when a word has
										// several. A single reading gets a trailing '|' so that
										// all three columns split the same way.
										var pinyin1 = res.PINYIN1;
										var pinyin2 = res.PINYIN2;
										var pinyin3 = res.PINYIN3;

										if (!pinyin1.Contains('|'))
										{
											pinyin1 += "|";
											pinyin2 += "|";
											pinyin3 += "|";
										}

										var pinyin2List = pinyin2.Split('|');
										var pinyin3List = pinyin3.Split('|');

										// j walks the readings. The first reading that matches in
										// any column sets the group and ends the loop; j moves on
										// only after a reading matched in no way. With readings
										// "a|b" and search "b", the first reading fails, j becomes
										// 1, and the second reading gives group 0.
										var j = 0;
										foreach (var pinyin in pinyin1.Split('|', StringSplitOptions.RemoveEmptyEntries))
											if (pinyin == newSearch || pinyin2List[j] == newSearch ||
												pinyin3List[j] == newSearch)
											{
												// The header shows the search text passed through
												// ConvertNumericalPinYinToAccented rather than the
												// raw text typed.
												res.GroupName = "0|" + start + newSearch.ConvertNumericalPinYinToAccented() + " ";

												res.GroupIndex = 0;

												break;
											}
											else if (pinyin.StartsWith(newSearch) || pinyin2List[j].StartsWith(newSearch) ||
													 pinyin3List[j].StartsWith(newSearch))
											{
												res.GroupName = "1|" + search1 + newSearch.ConvertNumericalPinYinToAccented() + " ";

												res.GroupIndex = 1;

												break;
											}
											else if (pinyin.EndsWith(newSearch) || pinyin2List[j].EndsWith(newSearch) ||
													 pinyin3List[j].EndsWith(newSearch))
											{
												res.GroupName = "3|" + search2 + newSearch.ConvertNumericalPinYinToAccented() + " ";

												res.GroupIndex = 3;

												break;
											}
											else if (pinyin.Contains(newSearch) || pinyin2List[j].Contains(newSearch) ||
													 pinyin3List[j].Contains(newSearch))
											{
												res.GroupName = "2|" + search3 + newSearch.ConvertNumericalPinYinToAccented() + " ";

												res.GroupIndex = 2;

												break;
											}
											else
											{
												j++;
											}
									}

									// A row that none of the tests placed goes to group "4|",
									// which sorts after the four match groups.
									if (string.IsNullOrEmpty(res.GroupName))
										res.GroupName = "4|" + other;
								}
						}
						else
						{
							// An exact search binds the trimmed text once for a single form, and
							// twice when the SQL tests both columns.
							if (form == CharacterForm.Simplified || form == CharacterForm.Traditional)
								result = connection.Query<DictionaryEntry>(string.Format(sql, param), newSearch.Trim());
							else
								result = connection.Query<DictionaryEntry>(string.Format(sql, param), newSearch.Trim(), newSearch.Trim());
						}
					}
					else
					{
						// Without a search text, the list filters need no parameters.
						result = connection.Query<DictionaryEntry>(string.Format(sql, param));
					}

					// Merging folds each run of rows with the same SIMPLIFIED into the run's first
					// row. With rows A and B for one word and C for another, A.List gets A under
					// its Character and B under its DICTIONARY_ID, and the result becomes A, C.
					if (merge)
					{
						DictionaryEntry e = null;

						var remove = new List<DictionaryEntry>();

						// For favourites and history, a traditional row is not folded, so a word
						// studied in traditional form keeps its own line.
						var onlyFav = dictionaryListType == DictionaryListType.Favorites ||
									  dictionaryListType == DictionaryListType.History;

						for (var i = 0; i < result.Count; i++)
						{
							var r = result[i];

							r.ShowSeparator = false;

							if (e != null)
							{
								if (e?.SIMPLIFIED == r.SIMPLIFIED)
								{
									// if only fav (or history, show the traditional)

									if (!onlyFav || !r.IS_TRADITIONAL)
									{
										remove.Add(r);

										// TryAdd skips a second row with the same DICTIONARY_ID
										// instead of throwing.
										e.List.TryAdd(r.DICTIONARY_ID, r);

										continue;
									}
								}
							}

							r.List.Add(r.Character, r);

							// e is the last row kept, not the last row seen, so a row that stays
							// separate starts a new run.
							e = r;

						}

						// Rows are removed only after the loop ends, so the indexes walked above
						// stay valid.
						foreach (var r in remove)
							result.Remove(r);
					}

				}
				else
				{
					if (searchType == SearchTypes.Characters)
					{

						var param = string.Empty;

						var parameters = new List<object>();

						// Each character of the text gets its own placeholder: "ab" gives "?,?"
						// bound to "a" and "b". The text is walked char by char, so a character
						// outside the Basic Multilingual Plane becomes two surrogate values.
						foreach (var c in newSearch)
						{
							param += (param == "" ? "" : ",") + "?";

							parameters.Add(c.ToString());
						}

						sql = string.Format(
							sql,
							@" D.DICTIONARY_ID
								,  D.SIMPLIFIED
								,  D.TRADITIONAL
								,  D.PINYIN1
								,  D.PINYIN2
								,  D.PINYIN3
								,  D.ZHUYIN
								,  D.ENGLISH
								,  D.FRENCH
								,  S.RADICAL
								,  S.DECOMPOSITION
								,  S.ETYMOLOGY_TYPE
								,  S.ETYMOLOGY_PHONETIC
								,  S.ETYMOLOGY_SEMANTIC
								,  S.ETYMOLOGY_HINT
								,  S.MATCHES
								,  S.NB_STROKE
								,  DS.STUDY_ID
								,  DS.IS_CURRENT
								,  DS.FAVORITE
								,  DS.DRAWING_LEVEL
								,  DS.PINYIN_LEVEL
								,  DS.LAST_PINYIN
								,  DS.LAST_DRAWN
								,  DS.IS_TRADITIONAL
								,  1 AS ReversedFocus ");

						if (form == CharacterForm.Simplified)
						{
							sql += " JOIN DRAWING_STUDY DS ON (DS.STUDY_ID = D.SIMPLIFIED) ";

							// The LEFT JOIN keeps entries that have no CHARACTERS row, with their
							// S columns left null.
							sql += " LEFT JOIN CHARACTERS S ON (S.CHARACTER = D.SIMPLIFIED) ";

							sql += " WHERE D.SIMPLIFIED IN (" + param + ") ORDER BY LOWER(D.PINYIN2) ";

							result = connection.Query<DictionaryEntry>(sql, parameters.ToArray());
						}
						else if (form == CharacterForm.Traditional)
						{
							sql += " JOIN DRAWING_STUDY DS ON (DS.STUDY_ID = D.TRADITIONAL) ";

							sql += " LEFT JOIN CHARACTERS S ON (S.CHARACTER = D.TRADITIONAL) ";

							sql += " WHERE D.TRADITIONAL IN (" + param + ") ORDER BY LOWER(D.PINYIN2) ";

							result = connection.Query<DictionaryEntry>(sql, parameters.ToArray());
						}
						else if (form == CharacterForm.Both)
						{
							// The Both query is written out in full. It keeps single-character
							// study ids, requires a CHARACTERS row through an inner join, and uses
							// "= ?" instead of IN when only one character is given.
							sql = @" SELECT  D.DICTIONARY_ID
									,  D.SIMPLIFIED
									,  D.TRADITIONAL
									,  D.PINYIN1
									,  D.PINYIN2
									,  D.PINYIN3
									,  D.ZHUYIN
									,  D.ENGLISH
									,  D.FRENCH
									,  S.RADICAL
									,  S.DECOMPOSITION
									,  S.ETYMOLOGY_TYPE
									,  S.ETYMOLOGY_PHONETIC
									,  S.ETYMOLOGY_SEMANTIC
									,  S.ETYMOLOGY_HINT
									,  S.MATCHES
									,  S.NB_STROKE
									,  DS.STUDY_ID
									,  DS.IS_CURRENT
									,  DS.FAVORITE
									,  DS.DRAWING_LEVEL
									,  DS.PINYIN_LEVEL
									,  DS.LAST_PINYIN
									,  DS.LAST_DRAWN
									,  DS.IS_TRADITIONAL
									,  1 AS ReversedFocus  FROM DICTIONARY D  JOIN DRAWING_STUDY DS ON ((DS.IS_TRADITIONAL = 0 AND DS.STUDY_ID = D.SIMPLIFIED)
									OR (DS.IS_TRADITIONAL = 1 AND DS.STUDY_ID = D.TRADITIONAL))  JOIN CHARACTERS S ON (S.CHARACTER = DS.STUDY_ID)
									WHERE LENGTH(DS.STUDY_ID) = 1 AND DS.STUDY_ID " +
									(parameters.Count > 1 ? " IN(" + param + ") " : " = ? ") +
									@" ORDER BY D.DICTIONARY_ID, LOWER(D.PINYIN2) ";

							var param2 = new List<object>(parameters);

							result = connection.Query<DictionaryEntry>(sql, param2.ToArray());
						}
					}
					else if (searchType == SearchTypes.CharacterInWords)
					{
						// Finds words that contain one of the characters but are not that
						// character alone. For "a" the condition is (D.SIMPLIFIED LIKE ? AND
						// D.SIMPLIFIED != ?) bound to "%a%" and "a"; the conditions for several
						// characters are joined with OR.
						var test = string.Empty;

						var parameters = new List<object>();

						sql = string.Format(
							sql,
							@" D.DICTIONARY_ID
								,  D.SIMPLIFIED
								,  D.TRADITIONAL
								,  D.PINYIN1
								,  D.PINYIN2
								,  D.PINYIN3
								,  D.ZHUYIN
								,  D.ENGLISH
								,  D.FRENCH
								,  DS.STUDY_ID
								,  DS.IS_CURRENT
								,  DS.FAVORITE
								,  DS.DRAWING_LEVEL
								,  DS.PINYIN_LEVEL
								,  DS.LAST_PINYIN
								,  DS.LAST_DRAWN
								,  DS.IS_TRADITIONAL
								,  1 AS ReversedFocus ");

						if (form == CharacterForm.Simplified)
						{
							foreach (var c in newSearch)
							{
								test += test == "" ? "" : " OR ";

								test += " (D.SIMPLIFIED LIKE ? AND D.SIMPLIFIED != ?) ";

								parameters.Add("%" + c + "%");

								parameters.Add(c.ToString());
							}

							sql += " JOIN DRAWING_STUDY DS ON (DS.STUDY_ID = D.SIMPLIFIED) ";

							sql += " WHERE ( " + test + ") ";
						}
						else
						{
							foreach (var c in newSearch)
							{
								test += test == "" ? "" : " OR ";

								test += " (D.TRADITIONAL LIKE ? AND D.TRADITIONAL != ?) ";

								parameters.Add("%" + c + "%");

								parameters.Add(c.ToString());
							}

							sql += " JOIN DRAWING_STUDY DS ON (DS.STUDY_ID = D.TRADITIONAL) ";

							sql += " WHERE ( " + test + ") ";
						}

						sql += " ORDER BY D.SIMPLIFIED, D.TRADITIONAL, LOWER(D.PINYIN2) ";

						parameters.Add(newSearch);

						result = connection.Query<DictionaryEntry>(sql, parameters.ToArray());
					}
					else if (searchType == SearchTypes.Strokes)
					{
						sql = @" SELECT 1  FROM CHARACTERS C  WHERE C.CHARACTER = ? ";

						result = connection.Query<DictionaryEntry>(sql, newSearch.Trim());
					}
					else if (searchType == SearchTypes.Examples)
					{
						sql = @" SELECT  E.EXAMPLE_ID
									,  E.CHINESE
									,  E.PINYIN
									,  E.ENGLISH
									,  E.FRENCH
									,  E.STRUCTURE
									,  E.STRUCTURE_PINYIN
									,  E.STRUCTURE_ENGLISH
									,  E.STRUCTURE_FRENCH
									,  E.STRUCTURE_LEVEL
								FROM EXAMPLES E
									WHERE E.CHINESE LIKE ? ";

						result = connection.Query<DictionaryEntry>(sql, "%" + newSearch.Trim() + "%");
					}
					else if (searchType == SearchTypes.ExamplesFast)
					{
						sql = @" SELECT  E.EXAMPLE_ID
									,  E.CHINESE
									,  E.PINYIN
									,  E.ENGLISH
									,  E.FRENCH
									,  E.STRUCTURE
									,  E.STRUCTURE_PINYIN
									,  E.STRUCTURE_ENGLISH
									,  E.STRUCTURE_FRENCH
									,  E.STRUCTURE_LEVEL
								FROM EXAMPLES E
									WHERE E.CHINESE LIKE ? " + string.Format(" ORDER BY RANDOM() LIMIT {0}", App.Settings.DetailExampleCount);

						result = connection.Query<DictionaryEntry>(sql, "%" + newSearch.Trim() + "%");
					}
					else if (searchType == SearchTypes.Grammar)
					{
						// The grammar search matches the STRUCTURE column rather than the sentence
						// text.
						sql = @" SELECT  E.EXAMPLE_ID
									,  E.CHINESE
									,  E.PINYIN
									,  E.ENGLISH
									,  E.FRENCH
									,  E.STRUCTURE
									,  E.STRUCTURE_PINYIN
									,  E.STRUCTURE_ENGLISH
									,  E.STRUCTURE_FRENCH
									,  E.STRUCTURE_LEVEL
								FROM EXAMPLES E
									WHERE E.STRUCTURE LIKE ? ";

						result = connection.Query<DictionaryEntry>(sql, "%" + newSearch.Trim() + "%");
					}
				}

				return result;
			}
			catch (Exception e)
			{
				// Any failure is logged and turned into an empty list, so a caller cannot tell an
				// error apart from a search without matches.
				Console.WriteLine(
					"-------------------------------" + e);

				return new List<DictionaryEntry>();
			}
			finally
			{
				// A connection this call opened is handed back first. forceNewConnection then
				// calls Close, and the null-conditional covers a connection that was never
				// obtained.
				if (weCreatedConnection && connection != null) Utils.CloseConnection(connection);

				if (forceNewConnection)
				{
					connection?.Close();
				}
			}
		}

		/// <summary>
		/// USED BY SENTENCE SOUND PLAYER
		/// </summary>
		/// <param name="word"></param>
		/// <param name="isTraditional"></param>
		/// <returns></returns>
		public List<DictionaryEntry> GetRandomDictionaryEntries(string word, bool isTraditional)
		{
			// Picks three random study words other than word, of the same form, whose translation
			// in the interface language is not blank. The form flag and the translation column
			// name are written into the SQL text; only word is bound.
			var connection = ADO.GetConnection();

			var list = new List<DictionaryEntry>();

			var sql =
				@" SELECT  D.DICTIONARY_ID
							,  D.SIMPLIFIED
							,  D.TRADITIONAL
							,  D.PINYIN1
							,  D.PINYIN2
							,  D.PINYIN3
							,  D.ZHUYIN
							,  D.ENGLISH
							,  D.FRENCH
							,  DS.STUDY_ID
							,  DS.WORD
							,  DS.IS_CURRENT
							,  DS.FAVORITE
							,  DS.DRAWING_LEVEL
							,  DS.PINYIN_LEVEL
							,  DS.LAST_PINYIN
							,  DS.LAST_DRAWN
							,  DS.IS_TRADITIONAL
					FROM
						DICTIONARY D
						JOIN DRAWING_STUDY DS ON ((DS.IS_TRADITIONAL = 0 AND DS.STUDY_ID = D.SIMPLIFIED)
							OR (DS.IS_TRADITIONAL = 1 AND DS.STUDY_ID = D.TRADITIONAL)) " +

							string.Format(" WHERE DS.STUDY_ID != ? AND DS.IS_TRADITIONAL = {0} " +
								" AND COALESCE(TRIM({1}), '') != '' ", (isTraditional ? 1 : 0),
								App.Language == Languages.French ? "FRENCH" : "ENGLISH") +

							" ORDER BY RANDOM() LIMIT 3 ";

			try
			{
				// On failure the list stays empty and the SQL is logged with the error.
				list = connection.Query<DictionaryEntry>(sql, word);
			}
			catch (Exception e)
			{
				Console.WriteLine("----------------- " + e + "\r\n" + sql);
			}
			finally
			{
				if (connection != null) Utils.CloseConnection(connection);
			}

			return list;
		}


		/// <summary>
		/// OLD READING SEARCH
		/// </summary>
		/// <param name="search"></param>
		/// <returns></returns>
		public List<DictionaryEntry> GetPinyin(string search)
		{
			// Fills only PINYIN2, one entry for each dictionary row whose simplified or
			// traditional form equals the search.
			var connection = ADO.GetConnection();

			var list = new List<DictionaryEntry>();

			var sql =
				@" SELECT  D.PINYIN2
					FROM
						DICTIONARY D
					WHERE SIMPLIFIED = ? OR TRADITIONAL = ? ";

			try
			{
				list = connection.Query<DictionaryEntry>(sql, search, search);
			}
			catch (Exception e)
			{
				Console.WriteLine("----------------- " + e + "\r\n" + sql);
			}
			finally
			{
				if (connection != null) Utils.CloseConnection(connection);
			}

			return list;
		}


		#region  -->stats methods

		/// <summary>
		/// Loads three series from the same DRAWING_HISTORY table: drawing right and wrong, pinyin
		/// right and wrong, and time, each with COMBINED as the plotted value. Every query has its
		/// own try, so a failed series stays null while the others still load.
		/// </summary>
		public (List<HistoryData> CombinedData, List<HistoryData> PinyinData, List<HistoryData> Duration) GetChartDataCombined(
			ChartDataType dataType)
		{
			var connection = ADO.GetConnection();

			var historyList = (CombinedData: (List<HistoryData>) null,
							   PinyinData: (List<HistoryData>) null,
							   Duration: (List<HistoryData>) null);

			var tableName = "";

			// The data type picks the table suffix and the period column. Day reads
			// DRAWING_HISTORY_DAY with HISTORY_DAY, Month reads DRAWING_HISTORY_MONTH with
			// HISTORY_MONTH, and Year has no period column.
			if (dataType == ChartDataType.Day)
				tableName = "DAY";
			else if (dataType == ChartDataType.Month)
				tableName = "MONTH";
			else if (dataType == ChartDataType.Year) tableName = "YEAR";

			// For Month this reads "SELECT HISTORY_YEAR AS YEAR, HISTORY_MONTH AS DATE,
			// DRAWN_RIGHT AS RIGHT, … FROM DRAWING_HISTORY_MONTH ORDER BY 1, 2", sorted by year
			// and then month. COMBINED is right plus wrong.
			var sql = " SELECT  HISTORY_YEAR AS YEAR, " +
					  (dataType != ChartDataType.Year ? " HISTORY_" + tableName + " AS DATE, " : "") +
					  " DRAWN_RIGHT AS RIGHT,  DRAWN_WRONG AS WRONG,  (DRAWN_RIGHT + DRAWN_WRONG) AS COMBINED " +
					  " FROM  DRAWING_HISTORY_" + tableName + " " +
					  (dataType != ChartDataType.Year ? " ORDER BY 1, 2 " : " ORDER BY 1 ");
			try
			{
				historyList.CombinedData = connection.Query<HistoryData>(sql);

				historyList.CombinedData.ForEach(x =>
				{
					// Each row is given its data type after loading, because the query cannot set
					// it.
					x.DataType = dataType;

					var key = x.Key;
				});
			}
			catch (Exception e)
			{
				Console.WriteLine(e + "\r\n" + sql);
			}

			sql = " SELECT  HISTORY_YEAR AS YEAR, " +
				  (dataType != ChartDataType.Year ? " HISTORY_" + tableName + " AS DATE, " : "") +
				  " PINYIN_RIGHT AS RIGHT,  PINYIN_WRONG AS WRONG,  (PINYIN_RIGHT + PINYIN_WRONG) AS COMBINED " +
				  " FROM  DRAWING_HISTORY_" + tableName + " " +
				  (dataType != ChartDataType.Year ? " ORDER BY 1, 2 " : " ORDER BY 1 ");
			try
			{
				historyList.PinyinData = connection.Query<HistoryData>(sql);

				historyList.PinyinData.ForEach(x =>
				{
					x.DataType = dataType;

					var key = x.Key;
				});
			}
			catch (Exception e)
			{
				Console.WriteLine(e + "\r\n" + sql);
			}

			// The duration series puts HISTORY_TIME in COMBINED and reads no right or wrong
			// columns.
			sql = " SELECT  HISTORY_YEAR AS YEAR, " +
				  (dataType != ChartDataType.Year ? " HISTORY_" + tableName + " AS DATE, " : "") +
				  " HISTORY_TIME AS COMBINED " +
				  " FROM  DRAWING_HISTORY_" + tableName + " " +
				  (dataType != ChartDataType.Year ? " ORDER BY 1, 2 " : " ORDER BY 1 ");
			try
			{
				historyList.Duration = connection.Query<HistoryData>(sql);

				historyList.Duration.ForEach(x =>
				{
					x.DataType = dataType;

					var key = x.Key;
				});
			}
			catch (Exception e)
			{
				Console.WriteLine(e + "\r\n" + sql);
			}


			Utils.CloseConnection(connection);

			return historyList;
		}

		/// <summary>
		/// Returns the raw columns without aliases. A failed query leaves the result null rather
		/// than empty.
		/// </summary>
		public List<HistoryData> GetChartData(ChartDataType dataType)
		{
			var connection = ADO.GetConnection();

			List<HistoryData> historyList = null;

			var tableName = "";

			if (dataType == ChartDataType.Day)
				tableName = "DAY";
			else if (dataType == ChartDataType.Month)
				tableName = "MONTH";
			else if (dataType == ChartDataType.Year) tableName = "YEAR";

			var sql = " SELECT  HISTORY_YEAR, " +
					  (dataType != ChartDataType.Year ? " HISTORY_" + tableName + ", " : "") +
					  " HISTORY_TIME," +
					  " PINYIN_RIGHT," +
					  " PINYIN_WRONG," +
					  " DRAWN_RIGHT," +
					  " DRAWN_WRONG" +
					  " FROM  DRAWING_HISTORY_" + tableName + " ";
			try
			{
				historyList = connection.Query<HistoryData>(sql);
			}
			catch (Exception e)
			{
				Console.WriteLine(e + "\r\n" + sql);
			}

			Utils.CloseConnection(connection);

			return historyList;
		}

		/// <summary>
		/// All values are written into the SQL text. HISTORY_TIME is formatted with the invariant
		/// culture, and the comma replacement keeps a dot as the decimal separator.
		/// </summary>
		public void InsertChartData(ChartDataType dataType, HistoryData historyData, SQLiteConnection connection)
		{
			var newConnection = false;

			if (connection == null)
			{
				connection = ADO.GetConnection();

				newConnection = true;
			}

			var tableName = "";

			if (dataType == ChartDataType.Day)
				tableName = "DAY";
			else if (dataType == ChartDataType.Month)
				tableName = "MONTH";
			else if (dataType == ChartDataType.Year) tableName = "YEAR";

			var sql = " INSERT INTO DRAWING_HISTORY_" + tableName + " (" +
					  " HISTORY_YEAR, " + (dataType != ChartDataType.Year ? " HISTORY_" + tableName + ", " : "") +
					  " HISTORY_TIME," +
					  " PINYIN_RIGHT," +
					  " PINYIN_WRONG," +
					  " DRAWN_RIGHT," +
					  " DRAWN_WRONG" +
					  " ) VALUES ( " +
					  string.Format(" {0}, ", historyData.HISTORY_YEAR) +
					  (dataType != ChartDataType.Year
						  ? string.Format(" {0}, ",
							  dataType == ChartDataType.Day ? historyData.HISTORY_DAY : historyData.HISTORY_MONTH)
						  : "") +
					  " " + historyData.HISTORY_TIME.ToString(CultureInfo.InvariantCulture).Replace(",", ".") + ", " +
					  string.Format(" {0}, ", historyData.PINYIN_RIGHT) +
					  string.Format(" {0}, ", historyData.PINYIN_WRONG) +
					  string.Format(" {0}, ", historyData.DRAWN_RIGHT) +
					  string.Format(" {0} ", historyData.DRAWN_WRONG) + " ) ";

			try
			{
				connection.Execute(sql);
			}
			catch (Exception e)
			{
				Console.WriteLine("------------------ ERROR : " + e + "\r\n" + sql);
			}

			if (newConnection) Utils.CloseConnection(connection);
		}

		/// <summary>
		/// Empties the three statistics tables; the IS NOT NULL test matches every row whose year
		/// is set.
		/// </summary>
		public void DeleteChartData(SQLiteConnection connection = null)
		{
			var newConnection = false;

			if (connection == null)
			{
				connection = ADO.GetConnection();

				newConnection = true;
			}

			try
			{
				connection.Execute(" DELETE FROM DRAWING_HISTORY_DAY" + " WHERE HISTORY_YEAR IS NOT NULL ");

				connection.Execute(" DELETE FROM DRAWING_HISTORY_MONTH" + " WHERE HISTORY_YEAR IS NOT NULL ");

				connection.Execute(" DELETE FROM DRAWING_HISTORY_YEAR" + " WHERE HISTORY_YEAR IS NOT NULL ");
			}
			catch (Exception e)
			{
				Console.WriteLine("------------------ ERROR : " + e);
			}

			if (newConnection) Utils.CloseConnection(connection);
		}

		/// <summary>
		/// Adds one session to the day, month and year totals by reading the existing row, adding
		/// the session values and writing the sum. A day row with time 30 and 5 right, plus a
		/// session of 10 and 2, is written back as 40 and 7.
		/// </summary>
		public void SaveHistoryData(HistoryData historyData)
		{
			var connection = ADO.GetConnection();

			var historyTime = historyData.HISTORY_TIME;
			var drawnRight = historyData.DRAWN_RIGHT;
			var drawnWrong = historyData.DRAWN_WRONG;
			var pinyinRight = historyData.PINYIN_RIGHT;
			var pinyinWrong = historyData.PINYIN_WRONG;

			var history = connection.Query<HistoryData>(
				string.Format(
					"SELECT * FROM DRAWING_HISTORY_DAY WHERE HISTORY_YEAR = {0} AND HISTORY_DAY = {1}",
					historyData.HISTORY_YEAR,
					historyData.HISTORY_DAY)
			);

			// When no row exists yet, the session values are written as they are.
			if (history.Count > 0)
			{
				historyTime += history[0].HISTORY_TIME;
				drawnRight += history[0].DRAWN_RIGHT;
				drawnWrong += history[0].DRAWN_WRONG;
				pinyinRight += history[0].PINYIN_RIGHT;
				pinyinWrong += history[0].PINYIN_WRONG;
			}

			// day
			{
				// INSERT OR REPLACE overwrites a row only when it collides on a unique key. The
				// values written here already include the old ones, so a replaced row keeps its
				// earlier counts.
				connection.Execute(" INSERT OR REPLACE INTO DRAWING_HISTORY_DAY (" 
					+ " HISTORY_YEAR, "
					+ " HISTORY_DAY, "
					+ " HISTORY_TIME," 
					+ " PINYIN_RIGHT, "
					+ " PINYIN_WRONG, "
					+ " DRAWN_RIGHT, "
					+ " DRAWN_WRONG " 
					+ " ) VALUES ( "
					+ string.Format(" {0}, ", historyData.HISTORY_YEAR ) 
					+ string.Format(" {0}, ", historyData.HISTORY_DAY )
					+ " " + historyTime.ToString().Replace(",", ".") + ", "
					+ string.Format(" {0}, ", pinyinRight) 
					+ string.Format(" {0}, ", pinyinWrong)  
					+ string.Format(" {0}, ", drawnRight)
					+ string.Format(" {0} ",  drawnWrong)
					+ " ) ");

				// month

				historyTime = historyData.HISTORY_TIME;
				// The counters restart from the session values before each period, so the day
				// total is not added into the month.
				drawnRight = historyData.DRAWN_RIGHT;
				drawnWrong = historyData.DRAWN_WRONG;
				pinyinRight = historyData.PINYIN_RIGHT;
				pinyinWrong = historyData.PINYIN_WRONG;

				history = connection.Query<HistoryData>(
					string.Format(
						"SELECT * FROM DRAWING_HISTORY_MONTH WHERE HISTORY_YEAR = {0} AND HISTORY_MONTH = {1}",
						historyData.HISTORY_YEAR,
						historyData.HISTORY_MONTH)
				);

				if (history.Count > 0)
				{
					historyTime += history[0].HISTORY_TIME;
					drawnRight += history[0].DRAWN_RIGHT;
					drawnWrong += history[0].DRAWN_WRONG;
					pinyinRight += history[0].PINYIN_RIGHT;
					pinyinWrong += history[0].PINYIN_WRONG;
				}
			
				// month
				connection.Execute(" INSERT OR REPLACE INTO DRAWING_HISTORY_MONTH (" + 
					" HISTORY_YEAR, " + 
					" HISTORY_MONTH, " + 
					" HISTORY_TIME," + 
					" PINYIN_RIGHT, " + 
					" PINYIN_WRONG, " + 
					" DRAWN_RIGHT, " + 
					" DRAWN_WRONG " + 
					" ) VALUES ( " + 
					string.Format(" {0}, ", historyData.HISTORY_YEAR) + 
					string.Format(" {0}, ", historyData.HISTORY_MONTH) +
					" " + historyTime.ToString().Replace(",", ".") + ", " +
			 		string.Format(" {0}, ", pinyinRight) +
					string.Format(" {0}, ", pinyinWrong) +
					string.Format(" {0}, ", drawnRight) +
					string.Format(" {0} ", drawnWrong) +
					" ) ");

				// year 

				historyTime = historyData.HISTORY_TIME;
				drawnRight = historyData.DRAWN_RIGHT;
				drawnWrong = historyData.DRAWN_WRONG;
				pinyinRight = historyData.PINYIN_RIGHT;
				pinyinWrong = historyData.PINYIN_WRONG;

				history = connection.Query<HistoryData>(
					string.Format(
						"SELECT * FROM DRAWING_HISTORY_YEAR WHERE HISTORY_YEAR = {0} ",
						historyData.HISTORY_YEAR)
				);

				if (history.Count > 0)
				{
					historyTime += history[0].HISTORY_TIME;
					drawnRight += history[0].DRAWN_RIGHT;
					drawnWrong += history[0].DRAWN_WRONG;
					pinyinRight += history[0].PINYIN_RIGHT;
					pinyinWrong += history[0].PINYIN_WRONG;
				}

				connection.Execute(" INSERT OR REPLACE INTO DRAWING_HISTORY_YEAR (" + 
					" HISTORY_YEAR, " + 
					" HISTORY_TIME," + 
					" PINYIN_RIGHT, " + 
					" PINYIN_WRONG, " + 
					" DRAWN_RIGHT, " + 
					" DRAWN_WRONG " + 
					" ) VALUES ( " + 
					string.Format(" {0}, ", historyData.HISTORY_YEAR) +
					" " + historyTime.ToString().Replace(",", ".") + ", " +
			 		string.Format(" {0}, ", pinyinRight) +
					string.Format(" {0}, ", pinyinWrong) +
					string.Format(" {0}, ", drawnRight) +
					string.Format(" {0} ", drawnWrong) +
					" ) ");
			}

			Utils.CloseConnection(connection);
		}

		#endregion

		/// <summary>
		/// Returns the current study ids from lists switched on for study, plus the current
		/// favourites when StudyFavoriteList is on; UNION drops ids found in both parts. The list
		/// is also stored in the cache field.
		/// </summary>
		public List<string> GetCurrentElements()
		{
			var connection = ADO.GetConnection();

			var sql = @" SELECT  DS.STUDY_ID
									FROM  DRAWING_STUDY DS
									JOIN DRAWING_LIST_STUDY DLS ON (DLS.STUDY_ID = DS.STUDY_ID)
									JOIN DRAWING_LIST DL ON (DL.LIST_ID = DLS.LIST_ID AND DL.STUDY = 1)
									WHERE 
									 DS.IS_CURRENT = 1 " +
									(App.Settings.StudyFavoriteList ? @" UNION
																		 SELECT  DS.STUDY_ID
																			FROM  DRAWING_STUDY DS
																			WHERE 
																				DS.IS_CURRENT = 1 
																				 AND FAVORITE = 1 " : "");

			var list = connection.Query<STUDY>(sql).Select(x => x.STUDY_ID).ToList();

			this.currentElements = list;

			Utils.CloseConnection(connection);

			return list;
		}

		/// <summary>
		/// Each part of the query yields one COUNT row, and the ROW_COUNT values of the rows
		/// returned are summed.
		/// </summary>
		public int GetCurrentElementsCount()
		{
			var connection = ADO.GetConnection();

			var sql = @" SELECT  COUNT(DS.STUDY_ID) AS ROW_COUNT
							FROM
								DRAWING_STUDY DS
						JOIN DRAWING_LIST_STUDY DLS ON (DLS.STUDY_ID = DS.STUDY_ID)
						JOIN DRAWING_LIST DL ON (DL.LIST_ID = DLS.LIST_ID AND DL.STUDY = 1)
					WHERE 
					 DS.IS_CURRENT = 1 " +
					 (App.Settings.StudyFavoriteList ? @" UNION
															SELECT  COUNT(DS.STUDY_ID) AS ROW_COUNT
														FROM  DRAWING_STUDY DS
														WHERE 
															DS.IS_CURRENT = 1 AND FAVORITE = 1 " : "");

			var test = connection.Query<COUNT>(sql);

			var rows = test.ToList().Sum(x => x.ROW_COUNT);

			Utils.CloseConnection(connection);

			return rows;
		}

		/// <summary>
		/// Marks the ids in one transaction. If that fails, it waits one second, blocking the
		/// calling thread, then runs the updates again without a transaction and logs a second
		/// failure.
		/// </summary>
		public void UpdateCurrentElements(List<string> elements)
		{
			var connection = ADO.GetConnection();

			try
			{
				connection.BeginTransaction();

				foreach (var studyId in elements)
					connection.Execute("UPDATE DRAWING_STUDY SET IS_CURRENT = 1 WHERE STUDY_ID = ? ", studyId);

				connection.Commit();
			}
			catch (Exception e)
			{
				Console.WriteLine("----------------------------- UPDATE CURRENT : ERROR 1" + e);

				// retry in 1 second

				try
				{
					Task.Delay(1000).Wait();

					foreach (var studyId in elements)
						connection.Execute("UPDATE DRAWING_STUDY SET IS_CURRENT = 1 WHERE STUDY_ID = ? ", studyId);
				}
				catch (Exception e2)
				{
					Console.WriteLine("----------------------------- UPDATE CURRENT : ERROR 2 - "+ e2);
				}
			}

			Utils.CloseConnection(connection);
		}

		public void UpdateCurrentElement(string element)
		{
			var connection = ADO.GetConnection();

			connection.Execute("UPDATE DRAWING_STUDY SET IS_CURRENT = 1 WHERE STUDY_ID = ? ", element);

			Utils.CloseConnection(connection);
		}

		/// <summary>
		/// With database true, IS_CURRENT is cleared on every study row but the cache is left as it
		/// is. With false, only the cache is dropped, so the next CurrentElements read queries
		/// again.
		/// </summary>
		public void ResetCurrentElements(bool database = true)
		{
			if (database)
			{
				var connection = ADO.GetConnection();

				connection.Execute("UPDATE DRAWING_STUDY SET IS_CURRENT = 0 ");

				Utils.CloseConnection(connection);
			}
			else
			{
				currentElements = null;
			}
		}

		/// <summary>
		/// Clears the flag for one id only; the CurrentElements cache is not touched.
		/// </summary>
		public void RemoveCurrentElement(string studyId)
		{
			var connection = ADO.GetConnection();

			connection.Execute(@"UPDATE DRAWING_STUDY
									SET IS_CURRENT = 0
								WHERE STUDY_ID = ? ", studyId);

			Utils.CloseConnection(connection);
		}

		#region  -->examples

		/// <summary>
		/// LOAD MORE EXEMPLES (INFINITE SCROLLER)
		/// </summary>
		/// <param name="from"></param>
		/// <param name="search"></param>
		/// <returns></returns>
		public List<DictionaryEntry> GetExamples(int from = 0, string search = "")
		{
			// Returns a page of 50 examples starting at row offset from, so from 100 gives the
			// 101st to the 150th row. Rows without a STRUCTURE_LEVEL sort as 'Z'.
			var connection = ADO.GetConnection();

			var sql = @" SELECT E.*
							FROM
								EXAMPLES E {where} 
							ORDER BY COALESCE(STRUCTURE_LEVEL, 'Z') " +
				string.Format(" LIMIT {0}, 50 ", from);

			var list = new List<DictionaryEntry>();

			if (!string.IsNullOrEmpty(search))
			{
				// The same pattern is bound three times, to match the sentence, the lowercased
				// pinyin and the lowercased English.
				var where = " WHERE CHINESE LIKE ? OR LOWER(PINYIN) LIKE ? OR LOWER(ENGLISH) LIKE ? ";

				sql = sql.Replace("{where}", where);

				list = connection.Query<DictionaryEntry>(sql,
					"%" + search + "%", "%" + search + "%", "%" + search + "%");
			}
			else
			{
				sql = sql.Replace("{where}", "");

				list = connection.Query<DictionaryEntry>(sql);
			}

			Utils.CloseConnection(connection);

			return list;
		}

		#endregion



		/// <summary>
		/// MAIN CHARACTER DATABSE - RADICALS
		/// </summary>
		/// <returns></returns>
		public List<DictionaryEntry> GetRadicals(int retry = -1)
		{
			// GroupName is built in SQL from the stroke count, the localized Stroke label and an
			// "s" for more than one stroke; a count of 3 gives "3 ", the label and "s". On failure
			// the method calls itself with retry + 1. Starting from -1, that makes at most five
			// attempts before it returns an empty list.
			var connection = ADO.GetConnection();

			var sql = @" SELECT 
						R.CHARACTER AS RADICAL
						,  R.CODE
						,  R.STROKE
						,  R.STROKE||' " + Localization.Language[App.Language].Stroke + @"'||(IIF (R.STROKE > 1, 's', '')) AS GroupName
						,  1 AS IN_DATABASE
						,  COALESCE(DS.IS_TRADITIONAL, 0) AS IS_TRADITIONAL " +
					  @"FROM
							UNIHAN_RADICAL R
					 LEFT JOIN DRAWING_STUDY DS ON (DS.STUDY_ID = R.CHARACTER)
					ORDER BY STROKE, CODE ";

			try
			{
				var list = connection.Query<DictionaryEntry>(sql);

				Utils.CloseConnection(connection);

				return list;
			}
			catch
			{
				if (retry < 3)
					return GetRadicals(retry + 1);

				return new List<DictionaryEntry>();
			}
		}

		/// <summary>
		/// MAIN CHARACTER DATABSE - CHARACTERS
		/// </summary>
		/// <param name="radicalCode"></param>
		/// <returns></returns>
		public List<DictionaryEntry> GetCharacters(string radicalCode, int retry = -1)
		{
			// Lists the UNIHAN_CHARACTER rows of one radical code, with the same grouping label
			// and the same retry count as GetRadicals.
			var connection = ADO.GetConnection();

			var sql = @" SELECT  
							C.CHARACTER AS RADICAL
							,  C.CODE
							,  C.STROKE
							,  C.STROKE||' " + Localization.Language[App.Language].Stroke + @"'||(IIF (C.STROKE > 1, 's', '')) AS GroupName
							,  IN_DATABASE
							,  IS_RADICAL
							,  COALESCE(DS.IS_TRADITIONAL, 0) AS IS_TRADITIONAL
						FROM
							UNIHAN_CHARACTER C
						LEFT JOIN DRAWING_STUDY DS ON (DS.STUDY_ID = C.CHARACTER)
						WHERE C.CODE = ? ORDER BY CODE ";

			try
			{
				var list = connection.Query<DictionaryEntry>(sql, radicalCode);
				Utils.CloseConnection(connection);

				return list;
			}
			catch
			{
				if (retry < 3)
					return GetCharacters(radicalCode, retry + 1);

				return new List<DictionaryEntry>();
			}
		}

		/// <summary>
		/// MAIN CHARACTER DATABSE - PINYIN
		/// </summary>
		/// <param name="character"></param>
		/// <returns></returns>
		public DictionaryEntry GetCharacter(string character)
		{
			// Returns the first UNIHAN_READING row, or null when there is none; the connection is
			// handed back in the finally block after the row is picked.
			var connection = ADO.GetConnection();

			var sql = @" SELECT  
							R.CHARACTER AS RADICAL
							,  R.PINYIN
							,  R.DEFINITION
							,  R.NB_STROKE
						FROM
							UNIHAN_READING R 
						WHERE R.CHARACTER = ? ";

			var list = connection.Query<DictionaryEntry>(sql, character);

			try
			{
				return list.Count > 0 ? list[0] : null;
			}
			finally
			{
				Utils.CloseConnection(connection);
			}
		}

		/// <summary>
		/// GET CHARACTER VARIANTS AND THEIR READINGS
		/// </summary>
		/// <param name="character"></param>
		/// <returns></returns>
		public List<DictionaryEntry> GetVariants(string character)
		{
			// IN_DATABASE is 1 when the variant has a study row; IS_VARIANT is 1 on every row.
			var connection = ADO.GetConnection();

			var sql = @" SELECT  V.*
							,  R.*
							, " + DrawingStudyColumns +
					  @",  IIF (DS.STUDY_ID IS NULL, 0, 1) AS IN_DATABASE
							,  1 AS IS_VARIANT
						FROM
							UNIHAN_VARIANT V 
					 JOIN UNIHAN_READING R ON (R.CHARACTER = V.CHARACTER)
							LEFT JOIN DRAWING_STUDY DS ON (DS.STUDY_ID = V.CHARACTER)
						WHERE V.CHARACTER = ? ";

			var list = connection.Query<DictionaryEntry>(sql, character);

			Utils.CloseConnection(connection);

			return list;
		}


		/// <summary>
		/// MAIN + WORDS STUDY: GET SIGNIFICANT STROKES FOR CHARACTER
		/// </summary>
		/// <param name="searchString"></param>
		/// <param name="complete"></param>
		/// <returns></returns>
		public List<CharacterStrokes> CharacterStrokes(string searchString, bool complete = false)
		{
			// Returns one trimmed character or, with complete, every CHARACTERS row whose
			// DRAWING_LEVEL exceeds 7.
			var connection = ADO.GetConnection();

			var sql = @" SELECT  *  FROM  CHARACTERS S " +
					  (!complete ? " WHERE S.CHARACTER = ? " : " WHERE S.DRAWING_LEVEL > 7");

			var list = !complete ? connection.Query<CharacterStrokes>(sql, searchString.Trim()) : connection.Query<CharacterStrokes>(sql);

			Utils.CloseConnection(connection);

			return list;
		}

		#region  -->history methods

		/// <summary>
		/// SET HISTORY ON
		/// </summary>
		/// <param name="drawingStudy"></param>
		public void UpdateHistory(DrawingStudy drawingStudy)
		{
			// Flags the word as seen and stores the current time in ticks. The object's WORD is
			// the STUDY_ID that gets updated, and any error is ignored.
			try
			{
				var connection = ADO.GetConnection();

				var sql = string.Format(@" UPDATE DRAWING_STUDY SET HISTORY = 1,
																HISTORY_DATE = {0}
									", System.DateTime.Now.Ticks) +
							@" WHERE STUDY_ID = ? ";

				connection.Execute(sql, drawingStudy.WORD);

				Utils.CloseConnection(connection);
			}
			catch
			{
			}
		}

		/// <summary>
		/// COUNT FOR HISTORY (ON TABLAYOUT)
		/// </summary>
		/// <returns></returns>
		public (int history, int favorite) GetHistoryFavoriteCount()
		{
			// Each count has its own try, so a failing query leaves its count at 0.
			var connection = ADO.GetConnection();

			int historyCount = 0;
			int favoriteCount = 0;

			string sql = "";

			try
			{
				 sql = @" SELECT  COUNT(DS.STUDY_ID) AS ROW_COUNT
							FROM
								DRAWING_STUDY DS
						WHERE DS.HISTORY = 1";

				 historyCount = connection.Query<COUNT>(sql)[0].ROW_COUNT;
			}
			catch
			{
			}

			try
			{

				sql = @" SELECT  COUNT(DS.STUDY_ID) AS ROW_COUNT
							FROM
								DRAWING_STUDY DS
						WHERE DS.FAVORITE = 1";

				favoriteCount = connection.Query<COUNT>(sql)[0].ROW_COUNT;

			}
			catch { }

			Utils.CloseConnection(connection);

			return (historyCount, favoriteCount);
		}

		/// <summary>
		/// COUNT FOR TODAY'S LIST (ON HOME)
		/// </summary>
		/// <returns></returns>
		public int GetTodayStudiedCount()
		{
			// The start of the day is now minus as many hours as the current hour, with minutes
			// and seconds kept: at 14:25 it is 00:25 today. The method counts included rows with a
			// drawing or pinyin time after that point.
			var connection = ADO.GetConnection();

			DateTime now = DateTime.Now;

			var today = now.AddHours(DateTime.Now.Hour * -1);

			var sql = @" SELECT  COUNT(DS.STUDY_ID) AS ROW_COUNT
							FROM
								DRAWING_STUDY DS " +
					  string.Format(@" WHERE DS.INCLUDED AND (DS.LAST_DRAWN_RIGHT > {0} OR DS.LAST_DRAWN_WRONG > {1} OR DS.LAST_PINYIN > {2}) ", today.Ticks, today.Ticks, today.Ticks);

			var test = connection.Query<COUNT>(sql);

			var rows = test[0].ROW_COUNT;

			Utils.CloseConnection(connection);

			return rows;
		}

		#endregion

		#region  -->drawing lists

		/// <summary>
		/// ENTRY_COUNT counts the distinct ids in each list, and ADDED_COUNT those whose study row
		/// has ADDED set. An id of -1 returns every list.
		/// </summary>
		public List<DrawingList> GetDrawingLists(int id = -1, SQLiteConnection connection = null)
		{
			var newConnection = false;

			if (connection == null)
			{
				connection = ADO.GetConnection();

				newConnection = true;
			}

			var sql = @" SELECT  L.*
							,  (SELECT COUNT(DISTINCT DL.STUDY_ID)
									FROM DRAWING_LIST_STUDY DL WHERE DL.LIST_ID = L.LIST_ID) AS ENTRY_COUNT
							,  (SELECT COUNT(DISTINCT DL.STUDY_ID)
									FROM DRAWING_LIST_STUDY DL JOIN DRAWING_STUDY DS ON (DL.STUDY_ID = DS.STUDY_ID AND DS.ADDED != 0)
									WHERE DL.LIST_ID = L.LIST_ID) AS ADDED_COUNT
					FROM
						DRAWING_LIST L ";

			if (id != -1) sql += @" WHERE " + string.Format(" L.LIST_ID = {0} ", id);

			try
			{
				return connection.Query<DrawingList>(sql);
			}
			catch (Exception e)
			{
				Console.WriteLine("------------------------------------------" + e);

				Console.WriteLine(sql);

				return new List<DrawingList>();
			}
			finally
			{
				if (newConnection) Utils.CloseConnection(connection);
			}
		}

		/// <summary>
		/// Copies a list and its memberships. The new LIST_ID is read as MAX(LIST_ID) right after
		/// the insert, then every DRAWING_LIST_STUDY row of the source list is inserted again under
		/// it. Returns the new id, or 0 when the insert or the id lookup throws.
		/// </summary>
		public int DuplicateDrawingLists(DrawingList list, SQLiteConnection connection = null)
		{
			var newConnection = false;

			if (connection == null)
			{
				connection = ADO.GetConnection();

				newConnection = true;
			}

			var id = 0;

			var sql = @" INSERT INTO DRAWING_LIST (NAME, DESCRIPTION, GROUP_NAME, DATE_CREATION, DATE_UPDATE, STUDY, UUID)
					VALUES (?, ?, ?, ?, ?, ?, ?) ";

			try
			{
				connection.Execute(sql, list.NAME.Replace("'", "''"), list.DESCRIPTION.Replace("'", "''"),
					list.GROUP_NAME.Replace("'", "''"),
					list.DATE_CREATION, list.DATE_UPDATE, list.STUDY, list.UUID.Replace("'", "''"));

				sql = @" SELECT MAX(L.LIST_ID) AS MAX_ID
						FROM
							DRAWING_LIST L ";

				id = connection.Query<MAX>(sql)[0].MAX_ID;

				sql = string.Format(
					@"INSERT INTO DRAWING_LIST_STUDY(LIST_ID, STUDY_ID, SECTION) SELECT {0}, DLS.STUDY_ID, DLS.SECTION FROM DRAWING_LIST_STUDY DLS WHERE DLS.LIST_ID = {1} ",
					id, list.LIST_ID);

				connection.Execute(sql);

				if (newConnection) Utils.CloseConnection(connection);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);
			}

			return id;
		}

		/// <summary>
		/// Without idKown, the database assigns the id and MAX(LIST_ID) reads it back. With idKown,
		/// the list's own LIST_ID is inserted and returned unchanged.
		/// </summary>
		public int InsertDrawingLists(DrawingList list, bool idKown = false, SQLiteConnection connection = null)
		{
			var newConnection = false;

			if (connection == null)
			{
				connection = ADO.GetConnection();

				newConnection = true;
			}

			var id = 0;

			if (!idKown)
			{
				var sql = @" INSERT INTO DRAWING_LIST (NAME, DESCRIPTION, GROUP_NAME, DATE_CREATION, DATE_UPDATE, STUDY, UUID)
					VALUES (?, ?, ?, ?, ?, ?, ?) ";

				try
				{
					connection.Execute(sql, list.NAME.Replace("'", "''"),
						list.DESCRIPTION.Replace("'", "''"), list.GROUP_NAME.Replace("'", "''"),
						list.DATE_CREATION, list.DATE_UPDATE, list.STUDY, list.UUID.Replace("'", "''"));

					sql = @" SELECT MAX(L.LIST_ID) AS MAX_ID
						FROM
							DRAWING_LIST L ";

					id = connection.Query<MAX>(sql)[0].MAX_ID;

					if (newConnection) Utils.CloseConnection(connection);
				}
				catch (Exception e)
				{
					Console.WriteLine(e.ToString());
					Console.WriteLine(sql);
				}
			}
			else
			{
				var sql = @" INSERT INTO DRAWING_LIST (LIST_ID, NAME, DESCRIPTION, GROUP_NAME, DATE_CREATION, DATE_UPDATE, STUDY, UUID)
					VALUES (?, ?, ?, ?, ?, ?, ?, ?) ";

				id = list.LIST_ID;

				try
				{
					connection.Execute(sql, list.LIST_ID, list.NAME.Replace("'", "''"),
						list.DESCRIPTION.Replace("'", "''"), list.GROUP_NAME.Replace("'", "''"),
						list.DATE_CREATION, list.DATE_UPDATE, list.STUDY, list.UUID.Replace("'", "''"));

					if (newConnection) Utils.CloseConnection(connection);
				}
				catch (Exception e)
				{
					Console.WriteLine(e.ToString());
					Console.WriteLine(sql);
				}
			}

			return id;
		}

		/// <summary>
		/// UUID is not written, and STUDY is bound as the text "1" or "0".
		/// </summary>
		public void UpdateDrawingLists(DrawingList list)
		{
			var connection = ADO.GetConnection();

			var sql = @" UPDATE DRAWING_LIST SET
					NAME = ?
					, DESCRIPTION = ?
					, GROUP_NAME = ?
					, DATE_CREATION = ?
					, DATE_UPDATE = ?
					, STUDY = ?
				WHERE LIST_ID = ? ";

			try
			{
				connection.Execute(sql,
					list.NAME,
					list.DESCRIPTION,
					list.GROUP_NAME,
					list.DATE_CREATION,
					list.DATE_UPDATE,
					list.STUDY ? "1" : "0",
					list.LIST_ID);

				Utils.CloseConnection(connection);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);
			}
		}

		/// <summary>
		/// Setting UUID to NULL is the only change this method makes to the list row.
		/// </summary>
		public void MakeEditableDrawingList(DrawingList list)
		{
			var connection = ADO.GetConnection();

			var sql = @" UPDATE DRAWING_LIST SET
					UUID = NULL
				WHERE LIST_ID = ? ";

			try
			{
				connection.Execute(sql, list.LIST_ID);

				Utils.CloseConnection(connection);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);
			}

		}

		/// <summary>
		/// The memberships are deleted first, then the list row.
		/// </summary>
		public void DeleteDrawingList(int listId)
		{
			var connection = ADO.GetConnection();

			var sql = @" DELETE FROM DRAWING_LIST_STUDY WHERE LIST_ID = ? ";

			connection.Execute(sql, listId);

			sql = @" DELETE FROM DRAWING_LIST WHERE LIST_ID = ? ";

			connection.Execute(sql, listId);

			Utils.CloseConnection(connection);
		}

		/// <summary>
		/// Removes every membership and then every list, using the caller's connection when one is
		/// given.
		/// </summary>
		public void DeleteAllDrawingList(SQLiteConnection connection = null)
		{
			var newConnection = false;

			if (connection == null)
			{
				connection = ADO.GetConnection();

				newConnection = true;
			}

			var sql = @" DELETE FROM DRAWING_LIST_STUDY WHERE LIST_ID IS NOT NULL";
			connection.Execute(sql);

			sql = @" DELETE FROM DRAWING_LIST WHERE LIST_ID IS NOT NULL";
			connection.Execute(sql);

			if (newConnection) Utils.CloseConnection(connection);
		}

		#endregion

		#region  -->drawing studies

		/// <summary>
		/// BACKUP/SYNC FUNCTION
		/// </summary>
		/// <returns></returns>
		public List<DrawingStudy> GetAllDrawingStudies()
		{
			// Selects every study row that carries user state: added, in a list, favourite or in
			// history. A row that sits in several lists with different sections comes back once
			// per section.
			var connection = ADO.GetConnection();

			var list = new List<DrawingStudy>();

			try
			{
				var sql = @" SELECT DISTINCT " + DrawingStudyColumns + @", DLS.SECTION
							FROM
								DRAWING_STUDY DS
					 LEFT JOIN DRAWING_LIST_STUDY DLS ON (DLS.STUDY_ID = DS.STUDY_ID)
					 LEFT JOIN DRAWING_LIST DL ON (DLS.LIST_ID = DL.LIST_ID)
					WHERE DS.ADDED = 1 OR DL.LIST_ID IS NOT NULL OR DS.FAVORITE = 1 OR DS.HISTORY = 1
					";

				list = connection.Query<DrawingStudy>(sql);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
			finally
			{
				if (connection != null) Utils.CloseConnection(connection);
			}

			return list;
		}

		/// <summary>
		/// inValue is inserted into the SQL as written, so it must be a parenthesized id list such
		/// as "(1, 2)". When given, it replaces the single LIST_ID test.
		/// </summary>
		public List<DrawingStudy> GetDrawingStudiesForCounts(DrawingList drawingList, string inValue = null)
		{
			var connection = ADO.GetConnection();

			var list = new List<DrawingStudy>();

			var sql = @" SELECT DISTINCT " + DrawingStudyColumns + @"
							FROM
								DRAWING_STUDY DS
						LEFT JOIN DRAWING_LIST_STUDY DL ON (DL.STUDY_ID = DS.STUDY_ID)
						WHERE " +
					  " ( " +
					  (string.IsNullOrEmpty(inValue)
						  ? string.Format(" DL.LIST_ID = {0} ", drawingList.LIST_ID)
						  : " DL.LIST_ID IN " + inValue + " ") +
					  " ) " +
					  (App.Settings.StudyFavoriteList ? " OR DS.FAVORITE = 1 " : "");

			try
			{
				list = connection.Query<DrawingStudy>(sql);
			}
			catch (Exception e)
			{
				Console.WriteLine(e + "\r\n" + sql);
			}
			finally
			{
				if (connection != null) Utils.CloseConnection(connection);
			}

			return list;
		}

		public List<DrawingStudy> GetFavoriteDrawingStudies()
		{
			var connection = ADO.GetConnection();

			List<DrawingStudy> list = new List<DrawingStudy>();

			var sql = @" SELECT " + DrawingStudyColumns + @"
							FROM
								DRAWING_STUDY DS
						WHERE DS.FAVORITE = 1 ";

			try
			{
				list = connection.Query<DrawingStudy>(sql);
			}
			catch (Exception e)
			{
				Console.WriteLine(e + "\r\n" + sql);
			}
			finally
			{
				if (connection != null) Utils.CloseConnection(connection);
			}

			return list;
		}

		/// <summary>
		/// Uses the same start of day as GetTodayStudiedCount, and also checks LAST_DRAWN_RIGHT,
		/// LAST_DRAWN_WRONG and LAST_PINYIN.
		/// </summary>
		public List<DrawingStudy> GetTodayDrawingStudies()
		{
			var connection = ADO.GetConnection();

			var list = new List<DrawingStudy>();

			DateTime today = DateTime.Now;

			var date = today.AddHours(DateTime.Now.Hour * -1);

			var sql = @" SELECT " + DrawingStudyColumns + @"
							FROM
								DRAWING_STUDY DS " +
					  string.Format(@" WHERE DS.INCLUDED = 1 AND (DS.LAST_DRAWN_RIGHT > {0} OR DS.LAST_DRAWN_WRONG > {1} OR DS.LAST_PINYIN > {2})", date.Ticks,
						  date.Ticks, date.Ticks);

			try
			{
				list = connection.Query<DrawingStudy>(sql);
			}
			catch (Exception e)
			{
				Console.WriteLine(e + "\r\n" + sql);
			}
			finally
			{
				if (connection != null) Utils.CloseConnection(connection);
			}

			return list;
		}

		/// <summary>
		/// GET DRAWINGSTUDIES FOR LIST TYPE (LIST ID)
		/// </summary>
		/// <param name="drawingList"></param>
		/// <param name="complete"></param>
		/// <param name="connection"></param>
		/// <param name="inValue"></param>
		/// <param name="charactersOnly"></param>
		/// <returns></returns>
		public List<DrawingStudy> GetDrawingStudies(DrawingList drawingList,
													bool complete = false,
													SQLiteConnection connection = null,
													string inValue = null,
													bool charactersOnly = false)
		{
			// Builds one of three queries. Without complete, it returns the list members plus all
			// favourites. With complete and a List type, it returns the members with dictionary
			// columns. With any other type, ListType chooses a query whose {join} slot takes the
			// filter. charactersOnly moves from words to their characters through
			// DRAWING_STUDY_CHARACTER.
			var newConnection = false;

			if (connection == null)
			{
				// WE DONT USE CACHED CONNECTIONS BECAUSE IT SLOWS DOWN EVERYHTING, AND I DONT KNOW WHY!

				connection = ADO.GetConnection();

				newConnection = true;
			}

			var list = new List<DrawingStudy>();

			var sql = "";

			try
			{
				if (!complete)
					sql = @" SELECT DISTINCT " + DrawingStudyColumns + @",
							IIF (LIST_ID IS NOT NULL, DL.SECTION, NULL)
							FROM
								DRAWING_STUDY DS
						LEFT JOIN DRAWING_LIST_STUDY DL ON (DL.STUDY_ID = DS.STUDY_ID)
						WHERE  ( " + (string.IsNullOrEmpty(inValue)
							 ? string.Format(" DL.LIST_ID = {0} ", drawingList.LIST_ID)
							 : " DL.LIST_ID IN " + inValue + " ") +
							@" ) OR DS.FAVORITE = 1 ";
				else if (drawingList.ListType == DrawingListType.List)
				{
					// A study id joins every dictionary row whose simplified or traditional form
					// equals it, so one word can return several rows.
					if (!charactersOnly)
						sql =
							@" SELECT  " + DrawingStudyColumns + @",
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.PINYIN1,
							D.PINYIN2,
							D.PINYIN3,
							D.ZHUYIN,
							D.ENGLISH,
							D.FRENCH,
							DLS.SECTION
						FROM
							DRAWING_LIST_STUDY DLS
								JOIN DRAWING_STUDY DS ON (DS.STUDY_ID = DLS.STUDY_ID)
								JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID)
						" + string.Format(" WHERE DLS.LIST_ID = {0} ", drawingList.LIST_ID);
					else
						sql =
							@" SELECT  " + DrawingStudyColumns + @",
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.PINYIN1,
							D.PINYIN2,
							D.PINYIN3,
							D.ZHUYIN,
							D.ENGLISH,
							D.FRENCH,
							DLS.SECTION
						FROM
							DRAWING_STUDY_CHARACTER DSC
								JOIN DRAWING_LIST_STUDY DLS ON (DLS.STUDY_ID = DSC.STUDY_ID)
								JOIN DRAWING_STUDY DS ON (DS.STUDY_ID = DSC.CHARACTER)
								JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID)
						" + string.Format(" WHERE DLS.LIST_ID = {0} ", drawingList.LIST_ID);
				}
				else
				{
					// For types other than Favorites, the query has a {join} slot and, with
					// StudyFavoriteList on, a UNION half for favourites. Today skips the list
					// tables and reads all study rows.
					if (drawingList.ListType != DrawingListType.Favorites)
					{
						if (!charactersOnly)
							sql = @" SELECT  " + DrawingStudyColumns + @",
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.PINYIN1,
							D.PINYIN2,
							D.PINYIN3,
							D.ZHUYIN,
							D.ENGLISH,
							D.FRENCH
						FROM " +

								  (drawingList.ListType != DrawingListType.Today
									? " DRAWING_LIST_STUDY DLS " +
									  " JOIN DRAWING_LIST DL ON (DL.LIST_ID = DLS.LIST_ID AND DL.STUDY = 1) " +
									  " JOIN DRAWING_STUDY DS ON (DS.STUDY_ID = DLS.STUDY_ID) "
									: " DRAWING_STUDY DS ") +


								  @" JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID) " +
								  " {join} " +
								  (App.Settings.StudyFavoriteList ? @" UNION
						SELECT  " + DrawingStudyColumns + @",
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.PINYIN1,
							D.PINYIN2,
							D.PINYIN3,
							D.ZHUYIN,
							D.ENGLISH,
							D.FRENCH
						FROM
							DRAWING_STUDY DS
						JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID)
						WHERE (DS.FAVORITE = 1) " : "");
						else
							sql = @" SELECT  " + DrawingStudyColumns + @",
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.PINYIN1,
							D.PINYIN2,
							D.PINYIN3,
							D.ZHUYIN,
							D.ENGLISH,
							D.FRENCH
						FROM
							DRAWING_STUDY_CHARACTER DSC
						JOIN DRAWING_STUDY DS ON (DS.STUDY_ID = DSC.CHARACTER)
						JOIN DRAWING_STUDY DS2 ON (DS2.STUDY_ID = DSC.STUDY_ID) " +
								  (drawingList.ListType != DrawingListType.Today
									? " JOIN DRAWING_LIST_STUDY DLS ON (DLS.STUDY_ID = DSC.STUDY_ID) " +
									  " JOIN DRAWING_LIST DL ON (DL.LIST_ID = DLS.LIST_ID AND DL.STUDY = 1) "
									: "") +
								  @" JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID)
						" +
								  " {join} " +
								  (App.Settings.StudyFavoriteList ? @" UNION
						SELECT " + DrawingStudyColumns + @",
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.PINYIN1,
							D.PINYIN2,
							D.PINYIN3,
							D.ZHUYIN,
							D.ENGLISH,
							D.FRENCH
						FROM
							DRAWING_STUDY_CHARACTER DSC
						JOIN DRAWING_STUDY DS ON (DS.STUDY_ID = DSC.CHARACTER)
						JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID)
						JOIN DRAWING_STUDY DS2 ON (DS2.STUDY_ID = DSC.STUDY_ID)
						WHERE (DS2.FAVORITE = 1) "
										: "");
					}
					else if (!charactersOnly)
					{
						sql = @"SELECT  " + DrawingStudyColumns + @",
									D.SIMPLIFIED,
									D.TRADITIONAL,
									D.PINYIN1,
									D.PINYIN2,
									D.PINYIN3,
									D.ZHUYIN,
									D.ENGLISH,
									D.FRENCH
								FROM
									DRAWING_STUDY DS
								JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID)
								WHERE DS.FAVORITE = 1 ";
					}
					else
					{
						sql = @" SELECT  " + DrawingStudyColumns + @",
									D.SIMPLIFIED,
									D.TRADITIONAL,
									D.PINYIN1,
									D.PINYIN2,
									D.PINYIN3,
									D.ZHUYIN,
									D.ENGLISH,
									D.FRENCH
								FROM
									DRAWING_STUDY_CHARACTER DSC
								JOIN DRAWING_STUDY DS ON (DS.STUDY_ID = DSC.CHARACTER)
								JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID)
								JOIN DRAWING_STUDY DS2 ON (DS2.STUDY_ID = DSC.STUDY_ID)
								WHERE DS2.FAVORITE = 1 ";
					}

					// The filter applies to DS for words, and to DS2, the word row, when
					// characters are returned.
					var dsTable = !charactersOnly ? "DS" : "DS2";

					switch (drawingList.ListType)
					{
						case DrawingListType.Current:

							// The UNION half ends with its own WHERE, so the filter is appended
							// there with AND to cover the favourites as well; the same filter
							// fills {join} for the first half.
							if (App.Settings.StudyFavoriteList)
								sql += "\r\n" +
									   " AND " + dsTable + ".IS_CURRENT = 1 AND " + dsTable + ".INCLUDED = 1 ";

							sql = sql.Replace("{join}", " WHERE " + dsTable + ".IS_CURRENT = 1 AND " + dsTable + ".INCLUDED = 1 ");

							break;
						case DrawingListType.Today:

							var date1 = DateTime.Now;

							// Same start time as GetTodayStudiedCount: the current hour is removed
							// and minutes and seconds are kept.
							var date = date1.AddHours(DateTime.Now.Hour * -1);

							if (App.Settings.StudyFavoriteList)
								sql += string.Format(@" AND {0}.INCLUDED = 1 AND ({1}.LAST_DRAWN_RIGHT > {2} OR {3}.LAST_DRAWN_WRONG > {4} OR {5}.LAST_PINYIN_RIGHT > {6} " +
									" OR {7}.LAST_PINYIN_WRONG > {8} OR {9}.LAST_DRAWN > {10} OR {11}.LAST_PINYIN > {12}) ", dsTable, dsTable, date.Ticks,
									dsTable, date.Ticks, dsTable, date.Ticks, dsTable, date.Ticks, dsTable, date.Ticks, dsTable, date.Ticks);

							// A row counts as studied today when any of the six timestamps is
							// later than the start of the day.
							sql = sql.Replace("{join}", string.Format(@" WHERE {0}.INCLUDED = 1 AND ({1}.LAST_DRAWN_RIGHT > {2} OR {3}.LAST_DRAWN_WRONG > {4} OR {5}.LAST_PINYIN_RIGHT > {6} " +
								" OR {7}.LAST_PINYIN_WRONG > {8} OR {9}.LAST_DRAWN > {10} OR {11}.LAST_PINYIN > {12})", dsTable, dsTable, date.Ticks,
								dsTable, date.Ticks, dsTable, date.Ticks, dsTable, date.Ticks, dsTable, date.Ticks, dsTable, date.Ticks));

							break;
						// Known words have DRAWING_LEVEL 10 and a last wrong drawing no later than
						// the last right one.
						case DrawingListType.Known:

							if (App.Settings.StudyFavoriteList)
								sql += "\r\n" + "" +
									   " AND " + dsTable + ".INCLUDED = 1 AND " + dsTable + ".DRAWING_LEVEL = 10 AND " + dsTable +
									   ".LAST_DRAWN_WRONG <= " +
									   dsTable + ".LAST_DRAWN_RIGHT ";

							sql = sql.Replace("{join}", " WHERE " + dsTable + ".INCLUDED = 1 AND " + dsTable + ".DRAWING_LEVEL = 10 AND " + dsTable +
								 ".LAST_DRAWN_WRONG <= " + dsTable + ".LAST_DRAWN_RIGHT ");

							break;
						// Difficult words have more wrong than right drawings in total, or more
						// wrong than right pinyin answers.
						case DrawingListType.Difficult:

							if (App.Settings.StudyFavoriteList)
								sql += "\r\n" +
									   " AND " + dsTable + ".INCLUDED = 1 AND (" + dsTable + ".DRAWN_WRONG > " + dsTable + ".DRAWN_RIGHT OR " +
									   dsTable + ".PINYIN_WRONG > " + dsTable + ".PINYIN_RIGHT) ";

							sql = sql.Replace("{join}", " AND " + dsTable + ".INCLUDED = 1 AND (" + dsTable + ".DRAWN_WRONG > " + dsTable +
								".DRAWN_RIGHT OR " + dsTable + ".PINYIN_WRONG > " + dsTable + ".PINYIN_RIGHT)");

							break;
						// Errors keeps words whose latest drawing or latest pinyin answer was
						// wrong.
						case DrawingListType.Errors:

							if (App.Settings.StudyFavoriteList)
								sql += "\r\n" +
									   " AND " + dsTable + ".INCLUDED = 1 AND (" + dsTable + ".LAST_DRAWN_WRONG > " + dsTable +
									   ".LAST_DRAWN_RIGHT OR " +
									   dsTable + ".LAST_PINYIN_WRONG > " + dsTable + ".LAST_PINYIN_RIGHT) ";

							sql = sql.Replace("{join}", " WHERE " + dsTable + ".INCLUDED = 1 AND (" + dsTable +
								".LAST_DRAWN_WRONG > " + dsTable + ".LAST_DRAWN_RIGHT OR " +
								dsTable + ".LAST_PINYIN_WRONG > " + dsTable + ".LAST_PINYIN_RIGHT)");

							break;
					}
				}

				// Any {join} slot still left, for a type without a case in the switch, is removed
				// before the query runs.
				list = connection.Query<DrawingStudy>(sql.Replace("{join}", ""));
			}
			catch (Exception e)
			{
				Console.WriteLine(e + "\r\n" + sql);
			}
			finally
			{
				if (newConnection && connection != null) Utils.CloseConnection(connection);
			}

			return list;
		}

		/// <summary>
		/// Returns the members of one list with their section.
		/// </summary>
		public List<DrawingStudy> GetDrawingStudiesForCloud(DrawingList drawingList)
		{
			var connection = ADO.GetConnection();

			var list = new List<DrawingStudy>();

			try
			{
				var sql = @" SELECT DISTINCT " + DrawingStudyColumns + @", DL.SECTION
							FROM
								DRAWING_STUDY DS
						LEFT JOIN DRAWING_LIST_STUDY DL ON (DL.STUDY_ID = DS.STUDY_ID)
						WHERE " + string.Format(" DL.LIST_ID = {0} ", drawingList.LIST_ID);

				list = connection.Query<DrawingStudy>(sql.Replace("{join}", "").Replace("{join2}", ""));
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
			finally
			{
				if (connection != null) Utils.CloseConnection(connection);
			}

			return list;
		}

		/// <summary>
		/// Returns full DRAWING_STUDY rows of one list with their section, for the CheckDatabase
		/// export. There is no catch, so failures reach the caller.
		/// </summary>
		private List<DrawingStudy> GetDrawingStudiesForUpdate(SQLiteConnection connection, DrawingList drawingList)
		{
			var newConnection = false;

			if (connection == null)
			{
				// WE DONT USE CACHED CONNECTIONS BECAUSE IT SLOWS DOWN EVERYHTING, AND I DONT KNOW WHY!

				connection = ADO.GetConnection();

				newConnection = true;
			}

			var list = new List<DrawingStudy>();

			try
			{
				var sql = @" SELECT  DS.*
							, DL.SECTION
							FROM
								DRAWING_STUDY DS
						JOIN DRAWING_LIST_STUDY DL ON (DL.STUDY_ID = DS.STUDY_ID)
						WHERE " + string.Format(" DL.LIST_ID = {0} ", drawingList.LIST_ID);

				list = connection.Query<DrawingStudy>(sql.Replace("{join}", ""));
			}
			finally
			{
				if (newConnection && connection != null) Utils.CloseConnection(connection);
			}

			return list;
		}

		/// <summary>
		/// Returns full favourite rows for the export; a failure reaches CheckDatabase, which wraps
		/// this call in its own try.
		/// </summary>
		private List<DrawingStudy> GetFavoriteDrawingStudies(SQLiteConnection connection)
		{
			var newConnection = false;

			if (connection == null)
			{
				// WE DONT USE CACHED CONNECTIONS BECAUSE IT SLOWS DOWN EVERYHTING, AND I DONT KNOW WHY!

				connection = ADO.GetConnection();

				newConnection = true;
			}

			var list = new List<DrawingStudy>();

			try
			{
				var sql = @" SELECT  DS.*
							FROM
								DRAWING_STUDY DS
						WHERE " + string.Format(" DS.FAVORITE = 1 ");

				list = connection.Query<DrawingStudy>(sql.Replace("{join}", ""));
			}
			finally
			{
				if (newConnection && connection != null) Utils.CloseConnection(connection);
			}

			return list;
		}

		/// <summary>
		/// Returns full history rows for the export, handled in CheckDatabase the same way as the
		/// favourites.
		/// </summary>
		private List<DrawingStudy> GetHistoryDrawingStudies(SQLiteConnection connection)
		{
			var newConnection = false;

			if (connection == null)
			{
				// WE DONT USE CACHED CONNECTIONS BECAUSE IT SLOWS DOWN EVERYHTING, AND I DONT KNOW WHY!

				connection = ADO.GetConnection();

				newConnection = true;
			}

			var list = new List<DrawingStudy>();

			try
			{
				var sql = @" SELECT  DS.*
							FROM
								DRAWING_STUDY DS
						WHERE " + string.Format(" DS.HISTORY = 1 ");

				list = connection.Query<DrawingStudy>(sql.Replace("{join}", ""));
			}
			finally
			{
				if (newConnection && connection != null) Utils.CloseConnection(connection);
			}

			return list;
		}

		/// <summary>
		/// DRAWING WIKI
		/// </summary>
		/// <param name="localList"></param>
		/// <param name="character"></param>
		/// <param name="connection"></param>
		/// <returns></returns>
		public List<DrawingStudy> GetDrawingStudiesFromCharacter(bool localList,
																 string character,
																 SQLiteConnection connection = null)
		{
			// With localList, the list tables are joined, so only studies that belong to a list
			// come back. There is one row per list and matching dictionary row, carrying the list
			// name, group and section.
			var newConnection = false;

			if (connection == null)
			{
				// WE DONT USE CACHED CONNECTIONS BECAUSE IT SLOWS DOWN EVERYHTING, AND I DONT KNOW WHY!

				connection = ADO.GetConnection();

				newConnection = true;
			}

			var list = new List<DrawingStudy>();

			try
			{
				var sql = @" SELECT  " + DrawingStudyColumns + @",
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.PINYIN1,
							D.PINYIN2,
							D.PINYIN3,
							D.ZHUYIN,
							D.ENGLISH,
							D.FRENCH " +
						  (localList
							  ? " , DL.NAME AS LIST_NAME,  DL.GROUP_NAME AS LIST_GROUP,  DLS.SECTION "
							  : "") +
						  @"FROM
							DRAWING_STUDY DS " +
						  (localList
							  ? " JOIN DRAWING_LIST_STUDY DLS ON (DLS.STUDY_ID = DS.STUDY_ID) " +
								" JOIN DRAWING_LIST DL ON (DL.LIST_ID = DLS.LIST_ID) "
							  : "") +
						  @" JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID)
						WHERE DS.STUDY_ID = ? ";

				list = connection.Query<DrawingStudy>(sql, character);
			}
			finally
			{
				if (newConnection) Utils.CloseConnection(connection);
			}

			return list;
		}

		/// <summary>
		/// Words of the study lists (and the favourites) that hold these characters. listId -1
		/// keeps the lists switched on for study, -2 every list; the paging values of the callers
		/// (from, count, max) are not needed for a word's lists.
		/// </summary>
		public List<DictionaryEntry> GetListAndDictionaryEntries(string characters, int listId, int from, int count, int max, SQLiteConnection connection = null) =>
			GetDictionaryEntriesFromCharacter(characters, listId == -1, false, connection);

		/// <summary>
		/// DRAWING WIKI 2
		/// </summary>
		/// <param name="character"></param>
		/// <param name="studying"></param>
		/// <param name="isTraditional"></param>
		/// <param name="connection"></param>
		/// <returns></returns>
		public List<DictionaryEntry> GetDictionaryEntriesFromCharacter(string character, bool studying, bool isTraditional, SQLiteConnection
		connection = null)
		{
			// Finds the words whose DRAWING_STUDY_CHARACTER rows hold the character. The first
			// half of the UNION gives one row per list membership, restricted to study lists when
			// studying is set. The second half adds favourites labelled with the localized
			// Favorite name, STUDY 1 and an empty section.
			var newConnection = false;

			if (connection == null)
			{
				connection = ADO.GetConnection();

				newConnection = true;
			}

			var list = new List<DictionaryEntry>();

			if (character.Length == 1)
			{
				var sql = @" SELECT DISTINCT
							" + DrawingStudyColumns + @",
							D.DICTIONARY_ID,
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.PINYIN1,
							D.PINYIN2,
							D.PINYIN3,
							D.ZHUYIN,
							D.ENGLISH,
							D.FRENCH,
							DL.NAME AS LIST_NAME,
							DL.GROUP_NAME AS LIST_GROUP,
									DL.STUDY,
							DLS.SECTION
						FROM
							DRAWING_STUDY DS
						JOIN DRAWING_STUDY_CHARACTER DSC ON (DSC.STUDY_ID = DS.STUDY_ID)
						JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID)
						JOIN DRAWING_LIST_STUDY DLS ON (DLS.STUDY_ID = DS.STUDY_ID)
						JOIN DRAWING_LIST DL ON (DL.LIST_ID = DLS.LIST_ID)
						WHERE
							DSC.CHARACTER = ? " +
							(studying ? " AND DL.STUDY = 1 " : "") +

						  @" UNION

						SELECT DISTINCT
							" + DrawingStudyColumns + @",
							D.DICTIONARY_ID,
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.PINYIN1,
							D.PINYIN2,
							D.PINYIN3,
							D.ZHUYIN,
							D.ENGLISH,
							D.FRENCH,
							'" + Localization.Language[App.Language].Favorite + @"' AS LIST_NAME,
							'' AS LIST_GROUP,
							1 AS STUDY,
							'' AS SECTION
						FROM
							DRAWING_STUDY DS
						JOIN DRAWING_STUDY_CHARACTER DSC ON (DSC.STUDY_ID = DS.STUDY_ID)
						JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID)
						WHERE DS.FAVORITE = 1 AND DSC.CHARACTER = ? ";

				try
				{
					// The character is bound twice, once for each half of the UNION.
					list = connection.Query<DictionaryEntry>(sql, character, character);

				}
				catch (Exception e)
				{
					Console.WriteLine("------------------------- " + e);
				}
			}
			else
			{
				var ch = "";

				var chParams = new List<object>();

				// Several characters use an IN list, so "ab" gives "?, ?" bound to "a" and "b".
				foreach (var c in character)
				{
					ch += (!string.IsNullOrEmpty(ch) ? ", " : "") + "?";

					chParams.Add(c.ToString());
				}

				var sql = @" SELECT 
							" + DrawingStudyColumns + @",
							D.DICTIONARY_ID,
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.PINYIN1,
							D.PINYIN2,
							D.PINYIN3,
							D.ZHUYIN,
							D.ENGLISH,
							D.FRENCH,
							DL.NAME AS LIST_NAME,
							DL.GROUP_NAME AS LIST_GROUP ,
							DL.STUDY,
							DLS.SECTION
						FROM
							DRAWING_STUDY DS
						JOIN DRAWING_STUDY_CHARACTER DSC ON (DSC.STUDY_ID = DS.STUDY_ID)
						JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID)
						JOIN DRAWING_LIST_STUDY DLS ON (DLS.STUDY_ID = DS.STUDY_ID)
						JOIN DRAWING_LIST DL ON (DL.LIST_ID = DLS.LIST_ID)
						WHERE DSC.CHARACTER IN (" + ch + @") " +
						(studying ? " AND DL.STUDY = 1 " : "") +

						  @" UNION
						
						SELECT 
							" + DrawingStudyColumns + @",
							D.DICTIONARY_ID,
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.PINYIN1,
							D.PINYIN2,
							D.PINYIN3,
							D.ZHUYIN,
							D.ENGLISH,
							D.FRENCH,
							'" + Localization.Language[App.Language].Favorite + @"' AS LIST_NAME,
							'' AS LIST_GROUP,
							1 AS STUDY,
							'' AS SECTION
						FROM
							DRAWING_STUDY DS
						JOIN DRAWING_STUDY_CHARACTER DSC ON (DSC.STUDY_ID = DS.STUDY_ID)
						JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID)
						WHERE DSC.CHARACTER IN (" + ch + @") " +
						@" AND DS.FAVORITE = 1 ";

				try
				{
					list = connection.Query<DictionaryEntry>(sql, chParams.ToArray());

				}
				catch (Exception e)
				{
					Console.WriteLine("------------------------- " + e +
						"\r\n" + sql);
				}
			}

			if (newConnection) Utils.CloseConnection(connection);

			return list;
		}

		/// <summary>
		/// DRAWING WIKI 3
		/// </summary>
		/// <param name="studyId"></param>
		/// <param name="includeList"></param>
		/// <returns></returns>
		public List<DrawingStudy> GetDrawingStudiesFromId(string studyId, bool includeList = false)
		{
			// With includeList, the memberships are joined in, giving one row per list with its
			// LIST_ID and section.
			var connection = ADO.GetConnection();

			var sql = @" SELECT " + DrawingStudyColumns + @",
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.PINYIN1,
							D.PINYIN2,
							D.PINYIN3,
							D.ZHUYIN,
							D.ENGLISH,
							D.FRENCH "
					  + (includeList
						  ? ", DLS.LIST_ID, DLS.SECTION "
						  : "") +
					  @"FROM
							DRAWING_STUDY DS
					 JOIN DICTIONARY D ON (D.SIMPLIFIED = DS.STUDY_ID OR D.TRADITIONAL = DS.STUDY_ID)" +
							(includeList
								? " JOIN DRAWING_LIST_STUDY DLS ON (DLS.STUDY_ID = DS.STUDY_ID) "
								: "") +
							" WHERE DS.STUDY_ID = ? ";

			var list = connection.Query<DrawingStudy>(sql, studyId);

			Utils.CloseConnection(connection);

			return list;
		}

		/// <summary>
		/// Uses IS_TMP as a marker set. The previous marks are cleared and each key of
		/// characterList is marked in one transaction, then the marked rows are selected. The marks
		/// stay in place until the next call clears them.
		/// </summary>
		public List<DrawingStudy> GetDrawingStudiesCharacters(bool complete,
															  Dictionary<string, string> characterList,
															  SQLiteConnection connection = null)
		{
			var newConnection = false;

			if (connection == null)
			{
				connection = ADO.GetConnection();

				newConnection = true;
			}

			connection.BeginTransaction();

			connection.Execute("UPDATE DRAWING_STUDY SET IS_TMP = 0 WHERE IS_TMP = 1 ");

			foreach (var c in characterList.Keys)
				connection.Execute("UPDATE DRAWING_STUDY SET IS_TMP = 1 WHERE STUDY_ID = ? ", c);

			connection.Commit();

			var sql = "";

			// complete adds the dictionary columns and joins DRAWING_STUDY_CHARACTER, giving one
			// row per character row of each word.
			if (complete)
				sql = @" SELECT " + DrawingStudyColumns + @",
							D.SIMPLIFIED,
							D.TRADITIONAL,
							D.PINYIN1,
							D.PINYIN2,
							D.PINYIN3,
							D.ZHUYIN,
							D.ENGLISH,
							D.FRENCH
						FROM
							DRAWING_STUDY DS
						JOIN DICTIONARY D ON (DS.STUDY_ID = D.SIMPLIFIED OR DS.STUDY_ID = D.TRADITIONAL)
						JOIN DRAWING_STUDY_CHARACTER DSC ON (DSC.STUDY_ID = DS.STUDY_ID)
						WHERE DS.IS_TMP = 1";
			else
				sql = @" SELECT " + DrawingStudyColumns + @"
							FROM
								DRAWING_STUDY DS
						WHERE DS.IS_TMP = 1 ";

			var list = connection.Query<DrawingStudy>(sql);

			if (newConnection) Utils.CloseConnection(connection);

			return list;
		}

		/// <summary>
		/// CLEAR DRAWING STUDIES FROM A LIST
		/// </summary>
		/// <param name="listId"></param>
		/// <param name="character"></param>
		/// <param name="simplified"></param>
		public void ClearDrawingStudy(int listId, string character = "", bool simplified = true)
		{
			// With no character, every membership of the list is deleted. Otherwise only the
			// membership whose STUDY_ID equals character and exists in DRAWING_STUDY is deleted.
			var connection = ADO.GetConnection();

			if (string.IsNullOrEmpty(character))
			{
				var sql2 = @" DELETE FROM DRAWING_LIST_STUDY WHERE LIST_ID = ? ";

				connection.Execute(sql2, listId);
			}
			else
			{
				var sql2 = @" DELETE FROM DRAWING_LIST_STUDY
						WHERE
							LIST_ID = ?
							AND 
							STUDY_ID =
                          (
						  SELECT
                             DS.STUDY_ID 
                          FROM
                             DRAWING_STUDY DS 
                          WHERE 
                             DS.STUDY_ID = ?
                          ) ";

				connection.Execute(sql2, listId, character);
			}

			Utils.CloseConnection(connection);
		}

		/// <summary>
		/// GET SECTIONS FROM A LIST (CLOUD SYNC)
		/// </summary>
		/// <param name="listId"></param>
		/// <param name="connection"></param>
		/// <returns></returns>
		public List<string> GetSections(int listId, SQLiteConnection connection = null)
		{
			// A null section comes back as "", and duplicates are dropped after that mapping.
			var newConnection = true;

			if (connection == null) connection = ADO.GetConnection();
			else newConnection = false;

			var sql = @" SELECT DISTINCT SECTION AS LABEL"
					  + @" FROM DRAWING_LIST_STUDY WHERE LIST_ID = ? ";

			try
			{
				return connection.Query<SECTION>(sql, listId).Select(x => x.LABEL ?? "").Distinct().ToList();
			}
			catch (Exception e)
			{
				Console.WriteLine(e + "/" + sql);

				return new List<string>();
			}
			finally
			{
				if (newConnection) Utils.CloseConnection(connection);
			}
		}

		/// <summary>
		/// ADD A DRAWING STUDY TO A LIST
		/// </summary>
		/// <param name="connection"></param>
		/// <param name="listId"></param>
		/// <param name="characterList"></param>
		/// <param name="section"></param>
		/// <returns></returns>
		public bool AddDrawingStudy(int listId, string characterList, string section, SQLiteConnection connection = null)
		{
			// Returns false when the insert throws, for example on a constraint failure; the list
			// id and the value are logged.
			var newConnection = true;

			if (connection == null) connection = ADO.GetConnection();
			else newConnection = false;

			var sql = "";

            sql = @" INSERT INTO DRAWING_LIST_STUDY (STUDY_ID, LIST_ID, SECTION) VALUES(?, ?, ?) ";
				
			try
			{
				connection.Execute(sql, characterList, listId, section);

				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e + "/list: " + listId);

				Console.WriteLine(characterList);

				return false;
			}
			finally
			{
				if (newConnection) Utils.CloseConnection(connection);
			}
		}

		/// <summary>
		/// ADD A DRAWING STUDY TO A LIST - ONLY IF ALREADY CHARACTER IN DRAWING STUDY
		/// </summary>
		/// <param name="connection"></param>
		/// <param name="listId"></param>
		/// <param name="characterList"></param>
		/// <param name="section"></param>
		/// <returns></returns>
		public bool CheckAddDrawingStudy(int listId, string characterList, string section, SQLiteConnection connection = null)
		{
			// Inserts only when a DRAWING_STUDY row exists for the id. SELECT 1 fills no column,
			// so the returned object serves only as an existence test.
			var newConnection = true;

			if (connection == null) connection = ADO.GetConnection();
			else newConnection = false;

			var sql = " SELECT 1 "
				+ " FROM DRAWING_STUDY DS "
					+ " WHERE DS.STUDY_ID = ? ";

			var exist = connection.Query<DrawingStudy>(sql, characterList)?.FirstOrDefault();

			if (exist == null)
				return false;

			sql = @" INSERT INTO DRAWING_LIST_STUDY (STUDY_ID, LIST_ID, SECTION) VALUES(?, ?, ?) ";

			try
			{
				connection.Execute(sql, characterList, listId, section);

				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e + "/list: " + listId);

				Console.WriteLine(characterList);

				return false;
			}
			finally
			{
				if (newConnection) Utils.CloseConnection(connection);
			}
		}

		/// <summary>
		/// Remove study from drawing list
		/// </summary>
		/// <param name="connection"></param>
		/// <param name="listId"></param>
		/// <param name="studyId"></param>
		public bool RemoveDrawingStudy(int listId, string studyId, SQLiteConnection connection = null)
		{
			// Returns true whenever the delete ran without an error, even if no row matched.
			var newConnection = false;

			if (connection == null)
			{
				connection = ADO.GetConnection();

				newConnection = true;
			}

			var sql = "";

			sql = @" DELETE FROM DRAWING_LIST_STUDY WHERE STUDY_ID = ? AND LIST_ID = ? ";

			try
			{
				connection.Execute(sql, studyId, listId);

				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e + "/list: " + listId);

				Console.WriteLine(characters);

				return false;
			}
			finally
			{
				if (newConnection) Utils.CloseConnection(connection);
			}
		}

		/// <summary>
		/// Levels run from 0 to 10. A correct answer at 10, or a wrong one at 0, leaves the level
		/// unchanged, and a step that would pass 10 or go below 0 shrinks to 1. Level 9, correct,
		/// score 3 gives 10; level 2, wrong, score 3 gives 1. The right or wrong counter still
		/// grows by the step.
		/// </summary>
		public void SetCharacterScore(string character, bool correct, bool pinyinCorrect, bool simplified, int score)
		{
			var connection = ADO.GetConnection();

			// Rows are matched on the column named here, SIMPLIFIED or TRADITIONAL, not on
			// STUDY_ID.
			var sim = simplified ? "SIMPLIFIED" : "TRADITIONAL";

			var sql =
				" SELECT " + DrawingStudyColumns + @"
				FROM
					DRAWING_STUDY DS
					WHERE
						DS.STUDY_ID = ? ";

			var drawingStudyOk = true;
			var pinyinOk = true;

			var newScore = score;
			var newScorePinyin = score;

			// When no study row is found, both flags stay true and both steps stay equal to score.
			var drawingStudy = connection.Query<DrawingStudy>(sql, character)?.FirstOrDefault();

			if (drawingStudy != null)
			{
				if (correct && drawingStudy.DRAWING_LEVEL >= 10) drawingStudyOk = false;
				else if (!correct && drawingStudy.DRAWING_LEVEL <= 0) drawingStudyOk = false;

				if (drawingStudyOk && drawingStudy.DRAWING_LEVEL + score > 10) newScore = 1;
				if (drawingStudyOk && !correct && drawingStudy.DRAWING_LEVEL - score < 0) newScore = 1;

				if (pinyinCorrect && drawingStudy.PINYIN_LEVEL >= 10) pinyinOk = false;
				else if (!pinyinCorrect && drawingStudy.PINYIN_LEVEL <= 0) pinyinOk = false;

				if (pinyinOk && drawingStudy.PINYIN_LEVEL + score > 10)
					newScorePinyin = 1;
				if (pinyinOk && !pinyinCorrect && drawingStudy.PINYIN_LEVEL - score < 0)
					newScorePinyin = 1;
			}

			// Without LearnTone the pinyin level is left alone, while PINYIN_RIGHT or PINYIN_WRONG
			// and the matching timestamp are still written.
			if (!App.Settings.LearnTone)
				pinyinOk = false;

			sql = @" UPDATE DRAWING_STUDY SET
						LAST_DRAWN = ? " +
				  (App.Settings.LearnTone ?
					string.Format(", LAST_PINYIN = {0} ", DateTime.Now.Ticks)
						: "") +
				  (correct
					  ? ", DRAWN_RIGHT = COALESCE(DRAWN_RIGHT, 0) + " + newScore
					  : ", DRAWN_WRONG = COALESCE(DRAWN_WRONG, 0) + " + newScore) +
				  (drawingStudyOk
					  ? ", DRAWING_LEVEL = COALESCE(DRAWING_LEVEL, 0) " + (correct ? "+" : "-") + " " + newScore
					  : "") +

				  (pinyinOk
					  ? ", PINYIN_LEVEL = COALESCE(PINYIN_LEVEL, 0) " + (pinyinCorrect ? "+" : "-") + " " + newScorePinyin
					  : "") +

				  (pinyinCorrect
						? ", PINYIN_RIGHT = COALESCE(PINYIN_RIGHT, 0) + " + newScorePinyin
						: ", PINYIN_WRONG = COALESCE(PINYIN_WRONG, 0) + " + newScorePinyin) +

						(pinyinCorrect
						  ? string.Format(", LAST_PINYIN_RIGHT = {0}", DateTime.Now.Ticks)
						  : string.Format(", LAST_PINYIN_WRONG = {0}", DateTime.Now.Ticks)) +

					(correct
					  ? string.Format(", LAST_DRAWN_RIGHT = {0}", DateTime.Now.Ticks)
					  : string.Format(", LAST_DRAWN_WRONG = {0}", DateTime.Now.Ticks)) +

				  @" WHERE
						" + sim + @" = ? ";

			try
			{
				// The first placeholder takes LAST_DRAWN in ticks, the second the character.
				connection.Execute(sql, DateTime.Now.Ticks, character);

				Utils.CloseConnection(connection);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);
			}
		}

		/// <summary>
		/// Follows the same level rules as SetCharacterScore but is keyed by STUDY_ID. The pinyin
		/// counters and their timestamps are written only when LearnTone is on.
		/// </summary>
		public void SetWordScore(string id, bool correct, bool pinyinCorrect, bool simplified, int score)
		{
			var connection = ADO.GetConnection();

			var sql =
				" SELECT " + DrawingStudyColumns + @"
				FROM
					DRAWING_STUDY DS
					WHERE
						DS.STUDY_ID = ? ";

			var drawingStudyOk = true;
			var pinyinOk = true;

			var newScore = score;
			var newScorePinyin = score;

			var drawingStudy = connection.Query<DrawingStudy>(sql, id)?.FirstOrDefault();

			if (drawingStudy != null)
			{
				if (correct && drawingStudy.DRAWING_LEVEL >= 10) drawingStudyOk = false;
				else if (!correct && drawingStudy.DRAWING_LEVEL <= 0) drawingStudyOk = false;

				if (drawingStudyOk && drawingStudy.DRAWING_LEVEL + score > 10) newScore = 1;
				if (drawingStudyOk && !correct && drawingStudy.DRAWING_LEVEL - score < 0) newScore = 1;

				if (pinyinCorrect && drawingStudy.PINYIN_LEVEL >= 10) pinyinOk = false;
				else if (!pinyinCorrect && drawingStudy.PINYIN_LEVEL <= 0) pinyinOk = false;

				if (pinyinOk && drawingStudy.PINYIN_LEVEL + score > 10)
					newScorePinyin = 1;
				if (pinyinOk && !pinyinCorrect && drawingStudy.PINYIN_LEVEL - score < 0)
					newScorePinyin = 1;
			}

			if (!App.Settings.LearnTone)
				pinyinOk = false;


			sql = @" UPDATE DRAWING_STUDY SET
						LAST_DRAWN = ? " +
				  (App.Settings.LearnTone ?
					string.Format(", LAST_PINYIN = {0} ", DateTime.Now.Ticks)
						: "") +
				  (correct
					  ? ", DRAWN_RIGHT = COALESCE(DRAWN_RIGHT, 0) + " + newScore
					  : ", DRAWN_WRONG = COALESCE(DRAWN_WRONG, 0) + " + newScore) +
				  (drawingStudyOk
					  ? ", DRAWING_LEVEL = COALESCE(DRAWING_LEVEL, 0) " + (correct ? "+" : "-") + " " + newScore
					  : "") +

				  (pinyinOk
					  ? ", PINYIN_LEVEL = COALESCE(PINYIN_LEVEL, 0) " + (pinyinCorrect ? "+" : "-") + " " + newScorePinyin
					  : "") +

				  (!App.Settings.LearnTone ? "" : pinyinCorrect
						? ", PINYIN_RIGHT = COALESCE(PINYIN_RIGHT, 0) + " + newScorePinyin
						: ", PINYIN_WRONG = COALESCE(PINYIN_WRONG, 0) + " + newScorePinyin) +

						(!App.Settings.LearnTone ? "" : pinyinCorrect
						  ? string.Format(", LAST_PINYIN_RIGHT = {0}", DateTime.Now.Ticks)
						  : string.Format(", LAST_PINYIN_WRONG = {0}", DateTime.Now.Ticks)) +

					(correct
					  ? string.Format(", LAST_DRAWN_RIGHT = {0}", DateTime.Now.Ticks)
					  : string.Format(", LAST_DRAWN_WRONG = {0}", DateTime.Now.Ticks)) +

				  @" WHERE
						STUDY_ID = ? ";

			try
			{
				connection.Execute(sql, DateTime.Now.Ticks, id);

				Utils.CloseConnection(connection);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);
			}
		}

		/// <summary>
		/// Stamps LAST_DRAWN, and LAST_PINYIN when LearnTone is on, without changing any level or
		/// counter.
		/// </summary>
		public void SetWordLastDrawnPinyin(string id)
		{
			var connection = ADO.GetConnection();

			var sql = @" UPDATE DRAWING_STUDY SET
						" + string.Format(" LAST_DRAWN = {0} ", DateTime.Now.Ticks) +
					  (App.Settings.LearnTone ?
						string.Format(", LAST_PINYIN = {0} ", DateTime.Now.Ticks)
						:"") +

				  @" WHERE
						STUDY_ID = ? ";

			try
			{
				connection.Execute(sql, id);

				Utils.CloseConnection(connection);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);
			}
		}

		/// <summary>
		/// STUDY SEARCH FAVORITES
		/// </summary>
		/// <param name="id"></param>
		/// <param name="simplified"></param>
		public void AddWord(string id, bool simplified)
		{
			// Marks the word as current and added; ADDED_DATE is today's midnight in ticks.
			var connection = ADO.GetConnection();

			var studiedSql = @" UPDATE DRAWING_STUDY SET
						IS_CURRENT = 1,
						ADDED = 1,
						ADDED_DATE = ?
						WHERE
						STUDY_ID = ? ";

			try
			{

				connection.Execute(studiedSql, DateTime.Today.Ticks, id);

				Utils.CloseConnection(connection);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(studiedSql);
			}
		}

		/// <summary>
		/// INCLUDE WORD ON VERY HARD LIST
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="connection"></param>
		public void IncludeWord(DrawingStudy ds, SQLiteConnection connection)
		{
			// Writes INCLUDED from the object; only a connection opened here is handed back.
			var newConnection = true;

			if (connection == null)
			{
				connection = ADO.GetConnection();
			}
			else
			{
				newConnection = false;
			}

			var sql = @" UPDATE DRAWING_STUDY SET
						INCLUDED = " + (ds.INCLUDED ? "1" : "0") + @"
						WHERE
						STUDY_ID = ? ";

			try
			{
				connection.Execute(sql, ds.STUDY_ID);

				if (newConnection)
					Utils.CloseConnection(connection);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);
			}
		}

		/// <summary>
		/// Manual favorite case 
		/// </summary>
		/// <param name="drawingStudy"></param>
		public void SetFavorite(DrawingStudy drawingStudy)
		{
			// FAVORITE_DATE is the current ticks when the flag is set and 0 when it is cleared.
			// WORD is the STUDY_ID written.
			var connection = ADO.GetConnection();

			var sql = @" UPDATE DRAWING_STUDY SET
						FAVORITE = " + (drawingStudy.FAVORITE ? "1" : "0") + @",
						FAVORITE_DATE = " + (drawingStudy.FAVORITE ? DateTime.Now.Ticks : 0) + @"
						WHERE
						STUDY_ID = ? ";

			try
			{
				connection.Execute(sql, drawingStudy.WORD);

				Utils.CloseConnection(connection);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);
			}
		}

		/// <summary>
		/// Returns 0 both when the count is empty and when the query fails.
		/// </summary>
		public int GetFavoriteCount()
		{
			var connection = ADO.GetConnection();

			var sql = @" SELECT COUNT(DS.STUDY_ID) AS ROW_COUNT
							FROM DRAWING_STUDY DS
						WHERE DS.FAVORITE = 1 ";

			try
			{
				var list = connection.Query<COUNT>(sql);

				Utils.CloseConnection(connection);

				return list?.Count > 0 ? list[0].ROW_COUNT : 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);

				return 0;
			}
		}

		/// <summary>
		/// Resets the progress columns of every study row, sets INCLUDED back to 1 and also clears
		/// IS_CURRENT. The favourite and history flags are kept. ResetAllScores differs only by
		/// leaving IS_CURRENT as it is.
		/// </summary>
		public void ResetScores()
		{
			var connection = ADO.GetConnection();

			var sql = @" UPDATE DRAWING_STUDY SET
						ADDED = 0,
						ADDED_DATE = 0,
						LAST_DRAWN = 0,
						DRAWING_LEVEL = 0,
						LAST_DRAWN = 0,
						LAST_DRAWN_RIGHT = 0,
						LAST_DRAWN_WRONG = 0,
						DRAWN_RIGHT = 0,
						DRAWN_WRONG = 0,
						LAST_PINYIN = 0,
						LAST_PINYIN_RIGHT = 0,
						LAST_PINYIN_WRONG = 0,
						PINYIN_LEVEL = 0,
						PINYIN_RIGHT = 0,
						PINYIN_WRONG = 0,
						INCLUDED = 1,
						IS_CURRENT = 0
					";

			try
			{
				connection.Execute(sql);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);
			}

			if (connection != null) Utils.CloseConnection(connection);
		}

		/// <summary>
		/// Applies the same reset only to the ids in the list's memberships, and keeps IS_CURRENT.
		/// </summary>
		public void ResetScores(DrawingList drawingList)
		{
			var connection = ADO.GetConnection();

			var sql = @" UPDATE DRAWING_STUDY SET
						ADDED = 0,
						ADDED_DATE = 0,
						LAST_DRAWN = 0,
						DRAWING_LEVEL = 0,
						LAST_DRAWN = 0,
						LAST_DRAWN_RIGHT = 0,
						LAST_DRAWN_WRONG = 0,
						DRAWN_RIGHT = 0,
						DRAWN_WRONG = 0,
						LAST_PINYIN = 0,
						LAST_PINYIN_RIGHT = 0,
						LAST_PINYIN_WRONG = 0,
						PINYIN_LEVEL = 0,
						PINYIN_RIGHT = 0,
						PINYIN_WRONG = 0,
						INCLUDED = 1
					WHERE 
						STUDY_ID IN (SELECT STUDY_ID FROM DRAWING_LIST_STUDY LS WHERE LS.LIST_ID = ?)
					";

			try
			{
				connection.Execute(sql, drawingList.LIST_ID);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);
			}

			if (connection != null) Utils.CloseConnection(connection);
		}

		/// <summary>
		/// After the update succeeds, the object receives the same values, so a view bound to it
		/// shows the reset without a reload.
		/// </summary>
		public void ResetScores(DrawingStudy drawingStudy)
		{
			var connection = ADO.GetConnection();

			var sql = @" UPDATE DRAWING_STUDY SET
						ADDED = 0,
						ADDED_DATE = 0,
						LAST_DRAWN = 0,
						DRAWING_LEVEL = 0,
						LAST_DRAWN = 0,
						LAST_DRAWN_RIGHT = 0,
						LAST_DRAWN_WRONG = 0,
						DRAWN_RIGHT = 0,
						DRAWN_WRONG = 0,
						LAST_PINYIN = 0,
						LAST_PINYIN_RIGHT = 0,
						LAST_PINYIN_WRONG = 0,
						PINYIN_LEVEL = 0,
						PINYIN_RIGHT = 0,
						PINYIN_WRONG = 0,
						INCLUDED = 1
					WHERE 
						STUDY_ID = ?
					";

			try
			{
				connection.Execute(sql, drawingStudy.WORD);

				drawingStudy.ADDED = false;
				drawingStudy.ADDED_DATE = 0;
				drawingStudy.LAST_DRAWN = 0;
				drawingStudy.DRAWING_LEVEL = 0;
				drawingStudy.LAST_DRAWN_RIGHT = 0;
				drawingStudy.LAST_DRAWN_WRONG = 0;
				drawingStudy.DRAWN_RIGHT = 0;
				drawingStudy.DRAWN_WRONG = 0;
				drawingStudy.LAST_PINYIN = 0;
				drawingStudy.LAST_PINYIN_RIGHT = 0;
				drawingStudy.LAST_PINYIN_WRONG = 0;
				drawingStudy.PINYIN_LEVEL = 0;
				drawingStudy.PINYIN_RIGHT = 0;
				drawingStudy.PINYIN_WRONG = 0;
				drawingStudy.INCLUDED = true;

			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);
			}

			if (connection != null) Utils.CloseConnection(connection);
		}

		public void ResetAllScores()
		{
			var connection = ADO.GetConnection();

			var sql = @" UPDATE DRAWING_STUDY SET
						ADDED = 0,
						ADDED_DATE = 0,
						LAST_DRAWN = 0,
						DRAWING_LEVEL = 0,
						LAST_DRAWN = 0,
						LAST_DRAWN_RIGHT = 0,
						LAST_DRAWN_WRONG = 0,
						DRAWN_RIGHT = 0,
						DRAWN_WRONG = 0,
						LAST_PINYIN = 0,
						LAST_PINYIN_RIGHT = 0,
						LAST_PINYIN_WRONG = 0,
						PINYIN_LEVEL = 0,
						PINYIN_RIGHT = 0,
						PINYIN_WRONG = 0,
						INCLUDED = 1
					";

			try
			{
				connection.Execute(sql);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);
			}

			if (connection != null) Utils.CloseConnection(connection);
		}

		/// <summary>
		/// BACKUP/RESTORE
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="connection"></param>
		public void UpdateDrawingStudy(DrawingStudyDocument ds, SQLiteConnection connection = null)
		{
			// Restores one row from a backup document. Every value is written into the SQL text,
			// and only study_id is bound.
			var newConnection = false;

			if (connection == null)
			{
				connection = ADO.GetConnection();

				newConnection = true;
			}

			var sql = @" UPDATE DRAWING_STUDY SET
						ADDED = " + (ds.added ? "1" : "0") + @",
						" + string.Format(" ADDED_DATE = {0},", ds.added_date) + @"
						" + string.Format(" LAST_DRAWN = {0}, ", ds.last_drawn) + @"
						" + string.Format(" DRAWING_LEVEL = {0}, ", ds.drawing_level) + @"
						" + string.Format(" LAST_DRAWN_RIGHT = {0}, ", ds.last_drawn_right) + @"
						" + string.Format(" LAST_DRAWN_WRONG = {0}, ", ds.last_drawn_wrong) + @"
						" + string.Format(" DRAWN_RIGHT = {0}, ", ds.drawn_right) + @"
						" + string.Format(" DRAWN_WRONG = {0}, ", ds.drawn_wrong) + @"
						" + string.Format(" LAST_PINYIN = {0}, ", ds.last_pinyin) + @"
						" + string.Format(" LAST_PINYIN_RIGHT = {0}, ", ds.last_pinyin_right) + @"
						" + string.Format(" LAST_PINYIN_WRONG = {0}, ", ds.last_pinyin_wrong) + @"
						" + string.Format(" PINYIN_LEVEL = {0}, ", ds.pinyin_level) + @"
						" + string.Format(" PINYIN_RIGHT = {0}, ", ds.pinyin_right) + @"
						" + string.Format(" PINYIN_WRONG = {0}, ", ds.pinyin_wrong) + @"
						" + " FAVORITE = " + (ds.favorite ? "1" : "0") + ", " +
						" " + string.Format(" FAVORITE_DATE = {0}, ", ds.favorite_date) + @"
						" + " HISTORY = " + (ds.history ? "1" : "0") + ", " +
						" " + string.Format(" HISTORY_DATE = {0}, ", ds.history_date) + @"
						" + " IS_CURRENT = " + (ds.is_current ? "1" : "0") + ",  INCLUDED = " + (ds.included ? "1" : "0") + @"
						WHERE
						STUDY_ID = ? ";

			try
			{
				connection.Execute(sql, ds.study_id);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				Console.WriteLine(sql);
			}

			if (newConnection && connection != null) Utils.CloseConnection(connection);
		}

		#endregion

		/// <summary>
		/// Returns dictionary rows where the character is a component or the character itself,
		/// limited by the IS_RADICAL flag. The simplified half sets IS_TRADITIONAL to 0 and the
		/// traditional half to 1, and the character is bound four times, twice per half.
		/// </summary>
		public List<DictionaryEntry> GetCharactersFromComponent(string character, bool isRadical = false, SQLiteConnection connection = null)
		{
			try
			{
				var newConnection = false;

				if (connection == null)
				{
					connection = ADO.GetConnection();

					newConnection = true;
				}

				var sql = @" SELECT
						D.DICTIONARY_ID,
						D.SIMPLIFIED,
						D.TRADITIONAL,
						D.PINYIN1,
						D.PINYIN2,
						D.PINYIN3,
						D.ZHUYIN,
						D.ENGLISH,
						D.ENGLISH_SORT,
						D.FRENCH,
						D.FRENCH_SORT,
						C.IS_RADICAL AS IsRadical,
						0 AS IS_TRADITIONAL
					FROM
						DICTIONARY D
					JOIN CHARACTER_COMPONENTS C
						ON (C.CHARACTER = D.SIMPLIFIED)
					WHERE C.COMPONENT = ? OR C.CHARACTER = ? " +
					(isRadical ? "AND C.IS_RADICAL = 1 " : "AND C.IS_RADICAL = 0 ") +

					@" UNION
					SELECT
						D.DICTIONARY_ID,
						D.SIMPLIFIED,
						D.TRADITIONAL,
						D.PINYIN1,
						D.PINYIN2,
						D.PINYIN3,
						D.ZHUYIN,
						D.ENGLISH,
						D.ENGLISH_SORT,
						D.FRENCH,
						D.FRENCH_SORT,
						C.IS_RADICAL AS IsRadical,
						1 AS IS_TRADITIONAL
					FROM
						DICTIONARY D
					JOIN CHARACTER_COMPONENTS C
							ON (C.CHARACTER = D.TRADITIONAL)
					WHERE C.COMPONENT = ? OR C.CHARACTER = ? " +
					(isRadical ? "AND C.IS_RADICAL = 1 " : "AND C.IS_RADICAL = 0 ");

				var list = connection.Query<DictionaryEntry>(sql, character, character, character, character);

				if (newConnection) Utils.CloseConnection(connection);

				return list;
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}

			return new List<DictionaryEntry>();
		}

		/// <summary>
		/// Without dummyYears, rebuilds the three statistics tables from the study rows; each row
		/// adds at most one count per kind, taken from its last right or wrong time. With
		/// dummyYears, each existing row is copied into the two previous years and filled with
		/// random numbers.
		/// </summary>
		public void FillHistoryTest(bool dummyYears = false)
		{
		
			var connection = ADO.GetConnection();

			if (!dummyYears)
			{
				var test = App.ADO.GetAllDrawingStudies();

				var history = new Dictionary<string, HISTORY>();
				var history2 = new Dictionary<string, HISTORY>();
				var years = new Dictionary<int, HISTORY>();

				foreach (var drawingStudy in test)
				{
					// Rows with no recorded activity at all are skipped.
					if (!drawingStudy.ADDED & drawingStudy.ADDED_DATE == 0 &
						drawingStudy.DRAWING_LEVEL == 0 &
						drawingStudy.DRAWN_RIGHT == 0 &
						drawingStudy.DRAWN_WRONG == 0 &
						drawingStudy.LAST_DRAWN_RIGHT == 0 &
						drawingStudy.LAST_DRAWN_WRONG == 0 &
						drawingStudy.LAST_DRAWN == 0 &
						drawingStudy.LAST_DRAWN_DATE == 0 &
						drawingStudy.LAST_PINYIN == 0 &
						drawingStudy.PINYIN_LEVEL == 0 &
						drawingStudy.PINYIN_RIGHT == 0 &
						drawingStudy.PINYIN_WRONG == 0)
						continue;

					var dateDrawnRight = new DateTime(drawingStudy.LAST_DRAWN_RIGHT);
					var dateDrawnWrong = new DateTime(drawingStudy.LAST_DRAWN_WRONG);
					var datePinyinRight = new DateTime(drawingStudy.LAST_PINYIN_RIGHT);
					var datePinyinWrong = new DateTime(drawingStudy.LAST_PINYIN_WRONG);

					if (drawingStudy.LAST_DRAWN_RIGHT != 0)
					{
						var input = dateDrawnRight;

						// The day key is ToShortDateString, which depends on the current culture.
						// The month key joins year and month as text, so 2021 and 3 give "20213".
						// The year key is the number itself.
						var key = input.ToShortDateString();

						if (history.ContainsKey(key))
						{
							history[key].drawnRight++;
						}
						else
						{
							// The day table stores HISTORY_DAY as the ticks of the date at
							// midnight.
							history.Add(key, new HISTORY
							{
								year = input.Year,
								date = input,
								drawnRight = 1
							}
							);
						}

						var month = input.Month;

						key = (input.Year).ToString() + month.ToString();

						if (history2.ContainsKey(key))
						{
							history2[key].drawnRight++;
						}
						else
						{
							history2.Add(key, new HISTORY
							{
								year = input.Year,
								month = month,
								drawnRight = 1
							}
							);
						}

						var key2 = input.Year;

						if (years.ContainsKey(key2))
						{
							years[key2].drawnRight++;
						}
						else
						{
							years.Add(key2, new HISTORY
							{
								year = input.Year,
								drawnRight = 1
							}
							);
						}
					}

					if (drawingStudy.LAST_DRAWN_WRONG > 0)
					{
						var input = dateDrawnWrong;

						var key = input.ToShortDateString();

						if (history.ContainsKey(key))
						{
							history[key].drawnWrong++;
						}
						else
						{
							history.Add(key, new HISTORY
							{
								year = input.Year,
								date = input,
								drawnWrong = 1
							}
							);
						}

						var month = input.Month;

						key = (input.Year).ToString() + month.ToString();

						if (history2.ContainsKey(key))
						{
							history2[key].drawnWrong++;
						}
						else
						{
							history2.Add(key, new HISTORY
							{
								year = input.Year,
								month = month,
								drawnWrong = 1
							}
							);
						}

						var key2 = input.Year;

						if (years.ContainsKey(key2))
						{
							years[key2].drawnWrong++;
						}
						else
						{
							years.Add(key2, new HISTORY
							{
								year = input.Year,
								drawnWrong = 1
							}
							);
						}
					}

					if (drawingStudy.LAST_PINYIN_RIGHT != 0)
					{
						var input = datePinyinRight;

						var key = input.ToShortDateString();

						if (history.ContainsKey(key))
						{
							history[key].pinyinRight++;
						}
						else
						{
							history.Add(key, new HISTORY
							{
								year = input.Year,
								date = input,
								pinyinRight = 1
							}
							);
						}

						var month = input.Month;

						key = (input.Year).ToString() + month.ToString();

						if (history2.ContainsKey(key))
						{
							history2[key].pinyinRight++;
						}
						else
						{
							history2.Add(key, new HISTORY
							{
								year = input.Year,
								month = month,
								pinyinRight = 1
							}
							);
						}

						var key2 = input.Year;

						if (years.ContainsKey(key2))
						{
							years[key2].pinyinRight++;
						}
						else
						{
							years.Add(key2, new HISTORY
							{
								year = input.Year,
								pinyinRight = 1
							}
							);
						}
					}

					if (drawingStudy.LAST_PINYIN_WRONG != 0)
					{
						var input = datePinyinWrong;

						var key = input.ToShortDateString();

						if (history.ContainsKey(key))
						{
							history[key].pinyinWrong++;
						}
						else
						{
							history.Add(key, new HISTORY
							{
								year = input.Year,
								date = input,
								pinyinWrong = 1
							}
							);
						}

						var month = input.Month;

						key = (input.Year).ToString() + month.ToString();

						if (history2.ContainsKey(key))
						{
							history2[key].pinyinWrong++;
						}
						else
						{
							history2.Add(key, new HISTORY
							{
								year = input.Year,
								month = month,
								pinyinWrong = 1
							}
							);
						}

						var key2 = input.Year;

						if (years.ContainsKey(key2))
						{
							years[key2].pinyinWrong++;
						}
						else
						{
							years.Add(key2, new HISTORY
							{
								year = input.Year,
								pinyinWrong = 1
							}
							);
						}
					}
				}

				// Deleting and re-inserting run inside one transaction, committed at the end of
				// the method.
				connection.BeginTransaction();

				connection.Execute("DELETE FROM DRAWING_HISTORY_DAY WHERE HISTORY_YEAR IS NOT NULL");

				connection.Execute("DELETE FROM DRAWING_HISTORY_MONTH WHERE HISTORY_YEAR IS NOT NULL");

				connection.Execute("DELETE FROM DRAWING_HISTORY_YEAR WHERE HISTORY_YEAR IS NOT NULL");

				foreach (var key in history.Keys)
				{
					var item = history[key];

					// HISTORY_TIME is not in the column list, so rebuilt rows carry no study time.
					var sql1 =
						" INSERT OR REPLACE INTO DRAWING_HISTORY_DAY (" +
						" HISTORY_YEAR, " +
						" HISTORY_DAY, " +
						" DRAWN_RIGHT," +
						" DRAWN_WRONG," +
						" PINYIN_RIGHT," +
						" PINYIN_WRONG" +
						" ) " +
						" VALUES ( " +
						item.date.Year.ToString() + ", " + 
						item.date.Date.Ticks + ", " + 
						item.drawnRight + ", " +
						item.drawnWrong + ", " +
						item.pinyinRight + ", " +
						item.pinyinWrong +
						" ) ";
					try
					{
						connection.Execute(sql1);
					}
					catch (Exception e)
					{
						Console.WriteLine(e + "\r\n" + sql1);
					}
				}

				foreach (var key in history2.Keys)
				{
					var item = history2[key];

					var sql1 =
						" INSERT OR REPLACE INTO DRAWING_HISTORY_MONTH (" +
						" HISTORY_YEAR, " +
						" HISTORY_MONTH, " +
						" DRAWN_RIGHT," +
						" DRAWN_WRONG," +
						" PINYIN_RIGHT," +
						" PINYIN_WRONG" +
						" ) " +
						" VALUES ( " +
						item.year.ToString() + ", " +
						item.month + ", " +
						item.drawnRight + ", " +
						item.drawnWrong + ", " +
						item.pinyinRight + ", " +
						item.pinyinWrong +
						" ) ";
					try
					{
						connection.Execute(sql1);
					}
					catch (Exception e)
					{
						Console.WriteLine(e + "\r\n" + sql1);
					}
				}

				foreach (var key in years.Keys)
				{
					var item = years[key];

					var sql1 =
						" INSERT OR REPLACE INTO DRAWING_HISTORY_YEAR (" +
						" HISTORY_YEAR, " +
						" DRAWN_RIGHT," +
						" DRAWN_WRONG," +
						" PINYIN_RIGHT," +
						" PINYIN_WRONG" +
						" ) " +
						" VALUES ( " +
						key + ", " +
						item.drawnRight + ", " +
						item.drawnWrong + ", " +
						item.pinyinRight + ", " +
						item.pinyinWrong +
						" ) ";
					try
					{
						connection.Execute(sql1);
					}
					catch (Exception e)
					{
						Console.WriteLine(e + "\r\n" + sql1);
					}
				}

			}
			else
			{
				// Each existing row is written again for year − 1 and year − 2 with random values.
				var a1 = App.ADO.GetChartData(ChartDataType.Day);
				var a2 = App.ADO.GetChartData(ChartDataType.Month);
				var a3 = App.ADO.GetChartData(ChartDataType.Year);


				foreach (var item in a1)
				{
					connection.Execute(
						" INSERT OR REPLACE INTO DRAWING_HISTORY_DAY (" +
						" HISTORY_YEAR, " +
						" HISTORY_DAY, " +
						" HISTORY_TIME," +
						" PINYIN_RIGHT," +
						" PINYIN_WRONG," +
						" DRAWN_RIGHT," +
						" DRAWN_WRONG" +
						" ) " +
						" VALUES ( " +
						(item.HISTORY_YEAR-1) + ", " + item.HISTORY_DAY + " , " + 
						new Random().Next(10, 50) + " , " +
						new Random().Next(0, 50) + " , " +
						new Random().Next(0, 50) + " , " +
						new Random().Next(0, 50) + " , " +
						new Random().Next(0, 50) + 
						" ) ");

					connection.Execute(

						" INSERT OR REPLACE INTO DRAWING_HISTORY_DAY (" +
						" HISTORY_YEAR, " +
						" HISTORY_DAY, " +
						" HISTORY_TIME," +
						" PINYIN_RIGHT," +
						" PINYIN_WRONG," +
						" DRAWN_RIGHT," +
						" DRAWN_WRONG" +
						" ) " +
						" VALUES ( " +
						(item.HISTORY_YEAR - 2) + ", " + item.HISTORY_DAY + " , " +
						new Random().Next(10, 50) + " , " +
						new Random().Next(0, 50) + " , " +
						new Random().Next(0, 50) + " , " +
						new Random().Next(0, 50) + " , " +
						new Random().Next(0, 50) + 
						" ) ");
				}

				foreach (var item in a2)
				{
					connection.Execute(
						" INSERT OR REPLACE INTO DRAWING_HISTORY_MONTH (" +
						" HISTORY_YEAR, " +
						" HISTORY_MONTH, " +
						" HISTORY_TIME," +
						" PINYIN_RIGHT," +
						" PINYIN_WRONG," +
						" DRAWN_RIGHT," +
						" DRAWN_WRONG" +
						" ) " +
						" VALUES ( " +
						(item.HISTORY_YEAR-1) + ", " + item.HISTORY_MONTH + " , " +
						new Random().Next(10, 150) + " , " +
						new Random().Next(0, 150) + " , " +
						new Random().Next(0, 150) + " , " +
						new Random().Next(0, 150) + " , " +
						new Random().Next(0, 150) + 
						" ) ");

					connection.Execute(
						" INSERT OR REPLACE INTO DRAWING_HISTORY_MONTH (" +
						" HISTORY_YEAR, " +
						" HISTORY_MONTH, " +
						" HISTORY_TIME," +
						" PINYIN_RIGHT," +
						" PINYIN_WRONG," +
						" DRAWN_RIGHT," +
						" DRAWN_WRONG" +
						" ) " +
						" VALUES ( " +
						(item.HISTORY_YEAR-2) + ", " + item.HISTORY_MONTH + " , " +
						new Random().Next(10, 150) + " , " +
						new Random().Next(0, 150) + " , " +
						new Random().Next(0, 150) + " , " +
						new Random().Next(0, 150) + " , " +
						new Random().Next(0, 150) + 
						" ) ");
				}

				foreach (var item in a3)
				{
					connection.Execute(
						" INSERT OR REPLACE INTO DRAWING_HISTORY_YEAR (" +
						" HISTORY_YEAR, " +
						" HISTORY_TIME," +
						" PINYIN_RIGHT," +
						" PINYIN_WRONG," +
						" DRAWN_RIGHT," +
						" DRAWN_WRONG" +
						" ) " +
						" VALUES ( " +
						(item.HISTORY_YEAR-1) + ", " +
						new Random().Next(50, 500) + " , " +
						new Random().Next(50, 500) + " , " +
						new Random().Next(50, 500) + " , " +
						new Random().Next(50, 500) + " , " +
						new Random().Next(50, 500) +
						" ) ");

					connection.Execute(

						" INSERT OR REPLACE INTO DRAWING_HISTORY_YEAR (" +
						" HISTORY_YEAR, " +
						" HISTORY_TIME," +
						" PINYIN_RIGHT," +
						" PINYIN_WRONG," +
						" DRAWN_RIGHT," +
						" DRAWN_WRONG" +
						" ) " +
						" VALUES ( " +
						(item.HISTORY_YEAR-2) + ", " +
						new Random().Next(50, 500) + " , " +
						new Random().Next(50, 500) + " , " +
						new Random().Next(50, 500) + " , " +
						new Random().Next(50, 500) + " , " +
						new Random().Next(50, 500) +
						" ) ");
				}
			}
			
			connection.Commit();
		}

		/// <summary>
		/// Decides at start-up whether the user data must be carried into a new database, and
		/// carries it over. The export is written as "SQL|value|value" lines and saved to a file
		/// before the old connection closes. A replay runs those lines on a connection requested
		/// with true, and only a full success deletes the file. The median cache is loaded last.
		/// </summary>
		public async Task CheckDatabase()
		{
			var connection = DependencyService.Get<IDatabase>().GetDictionaryConnection();

			var migFileExist = false;

			// Sleep is turned off for the whole check and turned back on at the end.
			DependencyService.Get<IPlatformSpecific>().DisableSleep(true);

			try
			{
				var sql = @" SELECT  DB_VERSION
							FROM DB_INFORMATION ";

				var result = connection.Query<DATABASE>(sql)?.FirstOrDefault();

				if (result != null)
				{
					// A version different from App.DatabaseVersion, or an export file left from an
					// earlier run, starts the migration. A table without any row does not.
					if (result.DB_VERSION != App.DatabaseVersion || DependencyService.Get<IDatabase>().DatabaseFileExists())
						migFileExist = true;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);

				// When the version cannot be read, for example because the table is missing, the
				// migration path is taken as well.
				migFileExist = true;
			}

			if (migFileExist)
			{
				var view = new LoadStudyListsView();

				var page = new CustomContentPage{Content = view};

				var nav = new CustomNavigationPage(page, false, false){RemoveSeparator = true};

				if (Device.RuntimePlatform == "Android")
					page.IsEditing = true;

				// The progress view replaces the main page while the migration runs.
				App.Instance.MainPage = nav;

				var lines = new List<string>();

				// Without a saved file, the data is exported from the current database. With one,
				// the earlier export is reused, so a replay that failed can run again.
				if (!DependencyService.Get<IDatabase>().DatabaseFileExists())
				{
					// The replay starts by emptying the list and statistics tables of the target
					// database.
					lines.Add("DELETE FROM DRAWING_LIST WHERE LIST_ID IS NOT NULL;");
					lines.Add("DELETE FROM DRAWING_LIST_STUDY WHERE LIST_ID IS NOT NULL;");
					lines.Add("DELETE FROM DRAWING_HISTORY_DAY WHERE HISTORY_YEAR IS NOT NULL;");
					lines.Add("DELETE FROM DRAWING_HISTORY_MONTH WHERE HISTORY_YEAR IS NOT NULL;");
					lines.Add("DELETE FROM DRAWING_HISTORY_YEAR WHERE HISTORY_YEAR IS NOT NULL;");

					var lists = GetDrawingLists(-1, connection);
					var drawingStudies = new Dictionary<string, DrawingStudy>();

            	foreach (var l in lists)
					{
						// The values follow the SQL after '|' separators. A '|' inside a name,
						// description or group becomes '§', and CR and LF in the description
						// become "/r" and "/n", so no value splits the line or its fields. Name
						// "A|B" is stored as "A§B", and the replay restores the text.
						lines.Add("INSERT INTO DRAWING_LIST (LIST_ID, NAME, DESCRIPTION, STUDY, GROUP_NAME, DATE_CREATION, DATE_UPDATE, UUID) VALUES (?, ?, ?, ?, ?, ?, ?, ?);" +
						string.Format("|{0}", l.LIST_ID) +
						"|" + l.GetName()?.Replace("|", "§") +
						"|" + l.GetDescription()?.Replace("|", "§").Replace("\r", "/r").Replace("\n", "/n") +
						"|" + (l.STUDY ? "1" : "0") +
						"|" + l.GetGroupName()?.Replace("|", "§") +
						string.Format("|{0}", l.DATE_CREATION)+
						string.Format("|{0}", l.DATE_UPDATE) +
						"|" + l.UUID);

						var studies = GetDrawingStudiesForUpdate(connection, l);

						// when in list (not in favorites)

						foreach (var t in studies)
						{
							lines.Add("INSERT INTO DRAWING_LIST_STUDY (LIST_ID, STUDY_ID, SECTION) VALUES (?, ?, ?);" +
							string.Format("|{0}", l.LIST_ID) +
							"|" + t.STUDY_ID +
							"|" + t.SECTION);

							// The progress UPDATE for a study is written once, even when the study
							// sits in several lists.
							if (!drawingStudies.ContainsKey(t.STUDY_ID))
							{
								drawingStudies.Add(t.STUDY_ID, t);

								lines.Add("UPDATE DRAWING_STUDY SET ADDED = " + (t.ADDED ? "1" : "0") + ", " +
										  string.Format("ADDED_DATE = {0}, ", t.ADDED_DATE) +
										  string.Format("LAST_DRAWN = {0}, ", t.LAST_DRAWN) +
										  string.Format("DRAWING_LEVEL = {0}, ", t.DRAWING_LEVEL) +
										  string.Format("LAST_DRAWN_RIGHT = {0}, ", t.LAST_DRAWN_RIGHT) +
										  string.Format("LAST_DRAWN_WRONG = {0}, ", t.LAST_DRAWN_WRONG) +
										  string.Format("DRAWN_RIGHT = {0}, ", t.DRAWN_RIGHT) +
										  string.Format("DRAWN_WRONG = {0}, ", t.DRAWN_WRONG) +
										  string.Format("LAST_PINYIN = {0}, ", t.LAST_PINYIN) +
										  string.Format("LAST_PINYIN_RIGHT = {0}, ", t.LAST_PINYIN_RIGHT) +
										  string.Format("LAST_PINYIN_WRONG = {0}, ", t.LAST_PINYIN_WRONG) +
										  string.Format("PINYIN_LEVEL = {0}, ", t.PINYIN_LEVEL) +
										  string.Format("PINYIN_RIGHT = {0}, ", t.PINYIN_RIGHT) +
										  string.Format("PINYIN_WRONG = {0}, ", t.PINYIN_WRONG) +
										  "HISTORY = " + (t.HISTORY ? "1" : "0") + ", " +
											string.Format("HISTORY_DATE = {0}, ", t.HISTORY_DATE) +
											"FAVORITE = " + (t.FAVORITE ? "1" : "0") + ", " +
										  string.Format("FAVORITE_DATE = {0}, ", t.FAVORITE_DATE) +
										  "IS_CURRENT = " + (t.IS_CURRENT ? "1" : "0") + ", " +
										  "INCLUDED = " + (t.INCLUDED ? "1" : "0") +
										  " WHERE STUDY_ID = ? ;|" + t.STUDY_ID);
							}

						}
					}

					try
					{
						// Favourite and history rows are exported too. One of them may repeat an
						// UPDATE already written for a list member; running it twice gives the
						// same row.
						var studies = GetFavoriteDrawingStudies(connection);

						foreach (var t in studies)
						{
							lines.Add("UPDATE DRAWING_STUDY SET ADDED = " + (t.ADDED ? "1" : "0") + ", " +
										string.Format("ADDED_DATE = {0}, ", t.ADDED_DATE) +
										string.Format("LAST_DRAWN = {0}, ", t.LAST_DRAWN) +
										string.Format("DRAWING_LEVEL = {0}, ", t.DRAWING_LEVEL) +
										string.Format("LAST_DRAWN_RIGHT = {0}, ", t.LAST_DRAWN_RIGHT) +
										string.Format("LAST_DRAWN_WRONG = {0}, ", t.LAST_DRAWN_WRONG) +
										string.Format("DRAWN_RIGHT = {0}, ", t.DRAWN_RIGHT) +
										string.Format("DRAWN_WRONG = {0}, ", t.DRAWN_WRONG) +
										string.Format("LAST_PINYIN = {0}, ", t.LAST_PINYIN) +
										string.Format("LAST_PINYIN_RIGHT = {0}, ", t.LAST_PINYIN_RIGHT) +
										string.Format("LAST_PINYIN_WRONG = {0}, ", t.LAST_PINYIN_WRONG) +
										string.Format("PINYIN_LEVEL = {0}, ", t.PINYIN_LEVEL) +
										string.Format("PINYIN_RIGHT = {0}, ", t.PINYIN_RIGHT) +
										string.Format("PINYIN_WRONG = {0}, ", t.PINYIN_WRONG) +
										"FAVORITE = " + (t.FAVORITE ? "1" : "0") + ", " +
										string.Format("FAVORITE_DATE = {0}, ", t.FAVORITE_DATE) +
										"HISTORY = " + (t.HISTORY ? "1" : "0") + ", " +
											string.Format("HISTORY_DATE = {0}, ", t.HISTORY_DATE) +
											"IS_CURRENT = " + (t.IS_CURRENT ? "1" : "0") + ", " +
										"INCLUDED = " + (t.INCLUDED ? "1" : "0") +
										" WHERE STUDY_ID = ? ;|" + t.STUDY_ID);
						}
					}
					catch
					{

					}

					try
					{
						var studies = GetHistoryDrawingStudies(connection);

						foreach (var t in studies)
						{
							lines.Add("UPDATE DRAWING_STUDY SET ADDED = " + (t.ADDED ? "1" : "0") + ", " +
								string.Format("ADDED_DATE = {0}, ", t.ADDED_DATE) +
								string.Format("LAST_DRAWN = {0}, ", t.LAST_DRAWN) +
										string.Format("DRAWING_LEVEL = {0}, ", t.DRAWING_LEVEL) +
										string.Format("LAST_DRAWN_RIGHT = {0}, ", t.LAST_DRAWN_RIGHT) +
										string.Format("LAST_DRAWN_WRONG = {0}, ", t.LAST_DRAWN_WRONG) +
										string.Format("DRAWN_RIGHT = {0}, ", t.DRAWN_RIGHT) +
										string.Format("DRAWN_WRONG = {0}, ", t.DRAWN_WRONG) +
										string.Format("LAST_PINYIN = {0}, ", t.LAST_PINYIN) +
										string.Format("LAST_PINYIN_RIGHT = {0}, ", t.LAST_PINYIN_RIGHT) +
										string.Format("LAST_PINYIN_WRONG = {0}, ", t.LAST_PINYIN_WRONG) +
										string.Format("PINYIN_LEVEL = {0}, ", t.PINYIN_LEVEL) +
										string.Format("PINYIN_RIGHT = {0}, ", t.PINYIN_RIGHT) +
										string.Format("PINYIN_WRONG = {0}, ", t.PINYIN_WRONG) +
										"FAVORITE = " + (t.FAVORITE ? "1" : "0") + ", " +
										string.Format("FAVORITE_DATE = {0}, ", t.FAVORITE_DATE) +
										"HISTORY = " + (t.HISTORY ? "1" : "0") + ", " +
											string.Format("HISTORY_DATE = {0}, ", t.HISTORY_DATE) +
											"IS_CURRENT = " + (t.IS_CURRENT ? "1" : "0") + ", " +
										"INCLUDED = " + (t.INCLUDED ? "1" : "0") +
										" WHERE STUDY_ID = ? ;|" + t.STUDY_ID);
						}
					}
					catch
					{

					}

					try
					{
						// The three statistics tables are exported row by row, with the same
						// column order the replay binds.
						var his = connection.Query<HistoryData>(
							" SELECT  HISTORY_YEAR," +
							" HISTORY_DAY," +
							" HISTORY_TIME," +
							" PINYIN_RIGHT," +
							" PINYIN_WRONG," +
							" DRAWN_RIGHT," +
							" DRAWN_WRONG" +
							" FROM  DRAWING_HISTORY_DAY");

						foreach (var h in his)
						{
							lines.Add(
								"INSERT INTO DRAWING_HISTORY_DAY (HISTORY_YEAR, HISTORY_DAY, HISTORY_TIME, PINYIN_RIGHT, PINYIN_WRONG, DRAWN_RIGHT, DRAWN_WRONG) VALUES (?, ?, ?, ?, ?, ?, ?);" +
								string.Format("|{0}", h.HISTORY_YEAR) +
								string.Format("|{0}", h.HISTORY_DAY) +
								string.Format("|{0}", h.HISTORY_TIME) +
								string.Format("|{0}", h.PINYIN_RIGHT) +
								string.Format("|{0}", h.PINYIN_WRONG) +
								string.Format("|{0}", h.DRAWN_RIGHT) +
								string.Format("|{0}", h.DRAWN_WRONG)
							);
						}

						var his2 = connection.Query<HistoryData>(
							" SELECT  HISTORY_YEAR," +
							" HISTORY_MONTH," +
							" HISTORY_TIME," +
							" PINYIN_RIGHT," +
							" PINYIN_WRONG," +
							" DRAWN_RIGHT," +
							" DRAWN_WRONG" +
							" FROM  DRAWING_HISTORY_MONTH");

						foreach (var h in his2)
						{
							lines.Add(
								"INSERT INTO DRAWING_HISTORY_MONTH (HISTORY_YEAR, HISTORY_MONTH, HISTORY_TIME, PINYIN_RIGHT, PINYIN_WRONG, DRAWN_RIGHT, DRAWN_WRONG) VALUES (?, ?, ?, ?, ?, ?, ?);" +
								string.Format("|{0}", h.HISTORY_YEAR) +
								string.Format("|{0}", h.HISTORY_MONTH) +
								string.Format("|{0}", h.HISTORY_TIME) +
								string.Format("|{0}", h.PINYIN_RIGHT) +
								string.Format("|{0}", h.PINYIN_WRONG) +
								string.Format("|{0}", h.DRAWN_RIGHT) +
								string.Format("|{0}", h.DRAWN_WRONG)
							);
						}


						var his3 = connection.Query<HistoryData>(
							" SELECT  HISTORY_YEAR," +
							" HISTORY_TIME," +
							" PINYIN_RIGHT," +
							" PINYIN_WRONG," +
							" DRAWN_RIGHT," +
							" DRAWN_WRONG" +
							" FROM  DRAWING_HISTORY_YEAR");

						foreach (var h in his3)
						{
							lines.Add(
								"INSERT INTO DRAWING_HISTORY_YEAR (HISTORY_YEAR, HISTORY_TIME, PINYIN_RIGHT, PINYIN_WRONG, DRAWN_RIGHT, DRAWN_WRONG) VALUES (?, ?, ?, ?, ?, ?);" +
								string.Format("|{0}", h.HISTORY_YEAR) +
								string.Format("|{0}", h.HISTORY_TIME) +
								string.Format("|{0}", h.PINYIN_RIGHT) +
								string.Format("|{0}", h.PINYIN_WRONG) +
								string.Format("|{0}", h.DRAWN_RIGHT) +
								string.Format("|{0}", h.DRAWN_WRONG)
							);
						}
					}
					catch { }

					// The lines are saved through the platform service before the connection
					// closes.
					DependencyService.Get<IDatabase>().SaveDatabaseToFile(lines);
				}
            	else
            	{
					// Reuses the lines saved by an earlier start.
					lines = DependencyService.Get<IDatabase>().GetDatabaseFile();
            	}

				connection.Close();

				// The replay runs only when more than two lines exist; every export begins with
				// five DELETE lines.
				if (lines.Count > 2)
				{
					connection = DependencyService.Get<IDatabase>().GetDictionaryConnection(true);

					view.ProgressBar.Progress = 0;

					view.ProgressBar.Maximum = 1;

					// The replay runs on a worker task inside one transaction, and progress
					// updates are sent back to the main thread.
					await Task.Run(() =>
					{
						var ii = 0;

						connection.BeginTransaction();

						try
						{
							foreach (var line in lines)
							{
								// Lines are dispatched by prefix. "INSERT INTO DRAWING_LIST_STUDY"
								// must be tested before "INSERT INTO DRAWING_LIST", which is a
								// prefix of it.
								var split = line.Split('|');

								// For a study update the only bound value is the STUDY_ID after
								// the bar.
								if (line.StartsWith("UPDATE DRAWING_STUDY SET"))
									connection.Execute(split[0], split[1]);
								else if (line.StartsWith("INSERT INTO DRAWING_LIST_STUDY"))
									connection.Execute(split[0], split[1], split[2], split[3]);
								else if (line.StartsWith("INSERT INTO DRAWING_LIST"))
									connection.Execute(split[0], split[1], split[2].Replace("§", "|"),
										split[3].Replace("§", "|").Replace("/r", "\r").Replace("/n", "\n"),
										split[4], split[5].Replace("§", "|"), split[6], split[7], split[8]);
								else if(line.StartsWith("INSERT INTO DRAWING_HISTORY_"))
								{
									// Day and month lines bind seven values, and year lines bind
									// six.
									if (!line.StartsWith("INSERT INTO DRAWING_HISTORY_YEAR"))
									{
										connection.Execute(split[0], split[1], split[2].Replace("§", "|"), split[3].Replace("§", "|"),
										split[4], split[5].Replace("§", "|"), split[6], split[7]);
									}
									else
									{
										connection.Execute(split[0], split[1], split[2].Replace("§", "|"), split[3].Replace("§", "|"),
												split[4], split[5].Replace("§", "|"), split[6]);
									}
								}
								else
									connection.Execute(line);

								// Progress is the share of lines done, against a maximum of 1, so
								// 50 of 200 lines gives 0.25.
								Device.BeginInvokeOnMainThread(
									() => { view.ProgressBar.Progress = (++ii * 1.0) / (lines.Count * 1.0); });
							}
						}
						catch (Exception e)
						{
							// A failing line stops the loop and the whole replay is rolled back,
							// so the export file is kept for the next start.
							Crashes.TrackError(e, new Dictionary<string, string> {{"Mise à jour de la base de données", "Erreur"}});

							connection.Rollback();

							return;
						}

						// The file is deleted only after the commit, so an interrupted replay
						// leaves it for the next start.
						connection.Commit();

						DependencyService.Get<IDatabase>().DeleteDatabaseFile();
					});
				}
			}


			try
			{
				// Close is wrapped because on the migration path the connection may already have
				// been closed above.
				connection.Close();
			}
			catch
			{
			}

			DependencyService.Get<IPlatformSpecific>().DisableSleep(false);

			// The median cache loads through App.ADO after the database is settled.
			App.ADO.LoadCachedData();
		}


		/// <summary>
		/// The column list shared by many SELECTs. Every query that uses it must alias
		/// DRAWING_STUDY as DS, and since it ends without a comma, callers add ", " before any
		/// further columns.
		/// </summary>
		private readonly string DrawingStudyColumns = @" DS.STUDY_ID,
                                      DS.WORD,
                                      DS.IS_TRADITIONAL,
                                      DS.LAST_PINYIN,
                                      DS.PINYIN_LEVEL,
									  DS.PINYIN_RIGHT,
									  DS.PINYIN_WRONG,
									  DS.LAST_PINYIN_RIGHT,
									  DS.LAST_PINYIN_WRONG,
                                      DS.LAST_DRAWN,
                                      DS.DRAWING_LEVEL,
                                      DS.ADDED,
                                      DS.ADDED_DATE,
                                      DS.DRAWN_RIGHT,
                                      DS.DRAWN_WRONG,
                                      DS.LAST_DRAWN_RIGHT,
                                      DS.LAST_DRAWN_WRONG,
                                      DS.INCLUDED,
                                      DS.FAVORITE,
                                      DS.FAVORITE_DATE,
                                      DS.HISTORY,
                                      DS.HISTORY_DATE,
                                      DS.IS_CURRENT,
                                       DS.IS_TMP ";
	}
}
