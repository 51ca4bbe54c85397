/*
 * Backs the dictionary's handwriting, radical and word-detail parts. Finger strokes on a canvas
 * are matched to candidate characters, radicals lead to lists of characters, and a tapped entry
 * opens its details. Touch events build SKPath objects keyed by touch id in inProgressPaths and
 * also keep them in completePaths, which the finger canvas redraws. On release, each stroke's
 * points go into inProgressMedians, and CheckStrokes matches the whole list off the UI thread
 * before showing the candidates in listViewCharacters. Tapping a radical loads its characters into
 * listViewRadicalCharacters; tapping one of those extends the searchBar text or, for characters
 * outside the database, shows their information in a popup. ShowWord picks the simplified or
 * traditional form and hands a DrawingStudy to ShowWordDetails, which pushes a page on phones and
 * refreshes or replaces the detail pane on tablets.
 */
using Chinese.Classes;
using static Chinese.Classes.ADO;
using Chinese.Parts.CharacterDrawing;
using Chinese.Parts.CharacterDrawing.Views;
using Chinese.Parts.CharacterDrawing.Writer;
using Chinese.Parts.Classes;
using Forms9Patch;
using Microsoft.AppCenter.Analytics;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TouchTracking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;
using SelectionChangedEventArgs = Syncfusion.XForms.Buttons.SelectionChangedEventArgs;
using SwipeEndedEventArgs = Syncfusion.ListView.XForms.SwipeEndedEventArgs;
using SwipeStartedEventArgs = Syncfusion.ListView.XForms.SwipeStartedEventArgs;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        #region Événements

        #region Dessin

        #region Grille

        /// <summary>
        /// Gestion de la pression sur le bouton d'effacement
        /// </summary>
        private void ButtonClearHandle_Clicked(object sender, EventArgs e)
        {
            // Null-conditional calls let the clear run even before these collections exist.
            // Emptying inProgressPaths drops strokes still under a finger, and emptying
            // inProgressMedians means the next CheckStrokes matches from the first stroke again.
            inProgressPaths?.Clear();
            selectedCharacters?.Clear();
            inProgressMedians?.Clear();
            completePaths?.Clear();
            // With completePaths now empty, this disables ButtonClear and ButtonCancel and shows
            // the writing icon.
            CheckButtonsVisibility();
            canvasFingerView.InvalidateSurface();
            if (handleHistory)
            {
                UpdateCharacterHistory();
            }
        }

        /// <summary>
        /// Gestion des évènements OnCanvasGridViewPaintSurface
        /// </summary>
        private void OnCanvasGridViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;
            canvas.Clear(SKColors.Transparent);

            // Dashes are 10 pixels on and 10 off, with a phase of 20, one full pattern, so each
            // line starts on a dash. The dark theme uses a lighter gray at half the stroke width.
            SKPaint gridColor = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = !App.IsDarkTheme ? SKColors.DarkGray : SKColors.LightGray,
                StrokeWidth = !App.IsDarkTheme ? 1 : 0.5f,
                StrokeCap = SKStrokeCap.Round,
                StrokeJoin = SKStrokeJoin.Round,
                IsAntialias = true,
                PathEffect = SKPathEffect.CreateDash(new float[] { 10, 10 }, 20)
            };

            // The grid style comes from the persisted application properties. A missing key is
            // seeded with "1" so later reads find it, and any value other than "1", "2" or "3"
            // draws no grid at all.
            string gridStyle = "1";
            if (Application.Current.Properties.ContainsKey("grid_style"))
            {
                gridStyle = Application.Current.Properties["grid_style"].ToString();
            }
            else
            {
                Application.Current.Properties?.Add("grid_style", "1");
            }
            switch (gridStyle)
            {
                case "1":
                    {
                        // Style "1" draws both diagonals plus the center cross: four lines, all
                        // through the middle of the square.
                        canvas.DrawLine(0, 0, info.Width, info.Height, gridColor);
                        canvas.DrawLine(info.Width, 0, 0, info.Height, gridColor);

                        canvas.DrawLine(info.Width / 2, 0, info.Width / 2, info.Height, gridColor);
                        canvas.DrawLine(0, info.Height / 2, info.Width, info.Height / 2, gridColor);
                        break;
                    }
                case "2":
                    {
                        // Style "2" draws only the vertical and horizontal center lines.
                        canvas.DrawLine(info.Width / 2, 0, info.Width / 2, info.Height, gridColor);
                        canvas.DrawLine(0, info.Height / 2, info.Width, info.Height / 2, gridColor);
                        break;
                    }
                case "3":
                    {
                        // Style "3" draws lines at one and two thirds in each direction. The
                        // division is integer and truncates before the multiply: for a width of
                        // 301, the vertical lines fall at 100 and 200.
                        canvas.DrawLine(info.Width / 3, 0, info.Width / 3, info.Height, gridColor);
                        canvas.DrawLine(info.Width / 3 * 2, 0, info.Width / 3 * 2, info.Height, gridColor);
                        canvas.DrawLine(0, info.Height / 3, info.Width, info.Height / 3, gridColor);
                        canvas.DrawLine(0, info.Height / 3 * 2, info.Width, info.Height / 3 * 2, gridColor);
                        break;
                    }
            }
        }

        #endregion Grille

        #region Caractère

        /// <summary>
        /// Gestion des évènements OnCanvasFingerViewPaintSurface
        /// </summary>
        private void OnCanvasFingerViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKCanvas canvas = args.Surface.Canvas;
            // Every paint redraws from scratch from completePaths. That list already holds strokes
            // still being drawn, because each path is added there at press time.
            canvas.Clear();

            // The paint is built on each call from App.Settings.WritingWidth and the shared filter
            // field, so a changed width or filter shows at the next redraw.
            SKPaint paintFinger = new SKPaint
            {
                MaskFilter = filter,
                Style = SKPaintStyle.Stroke,
                Color = SKColors.DarkGray,
                StrokeWidth = (float)App.Settings.WritingWidth,
                StrokeCap = SKStrokeCap.Round,
                StrokeJoin = SKStrokeJoin.Round,
                StrokeMiter = 20,
                IsAntialias = true
            };

            foreach (SKPath path in completePaths)
            {
                canvas.DrawPath(path, paintFinger);
            }
        }

        /// <summary>
        /// Gestion des évènements de touch
        /// </summary>
        private void OnTouchEffectAction(object sender, TouchActionEventArgs args)
        {
            try
            {
                // Each finger is tracked by its touch id, so several simultaneous touches build
                // separate paths in inProgressPaths.
                switch (args.Type)
                {
                    case TouchActionType.Pressed:
                        // A press for an id that is already tracked is ignored, and the path it
                        // started is kept.
                        if (!inProgressPaths.ContainsKey(args.Id))
                        {
                            SKPath path = new SKPath();
                            // Touch locations are in view units; ConvertToPixel scales them by
                            // canvas size over view size. On a 600-pixel canvas in a 300-unit
                            // view, x = 100 becomes 200.
                            path.MoveTo(ConvertToPixel(args.Location));
                            inProgressPaths.Add(args.Id, path);
                            if (!completePaths.Contains(path))
                            {
                                completePaths.Add(path);
                            }
                            canvasFingerView.InvalidateSurface();
                            if (searchBar.IsFocused)
                            {
                                searchBar.Unfocus();
                            }
                        }
                        break;
                    case TouchActionType.Moved:
                        // Moves for ids with no pressed path are dropped. Each accepted move
                        // extends the path with a straight segment and repaints.
                        if (inProgressPaths.ContainsKey(args.Id))
                        {
                            inProgressPaths[args.Id].LineTo(ConvertToPixel(args.Location));
                            canvasFingerView.InvalidateSurface();
                        }
                        break;
                    case TouchActionType.Released:
                        if (inProgressPaths.ContainsKey(args.Id))
                        {
                            // This call is not awaited so the touch handler returns at once. The
                            // touch id is freed first so the next press can start a new path.
                            SKPath releasedPath = inProgressPaths[args.Id];
                            inProgressPaths.Remove(args.Id);
                            // The path stays in completePaths from its press, so it remains on
                            // screen while matching runs.
                            CheckStrokes(releasedPath).Forget();
                        }
                        break;
                    case TouchActionType.Cancelled:
                        // A cancel discards all in-progress paths, not only this id's. It also
                        // removes the last entry of completePaths, which is the most recently
                        // added path.
                        if (inProgressPaths.ContainsKey(args.Id))
                        {
                            inProgressPaths.Clear();
                            try
                            {
                                // With completePaths empty, Count - 1 is -1 and RemoveAt throws;
                                // the empty catch absorbs that.
                                completePaths.RemoveAt(completePaths.Count - 1);
                            }
                            catch { }
                            canvasFingerView.InvalidateSurface();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception from the handler is written to the console instead of reaching the
                // touch effect.
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Vérifie les traits seléctionnés
        /// </summary>
        private async Task CheckStrokes(SKPath path = null)
        {
            // A null path re-runs matching on the strokes already recorded, without adding one.
            if (path != null)
            {
                List<List<double>> points = new List<List<double>>();
                // Each point becomes a two-element [x, y] list in canvas pixels. A stroke with
                // three points becomes three such pairs, and inProgressMedians gains one entry per
                // stroke.
                foreach (SKPoint skPoint in path.Points)
                {
                    points.Add(new List<double>
                    {
                        skPoint.X,
                        skPoint.Y
                    });
                }
                inProgressMedians.Add(points);
            }

            // The snapshot is a new outer list holding the same inner stroke lists, so the
            // background task reads a fixed set of strokes while the UI thread may change
            // inProgressMedians.
            var medians = inProgressMedians.ToList();
            Dictionary<string, CharacterStrokes> found = new Dictionary<string, CharacterStrokes>();
            // Matching and lookups run off the UI thread. Only characters that App.ADO.Characters
            // contains are kept, keyed by character.
            await Task.Run(() =>
            {
                List<Median> chars = Matcher.Match(medians, 20);
                foreach (Median median in chars)
                {
                    if (App.ADO.Characters.TryGetValue(median.Character, out CharacterStrokes strokes))
                    {
                        found.Add(median.Character, strokes);
                    }
                }
            });
            // A stroke added, undone or cleared while matching leaves this result stale.
            if (!medians.SequenceEqual(inProgressMedians))
                return;
            // Reaching here means inProgressMedians still holds the same stroke list objects in
            // the same order, since SequenceEqual compares the inner lists by reference.
            selectedCharacters = found;
            var items = selectedCharacters.Select(x => x.Value).ToList();
            // With matches, the candidates replace the list's ItemsSource and their count is
            // shown. With none, the writing icon returns and the history is refreshed, while the
            // previous ItemsSource is left in place.
            if (items.Count > 0)
            {
                LabelWritingIcon.IsVisible = false;
                listViewCharacters.ItemsSource = new ObservableCollection<CharacterStrokes>(items);
                LabelCharactersCount.Text = items.Count.ToString();
            }
            else
            {
                LabelWritingIcon.IsVisible = true;
                UpdateCharacterHistory();
            }
            // This runs after the branch above, so the icon visibility it sets from completePaths
            // is what remains on screen.
            CheckButtonsVisibility();

            // A released stroke's path is normally still in completePaths from its press; it is
            // added back only when something removed it while matching ran.
            if (path != null && !completePaths.Contains(path))
            {
                completePaths.Add(path);
            }
            // A checked stroke's path was freed at its release. A check without a path drops every
            // path in progress.
            if (path == null)
                inProgressPaths.Clear();
            canvasFingerView.InvalidateSurface();
        }

        /// <summary>
        /// Converti les coordonnées en pixels
        /// </summary>
        private SKPoint ConvertToPixel(Point pt) => new SKPoint((float)(canvasFingerView.CanvasSize.Width * pt.X / canvasFingerView.Width), (float)(canvasFingerView.CanvasSize.Height * pt.Y / canvasFingerView.Height));

        #endregion Caractère

        /// <summary>
        /// Actualise la visibilité des boutons
        /// </summary>
        private void CheckButtonsVisibility()
        {
            // The buttons and icon depend only on whether any stroke is drawn, not on whether
            // candidates were found.
            if (completePaths.Count > 0)
            {
                ButtonClear.IsEnabled = true;
                ButtonCancel.IsEnabled = true;
                LabelWritingIcon.IsVisible = false;
            }
            else
            {
                ButtonClear.IsEnabled = false;
                ButtonCancel.IsEnabled = false;
                LabelWritingIcon.IsVisible = true;
            }
        }

        /// <summary>
        /// Sélectionne la première entrée de la liste
        /// </summary>
        public async Task SetListViewEntry(bool force = false)
        {
            // Phones skip this entirely. On a tablet, an entry is shown whenever the list has one.
            if (Utils.IsTablet())
            {
                FirstSelectionDone = true;
                if (currentListView.SelectedItem == null)
                {
                    // With nothing selected and a non-empty currentView, the first displayed item
                    // is selected and shown. Otherwise the current selection is shown again, with
                    // force passed on to ShowWordDetails.
                    if (currentView?.Count > 0)
                    {
                        currentListView.SelectedItem = currentListView.DataSource.DisplayItems[0];
                        await ShowWord(currentListView.SelectedItem as DictionaryEntry, force, false);
                    }
                }
                else
                {
                    await ShowWord(currentListView.SelectedItem as DictionaryEntry, force, false);
                }
            }
        }

        /// <summary>
        /// Met à jour l'interface
        /// </summary>
        private void ResetUI()
        {
            // Only tablets resize anything here.
            if (Utils.IsTablet())
            {
                // The square takes GridWriting's width, then its height is capped at two thirds of
                // GridWriting's height. With width 600 and height 750, the cap is 500, giving a
                // 600 by 500 area.
                GridCharacter.HeightRequest = GridWriting.Width;
                GridCharacter.WidthRequest = GridWriting.Width;
                GridCharacter.HorizontalOptions = LayoutOptions.Center;
                GridCharacter.VerticalOptions = LayoutOptions.Center;
                if (GridCharacter.HeightRequest >= GridWriting.Height / 1.5)
                {
                    GridCharacter.HeightRequest = GridWriting.Height / 1.5;
                    GridCharacter.VerticalOptions = LayoutOptions.Center;
                }
                // The history strip matches the character area's width, and both canvases repaint
                // at the new size.
                GridCharacterHistory.WidthRequest = GridCharacter.WidthRequest;
                canvasGridView.InvalidateSurface();
                canvasFingerView.InvalidateSurface();
            }
        }

        #endregion Dessin

        #region Radicaux

        /// <summary>
        /// Gestion de la sélection du segment des différents onglets
        /// </summary>
        private async void TabViewSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is the radicals view. It clears the radical characters' highlight on
            // tablets, returns to the radical list tab and hides the character list.
            if (TabViewSearch.SelectedIndex == 0)
            {
                GridRadicals.IsVisible = true;

                if (Utils.IsTablet())
                {
                    radicalCharacters?.ForEach(x => x.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"]);
                }
                TabViewRadicals.SelectedIndex = 0;
                listViewRadicalCharacters.IsVisible = false;
            }
            else
            {
                GridRadicals.IsVisible = false;
            }
            // The chosen index is persisted through App.Settings after the UI has already
            // switched.
            App.Settings.SearchViewIndex = TabViewSearch.SelectedIndex;
            await App.Settings.Save();
        }

        /// <summary>
        /// Charge la liste des radicaux
        /// </summary>
        private async Task LoadRadicals()
        {
            // Radicals are read off the UI thread. The ObservableCollection and list binding are
            // created after the await.
            await Task.Run(() =>
            {
                radicals = App.ADO.GetRadicals(-1);
            });
            radicalsView = new ObservableCollection<DictionaryEntry>(radicals);
            listViewRadicals.ItemsSource = radicalsView;
            // GridRadicalButtons is enabled only once the list is bound, and the activity
            // indicator stops at the same moment.
            ActivityIndicatorWriting.IsRunning = false;
            GridRadicalButtons.IsEnabled = true;
        }

        /// <summary>
        /// Gestion de la sélection du segment des différents onglets pour les radicaux
        /// </summary>
        private void TabViewRadicals_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Until a radical has been tapped, LabelSelectedRadical is empty, so any tab change is
            // forced back to the radical list.
            if (string.IsNullOrEmpty(LabelSelectedRadical.Text))
            {
                TabViewRadicals.SelectedIndex = 0;
                return;
            }
            // Both lists are hidden first, so an index other than 0 or 1 leaves neither visible.
            listViewRadicals.IsVisible = false;
            listViewRadicalCharacters.IsVisible = false;
            switch (TabViewRadicals.SelectedIndex)
            {
                case 0:
                    {
                        listViewRadicals.IsVisible = true;
                        LabelSelectedRadical.TextColor = (Color)Application.Current.Resources["defaultTextColor"];
                        break;
                    }
                case 1:
                    {
                        listViewRadicalCharacters.IsVisible = true;
                        LabelSelectedRadical.TextColor = Utils.TintColor;
                        break;
                    }
            }
        }

        /// <summary>
        /// Gestion de la sélection des différentes entrées
        /// </summary>
        private async void ListViewRadicals_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            object item = e.ItemData;
            if (item is DictionaryEntry dictionaryEntry)
            {
                // On a tablet, every radical and radical character loses its highlight and the
                // tapped radical gets the selection color.
                if (Utils.IsTablet())
                {
                    radicals?.ForEach(x => x.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"]);
                    radicalCharacters?.ForEach(x => x.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"]);
                    dictionaryEntry.BackgroundColor = Utils.SelectionColor;

                    listViewRadicalCharacters.SelectedItem = dictionaryEntry;
                    listViewRadicalCharacters.CustomItemTapped(dictionaryEntry);
                }

                await Task.Run(() =>
                {
                    // Characters are loaded and filtered off the UI thread. radicalCharacters and
                    // radicalCharactersView are assigned there and read after the await.
                    radicalCharacters = App.ADO.GetCharacters(dictionaryEntry.CODE, -1);
                    List<DictionaryEntry> toRemove = new List<DictionaryEntry>();
                    // The count is taken before filtering, so the group name is plural whenever
                    // the loaded list has more than one radical entry, even if some are removed
                    // below.
                    int haveRadicals = radicalCharacters.Count(x => x.IS_RADICAL);
                    foreach (DictionaryEntry radicalCharacter in radicalCharacters)
                    {
                        // An entry goes to toRemove when Utils.UnknownChineseCharacter contains
                        // its RADICAL, or when removing every match of Utils.ChineseRegex from it
                        // leaves nothing. An entry meeting both tests is listed twice, and the
                        // second Remove finds nothing.
                        if (Utils.UnknownChineseCharacter.Contains(radicalCharacter.RADICAL))
                        {
                            toRemove.Add(radicalCharacter);
                        }
                        // Radical entries get stroke count 0, so they sort ahead of every
                        // character, under a singular or plural group name in the current
                        // language.
                        if (radicalCharacter.IS_RADICAL)
                        {
                            radicalCharacter.STROKE = 0;
                            radicalCharacter.GroupName = haveRadicals > 1 ? Localization.Language[App.Language].Radicals : Localization.Language[App.Language].Radical;
                        }
                        // SortingFieldInt is copied after the radical override, so radicals sort
                        // at 0 in the list as well.
                        radicalCharacter.SortingFieldInt = radicalCharacter.STROKE;
                        if (string.IsNullOrEmpty(new Regex(Utils.ChineseRegex).Replace(radicalCharacter.RADICAL, string.Empty)))
                        {
                            toRemove.Add(radicalCharacter);
                        }
                    }
                    toRemove.ForEach(x => radicalCharacters.Remove(x));
                    // OrderBy is stable, so entries with the same stroke count keep the order the
                    // database returned.
                    radicalCharacters = radicalCharacters.OrderBy(x => x.STROKE)?.ToList();
                    radicalCharactersView = new ObservableCollection<DictionaryEntry>(radicalCharacters);
                });
                listViewRadicalCharacters.ItemsSource = radicalCharactersView;
                // The label is set before SelectedIndex becomes 1, because
                // TabViewRadicals_SelectionChanged forces the index back to 0 while the label is
                // empty.
                LabelSelectedRadical.Text = dictionaryEntry.RADICAL;
                TabViewRadicals.IsEnabled = true;
                TabViewRadicals.SelectedIndex = 1;
                characterSegment.Text = dictionaryEntry.RADICAL;

                // The event name is always built from the French dictionary label, whatever the
                // app language.
                Analytics.TrackEvent(Localization.Language[Languages.French].Dictionary + " : Recherche par radical");
            }
        }

        /// <summary>
        /// Gestion de la sélection des caractères par radicaux
        /// </summary>
        private async void ListViewRadicalCharacters_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            object item = e.ItemData;
            if (item is DictionaryEntry dictionaryEntry)
            {
                await LoadCharacter(dictionaryEntry);
            }
        }

        /// <summary>
        /// Charge les informations du caractère
        /// </summary>
        private async Task LoadCharacter(DictionaryEntry dictionaryEntry)
        {
            // Without a subscription, the subscription message is shown and nothing is loaded.
            if (App.Settings.Subscription == Subscriptions.Free)
            {
                App.SubscriptionManager.ShowMessage(true, false, false);
                return;
            }
            // Entries in the database extend the search. Others only have character data, which is
            // shown in a popup or copied.
            if (dictionaryEntry.IN_DATABASE)
            {
                if (Utils.IsTablet())
                {
                    radicalCharacters.ForEach(x => x.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"]);
                    dictionaryEntry.BackgroundColor = Utils.SelectionColor;

                    listViewRadicalCharacters.SelectedItem = dictionaryEntry;
                    listViewRadicalCharacters.CustomItemTapped(dictionaryEntry);
                }
                // The character is appended, so successive taps build a multi-character query in
                // searchBar.
                searchBar.Text += dictionaryEntry.RADICAL;
                if (Utils.IsTablet())
                {
                    // On a tablet, the first word result is shown at once. Its IS_TRADITIONAL and
                    // CHARACTER are overwritten by the tapped entry, so ShowWord's
                    // forceTraditional path displays exactly this character.
                    List<DictionaryEntry> searchResult = App.ADO.Search(dictionaryEntry.RADICAL, SearchTypes.Words, CharacterForm.Both, TranslationLanguage.Both);
                    if (searchResult?.Count > 0)
                    {
                        searchResult[0].IS_TRADITIONAL = dictionaryEntry.IS_TRADITIONAL;
                        searchResult[0].CHARACTER = dictionaryEntry.RADICAL;
                        await ShowWord(searchResult[0], false, true);
                    }
                }
            }
            else
            {
                // The lookup runs off the UI thread; a null result falls through to copying the
                // character.
                DictionaryEntry entry = null;
                await Task.Run(() =>
                {
                    entry = App.ADO.GetCharacter(dictionaryEntry.RADICAL);
                });
                if (entry != null)
                {
                    // bubble is declared first so the close callback can capture it. The callback
                    // hides and disposes the popup, and its null check covers a call made before
                    // the assignment completes.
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
                            Icon = "translate",
                            Title = Localization.Language[App.Language].UnihanInformation,
                            NoMargin = true,
                            InnerMargin = new Thickness(1),
                            View = new MenuItemPickerView(entry, () =>
                            {
                                if (bubble != null)
                                {
                                    bubble.IsVisible = false;
                                    bubble.Dispose();
                                }
                            })
                        },
                        IsVisible = true,
                        CloseWhenBackgroundIsClicked = true
                    };
                }
                else
                {
                    // Without character data, the character is copied to the clipboard instead.
                    await Xamarin.Essentials.Clipboard.SetTextAsync(dictionaryEntry.RADICAL);
                }
            }
        }

        /// <summary>
        /// Gestion du lancement du swipe
        /// </summary>
        private void ListViewRadicalCharacters_OnSwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            // Swiping is allowed only for DictionaryEntry items found in the database; any other
            // swipe is cancelled and the row reset.
            object item = e.ItemData;
            if (item is DictionaryEntry radicalCharacter)
            {
                if (!radicalCharacter.IN_DATABASE)
                {
                    e.Cancel = true;
                    listViewRadicalCharacters.ResetSwipe(false);
                }
            }
            else
            {
                e.Cancel = true;
                listViewRadicalCharacters.ResetSwipe(false);
            }
        }

        /// <summary>
        /// Gestion de la fin du drag and drop
        /// </summary>
        private async void ListViewRadicalCharacters_OnSwipeEnded(object sender, SwipeEndedEventArgs e)
        {
            // A swipe counts only past an offset of 50; shorter swipes just reset.
            if (e.SwipeOffset > 50)
            {
                object item = e.ItemData;
                if (item is DictionaryEntry radicalCharacter)
                {
                    // The first word result supplies the pinyin, while the word and form come from
                    // the swiped entry; with no result, nothing opens.
                    List<DictionaryEntry> searchResult = App.ADO.Search(radicalCharacter.RADICAL, SearchTypes.Words, CharacterForm.Both, TranslationLanguage.Both);
                    if (searchResult?.Count > 0)
                    {
                        DictionaryEntry entry = searchResult[0];
                        DrawingStudy selection = new DrawingStudy()
                        {
                            IS_TRADITIONAL = radicalCharacter.IS_TRADITIONAL,
                            WORD = radicalCharacter.RADICAL,
                            PINYIN2 = entry.PINYIN2
                        };
                        WordDetailsView wordDetailsView = new WordDetailsView(ParentNavigationPage, selection, true, true, false, true)
                        {
                            Title = "",
                            SeparatorVisibility = SeparatorVisibility.None,
                            ContentPageType = ContentPageTypes.Definition
                        };
                        // The modal form sheet is animated only on iOS, through PushModalAsync's
                        // animated argument.
                        await Navigation.PushModalAsync(new CustomNavigationPage(wordDetailsView, false, true)
                        {
                            RemoveSeparator = true,
                            IsSmall = false,
                            IsFormSheet = true,
                            IsModal = true
                        }, Device.RuntimePlatform == Device.iOS);
                        Analytics.TrackEvent(Localization.Language[Languages.French].Dictionary + " : Recherche par radical - Traductions");
                    }
                }
            }
            // This runs at every swipe end, whether a page opened or not, so the row always slides
            // back.
            e.SwipeOffset = 0;
            listViewRadicalCharacters.ResetSwipe(false);
        }

        #endregion Radicaux

        #region BoutonsRecherche

        /// <summary>
        /// Gestion de la pression sur le bouton d'effacement
        /// </summary>
        private void ButtonCharacterBackspaceHandle_Clicked(object sender, EventArgs e)
        {
            // On a null Text the comparison is false and nothing changes. Otherwise exactly one
            // char, a single UTF-16 code unit, is removed from the end.
            if (searchBar.Text?.Length > 0)
            {
                searchBar.Text = searchBar.Text.Substring(0, searchBar.Text.Length - 1);
            }
        }

        /// <summary>
        /// Gestion de la pression sur le bouton de suppression
        /// </summary>
        private void ButtonCharacterDeleteHandle_Clicked(object sender, EventArgs e)
        {
            searchBar.Text = "";
        }

        /// <summary>
        /// Gestion de la pression sur le bouton 'OK'
        /// </summary>
        private void ButtonOKHandle_Clicked(object sender, EventArgs e)
        {
            TabView.SelectedIndex = 1;
        }

        /// <summary>
        /// Gestion de la pression sur le bouton des radicaux
        /// </summary>
        private void ButtonRadicalsHandle_Clicked(object sender, EventArgs e)
        {
            // Returns both tab views to their first segment, which shows the radicals view with
            // its radical list.
            TabViewSearch.SelectedIndex = 0;
            TabViewRadicals.SelectedIndex = 0;
        }

        #endregion BoutonsRecherche

        #region Liste des entrées

        /// <summary>
        /// Gestion de la sélection des différentes entrées
        /// </summary>
        private void Handle_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            if (sender is CustomListView listView)
            {
                // The new selection and the first removed item, or null when none was removed, go
                // to the list's own handler.
                listView.CustomSelectionChanged(listView.SelectedItem, e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null);
            }
        }

        /// <summary>
        /// Gestion de la sélection des différentes entrées
        /// </summary>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A non-DictionaryEntry item becomes null, which ShowWord ignores. The task is not
            // awaited, so the tap handler returns at once.
            DictionaryEntry selection = e.ItemData as DictionaryEntry;
            ShowWord(selection).Forget();
        }

        /// <summary>
        /// Affiche la définition du caractère
        /// </summary>
        private async Task ShowWord(DictionaryEntry selection, bool force = false, bool forceTraditional = false)
        {
            if (selection != null)
            {
                if (Utils.IsTablet())
                {
                    currentListView.CustomItemTapped(selection);
                }
                // On TabView indexes 0 and 1, the form follows ParentContentPage.SelectedSegment
                // and is traditional only when segment 1 is chosen and the two forms differ; on
                // later tabs, the entry's own IS_TRADITIONAL decides. With SIMPLIFIED 学 and
                // TRADITIONAL 學 on tab 0 and segment 1, WORD is 學 and IS_TRADITIONAL is true; when
                // both forms are equal, WORD is the simplified one and the flag is false.
                bool isTraditional = (TabView.SelectedIndex < 2 ? ParentContentPage.SelectedSegment == 1 && selection.SIMPLIFIED != selection.TRADITIONAL : selection.IS_TRADITIONAL);
                string word = TabView.SelectedIndex < 2 ? (ParentContentPage.SelectedSegment == 1 && selection.SIMPLIFIED != selection.TRADITIONAL ? selection.TRADITIONAL : selection.SIMPLIFIED) : (selection.IS_TRADITIONAL ? selection.TRADITIONAL : selection.SIMPLIFIED);
                DrawingStudy item = new DrawingStudy()
                {
                    IS_TRADITIONAL = isTraditional,
                    WORD = word,
                    PINYIN2 = selection.PINYIN2
                };
                // forceTraditional, passed by LoadCharacter, replaces both values with the entry's
                // own flag and its CHARACTER.
                if (forceTraditional)
                {
                    item.IS_TRADITIONAL = selection.IS_TRADITIONAL;
                    item.WORD = selection.CHARACTER;
                }
                await ShowWordDetails(item, force);
            }
        }

        /// <summary>
        /// Affiche la définition du caractère
        /// </summary>
        private async Task ShowWordDetails(DrawingStudy selection, bool force = false)
        {
            // On phones, isWordDetailsViewOpened blocks a second page while one is open, such as
            // from a quick double tap, and the Disappearing handler clears it. Tablets always
            // pass.
            if (!isWordDetailsViewOpened || Utils.IsTablet())
            {
                isWordDetailsViewOpened = true;

                if (Utils.IsTablet())
                {
                    currentListView.CustomItemTapped(selection);
                }

                Analytics.TrackEvent(Localization.Language[Languages.French].Dictionary + " : Traductions");
                // A new view is built on every phone call, but on a tablet only when none exists
                // yet; an existing tablet view is refreshed in the else branch instead.
                if (!Utils.IsTablet() || CurrentWordDetailsView == null)
                {
                    CurrentWordDetailsView = new WordDetailsView(ParentNavigationPage, selection, false, true, true, false)
                    {
                        IsFormSheet = true,
                        SeparatorVisibility = SeparatorVisibility.None,
                        ContentPageType = ContentPageTypes.Definition
                    };
                    CurrentWordDetailsView.Disappearing += (s, e) =>
                    {
                        isWordDetailsViewOpened = false;
                    };
                    if (!Utils.IsTablet())
                    {
                        await Navigation.PushAsync(CurrentWordDetailsView);
                    }
                    else if (HomePage.Instance.Index == TabIndex || force)
                    {
                        // On a tablet, the Detail of the page that
                        // App.Instance.GetDetailMDP(TabIndex) returns is replaced only when the
                        // home page shows that tab or force is set. Otherwise the new view stays
                        // in CurrentWordDetailsView without being displayed.
                        var navPage = new CustomNavigationPage(CurrentWordDetailsView, false, false)
                        {
                            IsDetail = true,
                            IsFormSheet = true,
                            RemoveSeparator = true,
                            IsTranslucent = true
                        };
                        App.Instance.GetDetailMDP(TabIndex).Detail = navPage;
                    }
                    // On the phone idiom, the reference is dropped so the next call builds a fresh
                    // view.
                    if (Device.Idiom == TargetIdiom.Phone)
                    {
                        CurrentWordDetailsView = null;
                    }
                }
                else
                {
                    // The list is disabled while the view refreshes, so taps cannot start another
                    // refresh. The finally block re-enables it even when Refresh throws.
                    currentListView.IsEnabled = false;
                    try
                    {
                        await CurrentWordDetailsView.Refresh(selection);
                    }
                    finally
                    {
                        currentListView.IsEnabled = true;
                    }
                }
                handleKeyboard = true;
            }
        }

        #endregion Liste des entrées

        #endregion Événements
    }
}
