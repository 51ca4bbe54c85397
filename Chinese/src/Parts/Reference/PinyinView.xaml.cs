/*
 * Shows five pinyin reference tables in Syncfusion data grids, with each cell rendered as pinyin,
 * zhuyin or both according to a three-way segmented control, and opens a bubble listing the tones
 * of a tapped syllable. BuildUI fills both segment controls and waits for the parent page's first
 * Appearing before loading anything. TabView_SelectionChanged serves both segment controls (it
 * tests its sender) and reloads the table that TabView selects. LoadPinyin empties every grid and
 * refills only that table through GetTableRow, which reads the current display mode, so changing
 * the mode rebuilds the visible table. DataGridOnGridTapped splits a tapped cell back into pinyin
 * and zhuyin, builds its tone variants and shows them in a BubblePopup.
 */
using System;
using System.Linq;
using Chinese.Interfaces;
using Forms9Patch;
using Microsoft.AppCenter.Analytics;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Reference
{
  public partial class PinyinView : CustomContentView
  {
    /// <summary>
    /// The parent pages must be stored before BuildUI runs, because BuildUI subscribes to
    /// ParentContentPage.Appearing.
    /// </summary>
    public PinyinView(CustomNavigationPage np, MainContentPage cp)
    {
      InitializeComponent();

      ParentNavigationPage = np;
      ParentContentPage = cp;

      BuildUI();
    }

    /// <summary>
    /// Set on the first Appearing of the parent page so the saved table state is restored only
    /// once, not each time the page reappears.
    /// </summary>
    private bool loadedOnce;

    private void BuildUI()
    {
      // On Android the segment controls get square corners, the separator is hidden and the
      // segment labels are shown instead.
      if (Device.RuntimePlatform == "Android")
      {
        TabView.CornerRadius = 0;
        TabViewZhuyin.CornerRadius = 0;
        MainSeparator.IsVisible = false;
        MainSeparator.IsLight = false;
        LabelSegmentZhuyin1.IsVisible = true;
        LabelSegment1.IsVisible = true;
      }

      System.Collections.Generic.List<SfSegmentItem> segments2 = new System.Collections.Generic.List<SfSegmentItem>
      {
        new SfSegmentItem { Text = "Pīnyīn", FontAttributes = FontAttributes.Bold, FontSize = (double)Application.Current.Resources["segmentFont"] },
        new SfSegmentItem { Text = "Zhùyīn", FontAttributes = FontAttributes.Bold, FontSize = (double)Application.Current.Resources["segmentFont"] },
        new SfSegmentItem { Text = Localization.Label.Both, FontAttributes = FontAttributes.Bold, FontSize = (double)Application.Current.Resources["segmentFont"] }
      };
      // Index 0 is pinyin only, 1 is zhuyin only and 2 is both; GetTableRow and the tap handler
      // branch on these values.
      TabViewZhuyin.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<SfSegmentItem>(segments2);
      TabViewZhuyin.VisibleSegmentsCount = 3;
      TabViewZhuyin.SelectedIndex = 0;

      System.Collections.Generic.List<SfSegmentItem> gridtables = new System.Collections.Generic.List<SfSegmentItem>
      {
        new SfSegmentItem() { Text = "I", FontAttributes = FontAttributes.Bold, FontSize = (double)Application.Current.Resources["segmentFont"] },
        new SfSegmentItem() { Text = "II", FontAttributes = FontAttributes.Bold, FontSize = (double)Application.Current.Resources["segmentFont"] },
        new SfSegmentItem() { Text = "III", FontAttributes = FontAttributes.Bold, FontSize = (double)Application.Current.Resources["segmentFont"] },
        new SfSegmentItem() { Text = "IV", FontAttributes = FontAttributes.Bold, FontSize = (double)Application.Current.Resources["segmentFont"] },
        new SfSegmentItem() { Text = "V", FontAttributes = FontAttributes.Bold, FontSize = (double)Application.Current.Resources["segmentFont"] }
      };
      TabView.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<SfSegmentItem>(gridtables);
      TabView.VisibleSegmentsCount = 5;
      TabView.SelectedIndex = 0;

      // All five grids share one tap handler, which reads the table number from TabView rather
      // than from the sender.
      dataGrid1.GridTapped += DataGridOnGridTapped;
      dataGrid2.GridTapped += DataGridOnGridTapped;
      dataGrid3.GridTapped += DataGridOnGridTapped;
      dataGrid4.GridTapped += DataGridOnGridTapped;
      dataGrid5.GridTapped += DataGridOnGridTapped;

      // Loading is deferred to the first Appearing, so the grids are not filled while the page is
      // being built.
      ParentContentPage.Appearing += delegate
      {
        if (!loadedOnce)
        {
          loadedOnce = true;

          if (App.Settings.PinyinTableSelectedIndex == 0)
            LoadPinyin(0);
          else
            TabViewZhuyin.SelectedIndex = App.Settings.PinyinTableSelectedIndex;
        }
      };
    }

    /// <summary>
    /// Fills only the grid for the given table index (0 to 4); any other index leaves all five
    /// grids empty.
    /// </summary>
    private void LoadPinyin(int index)
    {
      Classes.PinyinData data = new Classes.PinyinData();

      // Every grid is emptied first, so only the shown table holds rows and any other table is
      // rebuilt in the current display mode when it is selected.
      dataGrid1.ItemsSource = null;
      dataGrid2.ItemsSource = null;
      dataGrid3.ItemsSource = null;
      dataGrid4.ItemsSource = null;
      dataGrid5.ItemsSource = null;

      // Each branch converts one PinyinData table into TableRow objects, one row per string array,
      // and assigns the collection to the matching grid.
      if (index == 0)
      {
        if (dataGrid1.ItemsSource == null)
        {
          System.Collections.ObjectModel.ObservableCollection<Classes.TableRow> myCollection1 = new System.Collections.ObjectModel.ObservableCollection<Classes.TableRow>();
          foreach (string[] line in data.Table1)
          {
            myCollection1.Add(GetTableRow(line));
          }
          dataGrid1.ItemsSource = myCollection1;
        }
      }
      else if (index == 1)
      {
        if (dataGrid2.ItemsSource == null)
        {
          System.Collections.ObjectModel.ObservableCollection<Classes.TableRow> myCollection = new System.Collections.ObjectModel.ObservableCollection<Classes.TableRow>();
          foreach (string[] line in data.Table2)
          {
            myCollection.Add(GetTableRow(line));
          }
          dataGrid2.ItemsSource = myCollection;
        }
      }
      else if (index == 2)
      {
        if (dataGrid3.ItemsSource == null)
        {
          System.Collections.ObjectModel.ObservableCollection<Classes.TableRow> myCollection = new System.Collections.ObjectModel.ObservableCollection<Classes.TableRow>();
          foreach (string[] line in data.Table3)
          {
            myCollection.Add(GetTableRow(line));
          }
          dataGrid3.ItemsSource = myCollection;
        }
      }
      else if (index == 3)
      {
        if (dataGrid4.ItemsSource == null)
        {
          System.Collections.ObjectModel.ObservableCollection<Classes.TableRow> myCollection = new System.Collections.ObjectModel.ObservableCollection<Classes.TableRow>();
          foreach (string[] line in data.Table4)
          {
            myCollection.Add(GetTableRow(line));
          }
          dataGrid4.ItemsSource = myCollection;
        }
      }
      else if (index == 4)
      {
        if (dataGrid5.ItemsSource == null)
        {
          System.Collections.ObjectModel.ObservableCollection<Classes.TableRow> myCollection = new System.Collections.ObjectModel.ObservableCollection<Classes.TableRow>();
          foreach (string[] line in data.Table5)
          {
            myCollection.Add(GetTableRow(line));
          }
          dataGrid5.ItemsSource = myCollection;
        }
      }
    }

    /// <summary>
    /// Any mode index other than 0 or 1 falls through to the combined pinyin-and-zhuyin format.
    /// </summary>
    private Classes.TableRow GetTableRow(string[] row)
    {
      // Each row needs at least six entries, from 0 to 5. Entries 6 to 9 are optional and become
      // "" when absent. In "both" mode a cell holds pinyin, CRLF, then zhuyin, e.g. "ma\r\nㄇㄚ".
      return new Classes.TableRow()
      {
        RowHeader = TabViewZhuyin.SelectedIndex == 0 ? row[0] : TabViewZhuyin.SelectedIndex == 1 ? Utils.GetPinyinZhuyin(row[0]) : row[0] + "\r\n" + Utils.GetPinyinZhuyin(row[0]),
        Column1 = TabViewZhuyin.SelectedIndex == 0 ? row[1] : TabViewZhuyin.SelectedIndex == 1 ? Utils.GetPinyinZhuyin(row[1]) : row[1] + "\r\n" + Utils.GetPinyinZhuyin(row[1]),
        Column2 = TabViewZhuyin.SelectedIndex == 0 ? row[2] : TabViewZhuyin.SelectedIndex == 1 ? Utils.GetPinyinZhuyin(row[2]) : row[2] + "\r\n" + Utils.GetPinyinZhuyin(row[2]),
        Column3 = TabViewZhuyin.SelectedIndex == 0 ? row[3] : TabViewZhuyin.SelectedIndex == 1 ? Utils.GetPinyinZhuyin(row[3]) : row[3] + "\r\n" + Utils.GetPinyinZhuyin(row[3]),
        Column4 = TabViewZhuyin.SelectedIndex == 0 ? row[4] : TabViewZhuyin.SelectedIndex == 1 ? Utils.GetPinyinZhuyin(row[4]) : row[4] + "\r\n" + Utils.GetPinyinZhuyin(row[4]),
        Column5 = TabViewZhuyin.SelectedIndex == 0 ? row[5] : TabViewZhuyin.SelectedIndex == 1 ? Utils.GetPinyinZhuyin(row[5]) : row[5] + "\r\n" + Utils.GetPinyinZhuyin(row[5]),
        Column6 = row.Length > 6 ? TabViewZhuyin.SelectedIndex == 0 ? row[6] : TabViewZhuyin.SelectedIndex == 1 ? Utils.GetPinyinZhuyin(row[6]) : row[6] + "\r\n" + Utils.GetPinyinZhuyin(row[6]) : "",
        Column7 = row.Length > 7 ? TabViewZhuyin.SelectedIndex == 0 ? row[7] : TabViewZhuyin.SelectedIndex == 1 ? Utils.GetPinyinZhuyin(row[7]) : row[7] + "\r\n" + Utils.GetPinyinZhuyin(row[7]) : "",
        Column8 = row.Length > 8 ? TabViewZhuyin.SelectedIndex == 0 ? row[8] : TabViewZhuyin.SelectedIndex == 1 ? Utils.GetPinyinZhuyin(row[8]) : row[8] + "\r\n" + Utils.GetPinyinZhuyin(row[8]) : "",
        Column9 = row.Length > 9 ? TabViewZhuyin.SelectedIndex == 0 ? row[9] : TabViewZhuyin.SelectedIndex == 1 ? Utils.GetPinyinZhuyin(row[9]) : row[9] + "\r\n" + Utils.GetPinyinZhuyin(row[9]) : ""
      };
    }

    /// <summary>
    /// The popup currently on screen; it is disposed before a new one is created, so only one
    /// exists at a time.
    /// </summary>
    private BubblePopup bubble;

    /// <summary>
    /// Shows the tone variants of the syllable in the tapped cell; taps on the header row, on the
    /// row header column (index 0), or on empty cells do nothing.
    /// </summary>
    private void DataGridOnGridTapped(object sender, Syncfusion.SfDataGrid.XForms.GridTappedEventArgs e)
    {
      Classes.TableRow selected = e.RowData as Classes.TableRow;

      if (selected != null)
      {
        if (e.RowColumnIndex.RowIndex > 0) // Ignore click on the header
        {
          string pinyin1 = "";
          string pinyin2 = "";

          // Column indexes 1 to 9 map to Column1 to Column9; for any other index pinyin1 stays ""
          // and the empty check below stops processing.
          if (e.RowColumnIndex.ColumnIndex == 1)
            pinyin1 = selected.Column1.Trim();
          else if (e.RowColumnIndex.ColumnIndex == 2)
            pinyin1 = selected.Column2.Trim();
          else if (e.RowColumnIndex.ColumnIndex == 3)
            pinyin1 = selected.Column3.Trim();
          else if (e.RowColumnIndex.ColumnIndex == 4)
            pinyin1 = selected.Column4.Trim();
          else if (e.RowColumnIndex.ColumnIndex == 5)
            pinyin1 = selected.Column5.Trim();
          else if (e.RowColumnIndex.ColumnIndex == 6)
            pinyin1 = selected.Column6.Trim();
          else if (e.RowColumnIndex.ColumnIndex == 7)
            pinyin1 = selected.Column7.Trim();
          else if (e.RowColumnIndex.ColumnIndex == 8)
            pinyin1 = selected.Column8.Trim();
          else if (e.RowColumnIndex.ColumnIndex == 9)
            pinyin1 = selected.Column9.Trim();

          // In both mode the cell holds pinyin, CRLF, then zhuyin: for "ma\r\nㄇㄚ", Split gives
          // "ma" and "\nㄇㄚ", so pinyin1 becomes "ma" and pinyin2 becomes "ㄇㄚ".
          if (pinyin1.Contains("\r"))
          {
            pinyin2 = pinyin1.Split('\r')[1].Trim().Replace("\n", "");
            pinyin1 = pinyin1.Split('\r')[0].Trim();
          }

          if (!string.IsNullOrEmpty(pinyin1?.Trim()))
          {
            if (e.RowColumnIndex.RowIndex > 1 || (TabView.SelectedIndex == 0 && Utils.IsIn(pinyin1, new[] { "a", "e", "o" })) || (TabView.SelectedIndex == 1 || TabView.SelectedIndex == 4 && Utils.IsIn(pinyin1, new[] { "o", "ou" }))) // Ignore click on specific cells
            {
              // The event name is built from the French labels regardless of App.Language.
              Analytics.TrackEvent(Localization.Language[Languages.French].References + " : " + Localization.Language[Languages.French].Pinyin + "/Écoute des syllabes"); // App Center analytics

              // Outside zhuyin mode, tones are written as digits 1 to 5; in zhuyin mode, tone 1
              // has no mark and tones 2 to 5 use zhuyin tone marks.
              string pinyinsPlusToneIndex = TabViewZhuyin.SelectedIndex != 1 ? "1" : "";
              string pinyinsTone2Index = TabViewZhuyin.SelectedIndex != 1 ? "2" : "ˊ";
              string pinyinsTone3Index = TabViewZhuyin.SelectedIndex != 1 ? "3" : "ˇ";
              string pinyinsTone4Index = TabViewZhuyin.SelectedIndex != 1 ? "4" : "ˋ";
              string pinyinsTone5Index = TabViewZhuyin.SelectedIndex != 1 ? "5" : "˙";

              // For pinyin1 "ma" in pinyin mode this gives "ma1,ma2,ma3,ma4,ma5"; for "ㄇㄚ" in
              // zhuyin mode it gives "ㄇㄚ,ㄇㄚˊ,ㄇㄚˇ,ㄇㄚˋ,ㄇㄚ˙".
              string pinyins = pinyin1 + pinyinsPlusToneIndex + "," + pinyin1 + pinyinsTone2Index + "," + pinyin1 + pinyinsTone3Index + "," + pinyin1 + pinyinsTone4Index + "," + pinyin1 + pinyinsTone5Index;
              string pinyinsZhuyin = "";
              // pinyin2 is non-empty only in both mode, so the zhuyin list is built only when the
              // labels will pair it with pinyin.
              if (!string.IsNullOrEmpty(pinyin2))
              {
                string tone1Index = "";
                string tone2 = "ˊ";
                string tone3 = "ˇ";
                string tone4 = "ˋ";
                string tone5 = "˙";

                pinyinsZhuyin = pinyin2 + tone1Index + "," + pinyin2 + tone2 + "," + pinyin2 + tone3 + "," + pinyin2 + tone4 + "," + pinyin2 + tone5;
              }

              // These four syllables replace the five-tone lists with fixed shorter ones, and each
              // matches either its pinyin or its zhuyin spelling, so the override works in every
              // mode.
              if (pinyin1 == "lo" || pinyin1 == "ㄌㄛ")
              {
                pinyins = "lo1,lo5";
                pinyinsZhuyin = "ㄌㄛ,ㄌㄛ˙";
              }
              else if (pinyin1 == "kei" || pinyin1 == "ㄎㄟ")
              {
                pinyins = "kei1";
                pinyinsZhuyin = "ㄎㄟ";
              }
              else if (pinyin1 == "shei" || pinyin1 == "ㄕㄟ")
              {
                pinyins = "shei2,shei3";
                pinyinsZhuyin = "ㄕㄟˊ,ㄕㄟˇ";
              }
              else if (pinyin1 == "lia" || pinyin1 == "ㄌㄧㄚ")
              {
                pinyins = "lia3";
                pinyinsZhuyin = "ㄌㄧㄚˇ";
              }

              // Single-entry lists such as "kei1" get a trailing comma on both strings, so Split
              // yields two entries (the second empty) and the pinyin and zhuyin lists keep equal
              // lengths.
              if (!pinyins.Contains(","))
              {
                pinyins += ",";
                pinyinsZhuyin += ",";
              }

              string[] labels = null;
              string [] pinyinstones = null;

              // Labels are what the picker displays. In zhuyin mode they are the tone strings as
              // built; in the other modes the numbered pinyin is converted to accented form after
              // "ü" is rewritten as "u:".
              if (TabViewZhuyin.SelectedIndex == 1)
              {
                labels = pinyins.Split(',');
              }
              else if (TabViewZhuyin.SelectedIndex == 2)
              {
                int count = 0;
                // ToArray runs the projection once, in order, so count pairs the nth pinyin with
                // the nth zhuyin entry; this depends on both lists having the same number of
                // entries. pinyin1 becomes "ma\r\nㄇㄚ", shown in the title as "ma/ㄇㄚ".
                labels = pinyins.Split(',').Select(x => Utils.ConvertNumericalPinYinToAccented(x.Replace("ü", "u:")) + "\r\n" + pinyinsZhuyin.Split(',')[count++]).ToArray();
                pinyin1 += "\r\n" + pinyin2;
              }
              else
              {
                labels = pinyins.Split(',').Select(x => Utils.ConvertNumericalPinYinToAccented(x.Replace("ü", "u:"))).ToArray();
              }

              // The picker receives the unconverted tone strings alongside the display labels, in
              // the same order.
              pinyinstones = pinyins.Split(',');

              // Disposing the previous bubble before replacing the reference keeps taps in quick
              // succession from leaving several popups open.
              bubble?.Dispose();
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
                  Icon = "pinyin",
                  Title = Localization.Language[App.Language].Pinyin + " - " + pinyin1.Replace("\r\n", "/"),
                  NoMargin = true,
                  InnerMargin = new Thickness(1),
                  View = new MenuItemPickerView(pinyinstones, labels)
                },
                IsVisible = true,
                CloseWhenBackgroundIsClicked = true
              };

              // Closing the bubble by tapping its background also stops any text-to-speech
              // playback.
              bubble.BackgroundClicked += delegate
              {
                DependencyService.Get<ITextToSpeech>().Stop();
              };

              // The bubble is sized to the current width of this view.
              bubble.WidthRequest = Width;
            }
          }
        }
      }
    }

    /// <summary>
    /// Handles both segment controls: TabView picks the table, and TabViewZhuyin picks the display
    /// mode, in which case the current table is rebuilt with the new formatting.
    /// </summary>
    private async void TabView_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
    {
      // Reloading first means that, after a mode change, the grid is refilled by GetTableRow in
      // the new mode before it is shown.
      LoadPinyin(TabView.SelectedIndex);

      GridTable1.IsVisible = false;
      GridTable2.IsVisible = false;
      GridTable3.IsVisible = false;
      GridTable4.IsVisible = false;
      GridTable5.IsVisible = false;

      // Exactly one table container is made visible for indexes 0 to 4; any other index leaves all
      // five hidden.
      if (TabView.SelectedIndex == 0)
        GridTable1.IsVisible = true;
      else if (TabView.SelectedIndex == 1)
        GridTable2.IsVisible = true;
      else if (TabView.SelectedIndex == 2)
        GridTable3.IsVisible = true;
      else if (TabView.SelectedIndex == 3)
        GridTable4.IsVisible = true;
      else if (TabView.SelectedIndex == 4)
        GridTable5.IsVisible = true;

      if (sender == TabViewZhuyin)
      {
        App.Settings.PinyinTableSelectedIndex = TabViewZhuyin.SelectedIndex;
        await App.Settings.Save();
      }
    }
  }
}
