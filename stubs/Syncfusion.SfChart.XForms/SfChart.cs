// Stand-in for Syncfusion's SfChart (Syncfusion.SfChart.XForms), which no registry here serves:
// a chart view that keeps its axes, series, legend and behaviours as it is given them (in code or
// XAML); each series turns its ItemsSource into points that can be read back.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    [ContentProperty(nameof(Series))]
    public class SfChart : View
    {
        /// <summary>
        /// In this stub the axes, legend and title are only held and made children of the chart,
        /// and nothing is measured or drawn. SfChart plots its series against these axes and shows
        /// the title and legend.
        /// </summary>
        public static readonly BindableProperty PrimaryAxisProperty = BindableProperty.Create(nameof(PrimaryAxis), typeof(ChartAxis), typeof(SfChart), null, propertyChanged: OnChildPropertyChanged);
        public static readonly BindableProperty SecondaryAxisProperty = BindableProperty.Create(nameof(SecondaryAxis), typeof(ChartAxis), typeof(SfChart), null, propertyChanged: OnChildPropertyChanged);
        public static readonly BindableProperty LegendProperty = BindableProperty.Create(nameof(Legend), typeof(ChartLegend), typeof(SfChart), null, propertyChanged: OnChildPropertyChanged);
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(ChartTitle), typeof(SfChart), null, propertyChanged: OnChildPropertyChanged);

        public SfChart()
        {
            Series = new ChartSeriesCollection();
            Series.CollectionChanged += ChildrenCollectionChanged;
            ChartBehaviors = new ChartBehaviorCollection();
            ChartBehaviors.CollectionChanged += ChildrenCollectionChanged;
        }

        public ChartSeriesCollection Series { get; }

        public ChartBehaviorCollection ChartBehaviors { get; }

        /// <summary>
        /// The horizontal (category/date) axis.
        /// </summary>
        public ChartAxis PrimaryAxis
        {
            get => (ChartAxis)GetValue(PrimaryAxisProperty);
            set => SetValue(PrimaryAxisProperty, value);
        }

        /// <summary>
        /// The vertical (value) axis.
        /// </summary>
        public ChartAxis SecondaryAxis
        {
            get => (ChartAxis)GetValue(SecondaryAxisProperty);
            set => SetValue(SecondaryAxisProperty, value);
        }

        public ChartLegend Legend
        {
            get => (ChartLegend)GetValue(LegendProperty);
            set => SetValue(LegendProperty, value);
        }

        public ChartTitle Title
        {
            get => (ChartTitle)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (ChartSeries series in Series)
            {
                SetInheritedBindingContext(series, BindingContext);
            }
            foreach (ChartBehavior behavior in ChartBehaviors)
            {
                SetInheritedBindingContext(behavior, BindingContext);
            }
            foreach (Element element in new Element[] { PrimaryAxis, SecondaryAxis, Legend, Title })
            {
                if (element != null)
                {
                    SetInheritedBindingContext(element, BindingContext);
                }
            }
        }

        // Series, axes, legend and behaviours are children of the chart: they take its binding
        // context and resources, and a behaviour finds its chart through Parent.
        static void OnChildPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var chart = (SfChart)bindable;
            if (oldValue is Element oldElement)
            {
                chart.OnChildRemoved(oldElement, 0);
            }
            if (newValue is Element newElement)
            {
                chart.OnChildAdded(newElement);
                SetInheritedBindingContext(newElement, chart.BindingContext);
            }
        }

        void ChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Element element in e.OldItems)
                {
                    OnChildRemoved(element, e.OldStartingIndex);
                }
            }
            if (e.NewItems != null)
            {
                foreach (Element element in e.NewItems)
                {
                    OnChildAdded(element);
                    SetInheritedBindingContext(element, BindingContext);
                }
            }
        }
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    public class ChartBehaviorCollection : ObservableCollection<ChartBehavior>
    {
    }

    public class ChartTitle : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ChartTitle), null);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }

    public enum LegendPlacement
    {
        Top,
        Bottom,
        Left,
        Right
    }

    public class ChartLegend : Element
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(ChartLegend), true);
        /// <summary>
        /// DockPosition is only stored in this stub. SfChart places the legend on that side of the
        /// plot.
        /// </summary>
        public static readonly BindableProperty DockPositionProperty = BindableProperty.Create(nameof(DockPosition), typeof(LegendPlacement), typeof(ChartLegend), LegendPlacement.Top);

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public LegendPlacement DockPosition
        {
            get => (LegendPlacement)GetValue(DockPositionProperty);
            set => SetValue(DockPositionProperty, value);
        }
    }
}
