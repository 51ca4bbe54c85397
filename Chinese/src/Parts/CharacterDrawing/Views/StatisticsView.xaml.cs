/*
 * Shows the learner's practice statistics: time spent today and in total, plus combined, writing
 * and tones charts for a day, month or year period picked in a segment control. The constructor
 * sets the localized labels, fills the three segments, shows the times and loads period 0. Each
 * selection change then calls LoadCharts with the new index. LoadCharts fetches a period's chart
 * data on a background task into that period's tuple field, binds the series, resets zoom and
 * switches between the charts and the "no data" text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Chinese.Parts.Classes;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Chinese.Parts.CharacterDrawing.Views
{
	public partial class StatisticsView : CustomContentView
	{
        // The chart data of each period, fetched once (a null first list means not fetched yet).
        (List<HistoryData>, List<HistoryData>, List<HistoryData>) dataCombinedDay;
        (List<HistoryData>, List<HistoryData>, List<HistoryData>) dataCombinedMonth;
        (List<HistoryData>, List<HistoryData>, List<HistoryData>) dataCombinedYear;

        readonly List<DrawingList> lists;

        public StatisticsView(CustomNavigationPage np, MainContentPage cp, List<DrawingList> lists)
        {
            InitializeComponent();
            ParentNavigationPage = np;
            ParentContentPage = cp;
            this.lists = lists;

            GroupViewCombined.Title = Localization.Language[App.Language].Combined;
            GroupViewWriting.Title = Localization.Language[App.Language].Write;
            GroupViewPinyin.Title = Localization.Language[App.Language].Tones;
            tbElapsedTimeToday.Text = Localization.Language[App.Language].Today;
            tbElapsedTimeTotal.Text = Localization.Language[App.Language].TimeElapsed;
            tbNoDataCombined.Text = Localization.Language[App.Language].HistoryNoData;
            tbNoDataWriting.Text = Localization.Language[App.Language].HistoryNoData;
            tbNoDataPinyin.Text = Localization.Language[App.Language].HistoryNoData;

            // Any language other than French gets the English segment labels.
            bool french = App.Language == Languages.French;
            // The segment order is the index LoadCharts branches on: 0 is day, 1 is month and 2 is
            // year.
            TabView.ItemsSource = new ObservableCollection<SfSegmentItem>
            {
                new SfSegmentItem { Text = french ? "Jour" : "Day" },
                new SfSegmentItem { Text = french ? "Mois" : "Month" },
                new SfSegmentItem { Text = french ? "Année" : "Year" }
            };

            SetElapsedTime();
            // The first period, selected from the start, loads its charts.
            LoadCharts(0).Forget();
        }

        /// <summary>
        /// Event handlers must return void, so the task is awaited here. The index is read when the
        /// event fires.
        /// </summary>
        async void TabView_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            await LoadCharts(TabView.SelectedIndex);
        }

        void SetElapsedTime()
        {
            // The label writes are posted to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // The setting is read as ticks. Only the Hours, Minutes and Seconds components are
                // printed, so a span of 1 day 2 h 5 min 3 s shows as 02:05:03.
                TimeSpan time = new TimeSpan(App.Settings.ElapsedTime);
                tbElapsedTimeTodayValue.Text = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
                
                time = new TimeSpan(App.Settings.ElapsedTimeTotal);
                tbElapsedTimeTotalValue.Text = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
            });

        }

        async Task LoadCharts(int selectedIndex)
        {
            // With tone learning off, the pinyin group is hidden and its row collapses to zero
            // height, giving its space to the other charts.
            if (App.Settings.LearnTone == false)
            {
                GroupViewPinyin.IsVisible = false; 
                RowDefinitionPinyin.Height = new GridLength(0);
            }

            // Zoom is limited to the vertical axis on all three charts.
            ZoomPanBehaviorCombined.ZoomMode = Syncfusion.SfChart.XForms.ZoomMode.Y;
            ZoomPanBehaviorWriting.ZoomMode = Syncfusion.SfChart.XForms.ZoomMode.Y;
            ZoomPanBehaviorPinyin.ZoomMode = Syncfusion.SfChart.XForms.ZoomMode.Y;
            if (selectedIndex == 0)
            {
                // A null first list marks the period as not fetched. The query runs through
                // Task.Run so it stays off the UI thread, and the result is cached in the field
                // for later visits to this tab.
                if (dataCombinedDay.Item1 == null)
                    await Task.Run(() =>
                    {
                        dataCombinedDay = App.ADO.GetChartDataCombined(ChartDataType.Day);
                    });
                // The first list feeds the writing series (combined, right and wrong). The second
                // feeds the pinyin right and wrong series, and the third feeds the combined time
                // series.
                SeriesCountWritingCombined.ItemsSource = dataCombinedDay.Item1;
                SeriesCountTimeCombined.ItemsSource = dataCombinedDay.Item3;
                SeriesCountWritingRight.ItemsSource = dataCombinedDay.Item1;
                SeriesCountWritingWrong.ItemsSource = dataCombinedDay.Item1;
                SeriesCountPinyinRight.ItemsSource = dataCombinedDay.Item2;
                SeriesCountPinyinWrong.ItemsSource = dataCombinedDay.Item2;
            }
            else if (selectedIndex == 1)
            {
                // Same fetch-once pattern as the day branch, for the month period.
                if (dataCombinedMonth.Item1 == null)
                    await Task.Run(() =>
                    {
                        dataCombinedMonth = App.ADO.GetChartDataCombined(ChartDataType.Month);
                    });
                SeriesCountWritingCombined.ItemsSource = dataCombinedMonth.Item1;
                SeriesCountTimeCombined.ItemsSource = dataCombinedMonth.Item3;
                SeriesCountWritingRight.ItemsSource = dataCombinedMonth.Item1;
                SeriesCountWritingWrong.ItemsSource = dataCombinedMonth.Item1;
                SeriesCountPinyinRight.ItemsSource = dataCombinedMonth.Item2;
                SeriesCountPinyinWrong.ItemsSource = dataCombinedMonth.Item2;
            }
            else if (selectedIndex == 2)
            {
                // Same fetch-once pattern, for the year period.
                if (dataCombinedYear.Item1 == null)
                    await Task.Run(() =>
                    {
                        dataCombinedYear = App.ADO.GetChartDataCombined(ChartDataType.Year);
                    });
                SeriesCountWritingCombined.ItemsSource = dataCombinedYear.Item1;
                SeriesCountTimeCombined.ItemsSource = dataCombinedYear.Item3;
                SeriesCountWritingRight.ItemsSource = dataCombinedYear.Item1;
                SeriesCountWritingWrong.ItemsSource = dataCombinedYear.Item1;
                SeriesCountPinyinRight.ItemsSource = dataCombinedYear.Item2;
                SeriesCountPinyinWrong.ItemsSource = dataCombinedYear.Item2;
            }

            // Any zoom left over from the previous period is cleared before new data is shown.
            ZoomPanBehaviorCombined.Reset();
            ZoomPanBehaviorWriting.Reset();
            ZoomPanBehaviorPinyin.Reset();

            // These calls are posted to the main thread, so they run after the current binding
            // work. Position 0 with factor 1 shows each axis's full range.
            Device.BeginInvokeOnMainThread(() =>
            {
                ZoomPanBehaviorCombined.ZoomToFactor(AxisCombined, 0, 1);
                ZoomPanBehaviorWriting.ZoomToFactor(AxisWriting, 0, 1);
                ZoomPanBehaviorPinyin.ZoomToFactor(AxisPinyin, 0, 1);
            });

            // The shown period's data decides between the charts and the "no data" text.
            var shown = selectedIndex == 1 ? dataCombinedMonth : (selectedIndex == 2 ? dataCombinedYear : dataCombinedDay);
            // Only the first list is checked, and all three charts follow it: a null or empty list
            // hides every chart and shows every "no data" text, even if the other lists hold
            // points.
            if ((shown.Item1?.Count ?? 0) == 0)
            {
                this.tbNoDataCombined.IsVisible = true;
                this.tbNoDataWriting.IsVisible = true;
                this.tbNoDataPinyin.IsVisible = true;
                this.chartCombined.IsVisible = false;
                this.chartWriting.IsVisible = false;
                this.chartPinyin.IsVisible = false;
            }
            else
            {
                this.tbNoDataCombined.IsVisible = false;
                this.tbNoDataWriting.IsVisible = false;
                this.tbNoDataPinyin.IsVisible = false;
                this.chartCombined.IsVisible = true;
                this.chartWriting.IsVisible = true;
                this.chartPinyin.IsVisible = true;
            }
        }
    }
}
