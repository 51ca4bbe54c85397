/*
 * Loads the study rows of one drawing list into a words tab and a characters tab, and starts study
 * sessions from them. LoadWords reads the list's rows on a background thread, merges rows that
 * share a Word, sorts them by list type and settings, and drops its work whenever currentUuid
 * changes during the run. LoadServerCharacters splits the word texts into distinct characters,
 * reads and merges their rows the same way, and caches the result in DrawingList.Characters so
 * later calls reuse it. StudyButtonPressed picks a subset of the selected tab and opens a modal
 * writing or revision page. The members share the words, characters, wordsView, charactersView and
 * sbWords fields.
 */
using Chinese.Classes;
using Chinese.Parts.CharacterDrawing;
using Chinese.Parts.Classes;
using Syncfusion.DataSource;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class StudyListView : CustomContentView
    {
        /// <summary>
        /// Collects every distinct character from the given word texts, loads and merges their
        /// study rows, and binds them to the characters tab. The collecting and merging run on a
        /// worker thread, and the UI is updated after the await. Only the first call does the work
        /// for a list, because it fills the DrawingList.Characters cache and later calls go to the
        /// else branch.
        /// </summary>
        private async Task LoadServerCharacters(List<string> listWords)
        {
            // The indicator is shown before the background work starts and is hidden again at the
            // end of the method, after the list is bound.
            ActivityIndicator2.IsVisible = true;
            await Task.Run(() =>
            {
                if (DrawingList.Characters == null)
                {
                    try
                    {
                        // The dictionary serves as a set of characters, and its values are never
                        // read. TryAdd ignores repeats, so {"你好", "好人"} yields the three keys 你, 好
                        // and 人.
                        var dico = new Dictionary<string, string>();
                        foreach (string sbWord in listWords)
                        {
                            foreach (char ch in sbWord)
                            {
                                // Line breaks and spaces are skipped so that a multi-line block of
                                // text gives only real characters.
                                if (ch != '\r' && ch != '\n' && ch != ' ')
                                {
                                    dico.TryAdd(ch.ToString(), "");
                                }
                            }
                        }
                        var list = App.ADO.GetDrawingStudiesCharacters(true, dico);
                        // The field is replaced before it is filled, so an exception part way
                        // through leaves only the rows added so far.
                        characters = new List<DrawingStudy>();
                        // The rows are ordered by Word before grouping. Within each group they are
                        // sorted again by PINYIN2 at the merge step.
                        list.Sort((x, y) => String.Compare(x.Word, y.Word));
                        // Several rows can share one Word, such as one character with several
                        // readings, and they are merged into one entry below.
                        var dicoCharacters = new Dictionary<string, List<DrawingStudy>>();
                        foreach (DrawingStudy study in list)
                        {
                            // The out variable is a local list for this group. It is not the words
                            // field.
                            if (dicoCharacters.TryGetValue(study.Word, out var words))
                            {
                                words.Add(study);
                            }
                            else
                                dicoCharacters.Add(study.Word, new List<DrawingStudy> { study });
                        }
                        foreach (string sCharacter in dicoCharacters.Keys)
                        {
                            // Same merge rule as in LoadWords: the row with the smallest PINYIN2
                            // is kept and takes the best pinyin, the highest WordType and the
                            // translations from its duplicates.
                            dicoCharacters[sCharacter].Sort((x, y) => String.Compare(x.PINYIN2, y.PINYIN2));
                            // After the sort, the first row holds the smallest PINYIN2 and becomes
                            // the survivor that every merge writes into. The ForEach below also
                            // visits this survivor itself.
                            DrawingStudy study = dicoCharacters[sCharacter][0];
                            dicoCharacters[sCharacter].ForEach(ds =>
                            {
                                // The enum values are compared as integers, so merging rows with
                                // WordType values 1 and 3 leaves 3 on the survivor.
                                study.WordType = (WordType)Math.Max((int)study.WordType, (int)ds.WordType);
                                JoinTranslations(study, ds);
                                JoinPinyin(study, ds);
                            });
                            // The fallback translation in the other language is used only when
                            // merging left Translations empty.
                            if (string.IsNullOrEmpty(study.Translations))
                            {
                                // With a French interface the English text is added. With an
                                // English interface the French text is added in the branch below.
                                if (App.Language == Languages.French)
                                {
                                    if (!string.IsNullOrEmpty(study.ENGLISH))
                                    {
                                        if (!study.Translations.ToLower().Contains(study.ENGLISH?.ToLower()))
                                        {
                                            // The " ; " separator is added only when Translations
                                            // already has text, which keeps a leading separator
                                            // out of the result.
                                            study.Translations += (!string.IsNullOrEmpty(study.Translations) ? " ; " : "") + study.ENGLISH;
                                        }
                                    }
                                }
                                else if (App.Language == Languages.English && !string.IsNullOrEmpty(study.FRENCH))
                                {
                                    if (!study.Translations.ToLower().Contains(study.FRENCH?.ToLower()))
                                    {
                                        // This branch puts an extra space before the French text,
                                        // which the English branch does not do.
                                        study.Translations += (!string.IsNullOrEmpty(study.Translations) ? " ; " : "") + " " + study.FRENCH;
                                    }
                                }
                            }
                            // Each distinct Word adds exactly one merged row to characters.
                            characters.Add(study);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure is logged and shown, and execution goes on to the sort and the
                        // caching below with whatever characters already holds.
                        Console.WriteLine(ex.ToString());
                        ParentContentPage.DisplayAlert("TEST", ex.ToString(), "OK");
                    }
                    // Without this setting, characters stays in the order in which the dictionary
                    // enumerates its groups.
                    if (App.Settings.SortCharactersByPinyin)
                        characters.Sort((x, y) => String.Compare(x.PINYIN2, y.PINYIN2));

                    // The cache gets its own List that holds the same DrawingStudy objects. Adding
                    // or removing items in one list does not change the other, but edits to a row
                    // show in both.
                    DrawingList.Characters = new List<DrawingStudy>();
                    characters.ForEach(x => DrawingList.Characters.Add(x));
                    // The tab binds to an ObservableCollection copy, so the UI gets change
                    // notifications without the characters list itself being bound.
                    charactersView = new ObservableCollection<DrawingStudy>(characters);
                }
                else
                {
                    // On a cached load, characters is the same List instance as
                    // DrawingList.Characters, unlike on the first load.
                    characters = DrawingList.Characters;
                    charactersView = new ObservableCollection<DrawingStudy>(characters);
                }
            });

            // This runs after the await has returned, so the controls are set once the worker
            // thread has finished.
            listViewCharacters.ItemsSource = charactersView;
            LabelCharacterCount.Text = characters.Count.ToString();
            LabelCharacterCount2.Text = characters.Count.ToString();
            // The count frames are made visible only on Android.
            if (Device.RuntimePlatform == Device.Android)
            {
                FrameCharacterCount.IsVisible = true;
                FrameCharacterCount2.IsVisible = true;
            }
            // The study switch belongs to the words tab and is hidden while the characters are
            // shown.
            headerData.SwitchVisible = false;
            ActivityIndicator2.IsVisible = false;
            Overlay2.IsVisible = false;
        }

        /// <summary>
        /// Sets the header progress columns from two settings. A single bar is used when tones are
        /// not learned or when progression is combined. Otherwise there are two bars, one for
        /// writing and one for tones. With updateItems set, each shown row also recomputes its
        /// progress.
        /// </summary>
        public void SetProgressBars(bool updateItems = false)
        {
            if (!App.Settings.LearnTone || App.Settings.CombineProgression)
            {
                headerData.Progress2Visible = false;
                // A zero-width column collapses the second progress bar.
                headerData.ColumnProgress = new GridLength(0);
                headerData.ProgressLabelTitle1 = Localization.Language[App.Language].Progress;
            }
            else
            {
                headerData.ProgressLabelTitle1 = Localization.Language[App.Language].Write;
                headerData.ProgressLabelTitle2 = Localization.Language[App.Language].Tones;
                // A star column gives the second bar its share of the width again.
                headerData.ColumnProgress = new GridLength(1, GridUnitType.Star);
                headerData.Progress2Visible = true;
            }
            // Worked cases: with LearnTone and CombineProgression both on, one bar titled Progress
            // uses levelColor. With LearnTone off, one bar uses writingColor. With LearnTone on
            // and CombineProgression off, there are two bars in writingColor and pinyinColor.
            if (App.Settings.CombineProgression && App.Settings.LearnTone)
            {
                headerData.Progress1Color = (Color)(Application.Current.Resources["levelColor"]);
            }
            else
                headerData.Progress1Color = (Color)Application.Current.Resources["writingColor"];
            // The second color is set every time, even when that bar is hidden.
            headerData.Progress2Color = (Color)Application.Current.Resources["pinyinColor"];
            if (updateItems)
            {
                // The counts are checked on the lists, but the loops go over the view collections
                // built from them, so both must have been created by the load methods.
                if (words?.Count > 0)
                {
                    foreach (DrawingStudy study in wordsView)
                    {
                        study.UpdateProgress();
                    }
                }
                if (characters?.Count > 0)
                {
                    foreach (DrawingStudy study in charactersView)
                    {
                        study.UpdateProgress();
                    }
                }
            }
        }

        /// <summary>
        /// Starts a writing session when study is true and a revision session when it is false.
        /// Because the method is async void, any exception would be lost to the caller, so the
        /// catch below shows it on the page instead.
        /// </summary>
        private async void StudyButtonPressed(bool study)
        {
            try
            {
                // A free subscription that has used more than 20 study sessions is blocked in both
                // modes.
                if (App.Settings.Subscription == Subscriptions.Free && App.Settings.StudySessions > 20)
                {
                    App.SubscriptionManager.ShowMessage(lockedFeature: true);
                    return;
                }
                // The writing limit applies only to writing. Revision is still allowed after
                // FreeWriting has reached the maximum.
                if (study && App.Settings.Subscription == Subscriptions.Free && App.Settings.FreeWriting >= Utils.FreeWritingMaximum)
                {
                    App.SubscriptionManager.ShowMessage(lockedFeature: true, lockedWriting: true);
                    return;
                }
                List<DrawingStudy> list = new List<DrawingStudy>();
                List<DrawingStudy> listAll;
                List<DrawingStudy> completeList;
                // Tab 0 is the words tab. Any other index uses the characters.
                if (TabView.SelectedIndex == 0)
                {
                    completeList = new List<DrawingStudy>(words);
                    // completeList keeps every row, while listAll keeps only the rows marked
                    // INCLUDED.
                    listAll = new List<DrawingStudy>(words.Where(x => x.INCLUDED).ToList());
                }
                else
                {
                    completeList = new List<DrawingStudy>(characters);
                    listAll = new List<DrawingStudy>(characters.Where(x => x.INCLUDED).ToList());
                }
                var listWriting = new List<DrawingStudy>(listAll);
                StudyElement elements = StudyElement.All;
                // Only List and All lists offer a choice of subset through an action sheet. Other
                // list types go straight to studying all included rows.
                if (DrawingList.ListType == DrawingListType.List || DrawingList.ListType == DrawingListType.All)
                {
                    // A row counts as known when DRAWING_LEVEL is 10 and LAST_DRAWN_WRONG is not
                    // greater than LAST_DRAWN_RIGHT. A level-10 row whose last wrong value is the
                    // greater one goes into listErrors instead.
                    var listKnown = new List<DrawingStudy>(listWriting.Where(x => x?.DRAWING_LEVEL == 10 && !(x.LAST_DRAWN_WRONG > x.LAST_DRAWN_RIGHT)));
                    // Unknown rows are those whose total DRAWN_WRONG exceeds DRAWN_RIGHT, so one
                    // row can be in several subsets.
                    var listUnknown = new List<DrawingStudy>(listWriting.Where(x => x?.DRAWN_WRONG > x?.DRAWN_RIGHT));
                    var listErrors = new List<DrawingStudy>(listWriting.Where(x => x?.LAST_DRAWN_WRONG > x?.LAST_DRAWN_RIGHT));


                    // The chosen label is compared with these exact strings further down, so each
                    // label text, count included, also serves as the identifier of its action.
                    string actionComplete = Localization.Language[App.Language].CompleteList + " (" + completeList.Count + ")";
                    string actionAll = Localization.Language[App.Language].StudyAll + " (" + listAll.Where(x => x.IsCurrent).Count() + ")";
                    string actionKnown = Localization.Language[App.Language].StudyKnown + " (" + listKnown.Count + ")";
                    string actionUnknown = Localization.Language[App.Language].StudyUnknown + " (" + listUnknown.Count + ")";
                    string actionErrors = Localization.Language[App.Language].StudyErrors + " (" + listErrors.Count + ")";
                    // The colors, icons and actions lists are parallel. Each option must add
                    // exactly one entry to all three, or the styles would shift onto other
                    // options.
                    List<Color> colors = new List<Color>();
                    List<string> icons = new List<string>();
                    var actions = new List<string>();
                    if (completeList.Count > 0)
                    {
                        actions.Add(actionComplete);
                        colors.Add((Color)Application.Current.Resources["defaultTextColor"]);
                        icons.Add("\uF0AE");
                    }
                    // The "all" option is always offered, even with zero rows. An empty choice is
                    // caught by the check after the sheet.
                    actions.Add(actionAll);
                    colors.Add((Color)Application.Current.Resources["accentTextColor"]);
                    icons.Add("\uF058");
                    if (listKnown.Count > 0)
                    {
                        actions.Add(actionKnown);
                        colors.Add((Color)Application.Current.Resources["greenTextColor"]);
                        icons.Add("\uF164");
                    }
                    if (listUnknown.Count > 0)
                    {
                        actions.Add(actionUnknown);
                        colors.Add((Color)Application.Current.Resources["grayTextColor"]);
                        icons.Add("\uF165");
                    }
                    if (listErrors.Count > 0)
                    {
                        actions.Add(actionErrors);
                        colors.Add((Color)Application.Current.Resources["redTextColor"]);
                        icons.Add("\uF06A");
                    }
                    // The sheet title shows which mode is starting. The result is the chosen
                    // label, or something else on cancel.
                    string action = await Utils.DisplayCustomActionSheet(ParentContentPage, study ? Localization.Language[App.Language].Write : Localization.Language[App.Language].Revise,
                        Localization.Language[App.Language].Cancel, null, colors, icons, actions.ToArray());
                    if (DrawingList.ListType == DrawingListType.Current)
                    {
                        elements = StudyElement.Current;
                    }
                    // Each subset option studies its rows as StudyElement.List. Cancel or any
                    // unknown result leaves without opening a session.
                    if (action == actionAll)
                    {
                        list = listWriting;
                        elements = StudyElement.List;
                    }
                    else if (action == actionKnown)
                    {
                        list = listKnown;
                        elements = StudyElement.List;
                    }
                    else if (action == actionUnknown)
                    {
                        list = listUnknown;
                        elements = StudyElement.List;
                    }
                    else if (action == actionErrors)
                    {
                        list = listErrors;
                        elements = StudyElement.List;
                    }
                    else if (action == actionComplete)
                    {
                        list = completeList;
                        elements = StudyElement.List;
                    }
                    else return;
                }
                else
                {
                    // Without a sheet, the Current list type studies as StudyElement.Current and
                    // every other type as StudyElement.All.
                    list = listWriting;
                    if (DrawingList.ListType == DrawingListType.Current)
                    {
                        elements = StudyElement.Current;
                    }
                    else
                    {
                        elements = StudyElement.All;
                    }
                }
                // An empty subset shows an alert instead of opening an empty session.
                if (list?.Count <= 0)
                {
                    await ParentContentPage.DisplayAlert(study ? Localization.Label.Writing : Localization.Label.Revise, Localization.Label.ListStudyEmpty, "OK");
                    return;
                }

                // IsSmall is set only for revision, so the writing page uses the larger layout.
                var cp = new MainContentPage(false, AppTab.None)
                {
                    SeparatorVisibility = SeparatorVisibility.None,
                    IsSmall = !study,
                    IsFormSheet = false,
                    IsBigSize = true,
                    BlockSwipeGesture = true
                };

                // Appearing is raised each time the page appears again, for example after a child
                // page closes. The flag attaches the content and resets the toolbar only on the
                // first time.
                bool once = false;
                // The session is counted and saved before the page opens, which feeds the free
                // limit checked at the start.
                App.Settings.StudySessions++;
                await App.Settings.Save();
                if (study)
                {
                    // The drawing view is built now but becomes the page content only once the
                    // page first appears.
                    DrawCharacterView drawCharacterView = new DrawCharacterView(ParentNavigationPage, cp, list, true, null, elements);
                    drawCharacterView.ParentContentPage = cp;
                    cp.Appearing += ((s, ev) =>
                    {
                        if (!once)
                        {
                            once = true;
                            cp.Content = drawCharacterView;
                            drawCharacterView.ResetToolbarItems();
                        }
                    });
                }
                else
                {
                    // The revision page opens as a form sheet only on tablets.
                    cp.IsFormSheet = Utils.IsTablet();
                    StudyCharacterView studyCharacterView = new StudyCharacterView(ParentNavigationPage, cp, list, elements);
                    studyCharacterView.ParentContentPage = cp;
                    cp.Appearing += ((s, ev) =>
                    {
                        if (!once)
                        {
                            once = true;
                            cp.Content = studyCharacterView;
                        }
                    });
                }
                // The page is wrapped in a navigation page and pushed modally, so the session sits
                // above the list until it is closed.
                await Navigation.PushModalAsync(new CustomNavigationPage(cp, false, false)
                {
                    IsFormSheet = false,
                    RemoveSeparator = true,
                    IsModal = true
                });
            }
            catch (Exception ex)
            {
                await ParentContentPage.DisplayAlert("Erreur", ex.ToString(), "OK");
            }
        }

        /// <summary>
        /// Opens the list editor as a modal form sheet for paid subscriptions. Free users get the
        /// locked-feature message instead.
        /// </summary>
        private async Task ShowEditionView()
        {
            if (App.Settings.Subscription != Subscriptions.Free)
            {
                MainContentPage cp = new MainContentPage(true, AppTab.None)
                {
                    SeparatorVisibility = SeparatorVisibility.None,
                    Title = Localization.Language[App.Language].Edition
                };
                StringBuilder sb = new StringBuilder();
                foreach (DrawingStudy study in words)
                {
                    sb.AppendLine(study.WORD);
                }
                // The editor receives the list, sbWords and this view. LoadWords fills sbWords
                // with one WORD per line.
                cp.Content = new StudyListViewEdition(ParentNavigationPage, cp, DrawingList, sbWords, this);
                await Navigation.PushModalAsync(new CustomNavigationPage(cp, true, true)
                {
                    IsSmall = true,
                    IsFormSheet = true,
                    RemoveSeparator = true,
                    IsModal = true
                });
            }
            else
            {
                App.SubscriptionManager.ShowMessage(lockedFeature: true);
            }
        }




        /// <summary>
        /// Loads and merges the rows of DrawingList into the words tab on a worker thread. The uuid
        /// is a token: the worker checks it against currentUuid at several points, and if a newer
        /// load has changed currentUuid, it sets cancel and stops so that this run leaves the UI
        /// alone.
        /// </summary>
        public async Task LoadWords(string uuid = null)
        {
            // Without an argument the call takes the current token, so it counts as the latest
            // load.
            if (uuid == null)
                uuid = currentUuid;
            ActivityIndicator1.IsVisible = true;
            bool cancel = false;
            await Task.Run(() =>
            {
                try
                {
                    List<DrawingStudy> list = App.ADO.GetDrawingStudies(DrawingList, true);
                    // The first check comes right after the query, before any field is reset.
                    if(uuid != currentUuid)
                    {
                        cancel = true;
                        return;
                    }
                    // The fields are rebuilt from scratch. Characters is emptied here, while the
                    // characters tab itself reloads through the DrawingList.Characters cache.
                    IsCharactersOnly = false;
                    sbWords = new StringBuilder();
                    words = new List<DrawingStudy>();
                    characters = new List<DrawingStudy>();
                    var dicoWords = new Dictionary<string, List<DrawingStudy>>();
                    foreach (DrawingStudy study in list)
                    {
                        // This out variable is the local group list. The words.Add call later in
                        // the merge loop is in another scope and adds to the words field.
                        if (dicoWords.TryGetValue(study.Word, out var words))
                        {
                            words.Add(study);
                        }
                        else
                            dicoWords.Add(study.Word, new List<DrawingStudy> { study });
                    }
                    if (uuid != currentUuid)
                    {
                        cancel = true;
                        return;
                    }
                    foreach (string sWords in dicoWords.Keys)
                    {
                        // This is the same merge as for characters: the smallest PINYIN2 row
                        // survives and takes in the other rows.
                        dicoWords[sWords].Sort((x, y) => String.Compare(x.PINYIN2, y.PINYIN2));
                        DrawingStudy study = dicoWords[sWords][0];
                        dicoWords[sWords].ForEach(ds =>
                        {
                            study.WordType = (WordType)Math.Max((int)study.WordType, (int)ds.WordType);
                            JoinTranslations(study, ds);
                            JoinPinyin(study, ds);
                        });
                        // A translation in the other language is added only when the rows gave none
                        // in the current one.
                        if (string.IsNullOrEmpty(study.Translations))
                        {
                            if (App.Language == Languages.French)
                            {
                                if (!string.IsNullOrEmpty(study.ENGLISH))
                                {
                                    if (!study.Translations.ToLower().Contains(study.ENGLISH?.ToLower()))
                                    {
                                        // Here, as for characters, the separator goes in only when
                                        // Translations already has text.
                                        study.Translations += (!string.IsNullOrEmpty(study.Translations) ? " ; " : "") + study.ENGLISH;
                                    }
                                }
                            }
                            else if (App.Language == Languages.English && !string.IsNullOrEmpty(study.FRENCH))
                            {
                                if (!study.Translations.ToLower().Contains(study.FRENCH?.ToLower()))
                                {
                                    study.Translations += (!string.IsNullOrEmpty(study.Translations) ? " ; " : "") + " " + study.FRENCH;
                                }
                            }
                        }
                        // One merged row is added per distinct Word, and its WORD goes on its own
                        // line in sbWords.
                        words.Add(study);
                        sbWords.AppendLine(study.WORD);
                        // Checking inside the loop stops a long merge early once a newer load has
                        // started.
                        if (uuid != currentUuid)
                        {
                            cancel = true;
                            return;
                        }
                    }
                    if (uuid != currentUuid)
                    {
                        cancel = true;
                        return;
                    }
                    if (DrawingList.ListType == DrawingListType.List)
                    {
                        // The grouping and sort descriptors belong to the list control and are
                        // changed on the main thread. Wait blocks the worker until that is done,
                        // so the pinyin sort below runs afterwards.
                        Device.InvokeOnMainThreadAsync(() =>
                        {
                            listViewWords.DataSource.GroupDescriptors.Clear();
                            listViewWords.DataSource.SortDescriptors.Clear();
                            if (App.Settings.IsGroupingDrawingStudies)
                            {
                                // Grouping by SECTION is used only when the setting is on and at
                                // least one row has a non-blank SECTION.
                                if (words.Exists(x => !string.IsNullOrEmpty(x.SECTION?.Trim())))
                                {
                                    listViewWords.DataSource.GroupDescriptors.Add(new GroupDescriptor("SECTION"));
                                    listViewWords.DataSource.SortDescriptors.Add(new SortDescriptor("SECTION"));
                                }
                            }
                        }).Wait();
                        if (App.Settings.SortWordsByPinyin)
                            words.Sort((x, y) => String.Compare(x.PINYIN2, y.PINYIN2));
                    }
                    else if (DrawingList.ListType == DrawingListType.Favorites)
                    {
                        if (App.Settings.SortFavoritesByDate)
                            words.Sort((x, y) => String.Compare(y.FAVORITE_DATE.ToString(), x.FAVORITE_DATE.ToString()));
                        else if (App.Settings.SortWordsByPinyin)
                            words.Sort((x, y) => String.Compare(x.PINYIN2, y.PINYIN2));
                    }
                    else if (DrawingList.ListType != DrawingListType.Current)
                    {
                        // Other list types, apart from Current, order by LAST_DRAWN_DATE, newest
                        // first, with ties broken by PINYIN1.
                        if (App.Settings.SortByDate)
                            words = words.OrderByDescending(x => x.LAST_DRAWN_DATE).ThenBy(x => x.PINYIN1).ToList();
                        else if (App.Settings.SortWordsByPinyin)
                            words.Sort((x, y) => String.Compare(x.PINYIN2, y.PINYIN2));
                    }
                    else
                    {
                        // Current lists show the most recently added rows first. Among rows with
                        // equal dates, the lower sum of DRAWING_LEVEL and PINYIN_LEVEL comes
                        // first, so levels 2+1=3 come before 5+4=9.
                        words = words.OrderByDescending(x => x.ADDED_DATE).ThenBy(x => x.DRAWING_LEVEL + x.PINYIN_LEVEL).ToList();
                    }
                    if (uuid != currentUuid)
                    {
                        cancel = true;
                        return;
                    }

                }
                catch (Exception ex)
                {
                    // An exception is only logged, and wordsView is still built from whatever
                    // words holds.
                    Console.WriteLine(ex.ToString());
                }
                if (uuid != currentUuid)
                {
                    cancel = true;
                    return;
                }
                wordsView = new ObservableCollection<DrawingStudy>(words);
            });
            // A cancelled run returns before touching any control.
            if(cancel)
            {
                return;
            }
            if (DrawingList.ListType == DrawingListType.Favorites)
            {
                // On a phone, an empty favorites list with no favorite elements left pops the page
                // instead of showing it empty.
                if (words.Count == 0 && !Utils.IsTablet() && App.Settings.FavoriteElementsCount == 0)
                {
                    await Navigation.PopAsync();
                    return;
                }
            }
            listViewWords.ItemsSource = wordsView;
            headerData.SwitchToggled = DrawingList.STUDY;
            // The study switch appears only for local List or Favorites lists, and the buttons
            // only for a local list whose STUDY flag is set.
            headerData.SwitchVisible = (DrawingList.ListType == DrawingListType.List || DrawingList.ListType == DrawingListType.Favorites)
                && DrawingList.IsLocalList;
            headerData.ShowButtons = DrawingList.IsLocalList && DrawingList.STUDY;
            LabelWordCount.Text = words.Count.ToString();

            if (Device.RuntimePlatform == Device.Android)
            {
                FrameWordCount.IsVisible = true;
            }

            // The return value of SetCharactersOnly decides whether the header shows the character
            // progression buttons.
            if (SetCharactersOnly())
            {
                headerData.ShowCharactersProgressionButtons = true;
            }
            else
            {
                headerData.ShowCharactersProgressionButtons = false;
            }

            // The list name is shown as the page title only on tablets.
            ParentContentPage.Title = Utils.IsTablet() ? DrawingList.NAME : "";
            ActivityIndicator1.IsVisible = false;
            Overlay1.IsVisible = false;
            // The tab view is enabled only after the words are bound.
            GridTabView.IsEnabled = true;
            SetReady();
            UpdateCounts();
            // The header's bottom separator is shown only when the list is not grouped by SECTION.
            if (listViewWords.DataSource.GroupDescriptors.Count == 0)
            {
                headerData.IsBottomSeparatorVisible = true;
            }
            else
                headerData.IsBottomSeparatorVisible = false;
            if (Device.RuntimePlatform == Device.Android)
            {
                // On Android, these list types get a view refresh posted to the main thread after
                // loading.
                if (DrawingList.ListType == DrawingListType.Current || DrawingList.ListType == DrawingListType.Difficult ||
                    DrawingList.ListType == DrawingListType.Errors || DrawingList.ListType == DrawingListType.Known ||
                    DrawingList.ListType == DrawingListType.Today)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listViewWords.RefreshView();
                    });
                }

            }
        }
    }
}
