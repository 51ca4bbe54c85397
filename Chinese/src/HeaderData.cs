/*
 * Bindable state for a header view: visibility flags, titles and values, button labels and
 * enablement, two progress bars, a switch and icon styling, each raising PropertyChanged when
 * assigned. Setters notify even when the value is unchanged, and some also notify read-only
 * properties derived from them: SwitchToggled drives NotSwitchToggled and the three StateButton
 * properties, AddedLevel drives AddedProgress, and Button2Visible drives Element1Visible.
 * HeaderViewHeight is the exception: it stops accepting values once it holds 5 or more and raises
 * nothing. Most strings start as "..." placeholders and most visibility flags start true.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace Chinese
{
    /// <summary>
    /// Views bound to an instance refresh a property when PropertyChanged carries that property's
    /// name.
    /// </summary>
    public class HeaderData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public so callers can raise a change for any name, including computed ones such as
        /// HeaderBackgroundColor that no setter announces; with no subscribers it does nothing.
        /// </summary>
        public void NotifyPropertyChanged(string info)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Starts visible. Like every plain setter here, assignment notifies without comparing with
        /// the old value, so setting true twice raises two events.
        /// </summary>
        bool headerVisible = true;
        public bool HeaderVisible
        {
            get { return (headerVisible); }
            set
            {
                headerVisible = value;
                NotifyPropertyChanged(nameof(HeaderVisible));
            }
        }
        /// <summary>
        /// Starts as default(GridLength), a zero-sized column, until a value is assigned.
        /// </summary>
        GridLength columnProgress;
        public GridLength ColumnProgress
        {
            get { return (columnProgress); }
            set
            {
                columnProgress = value;
                NotifyPropertyChanged(nameof(ColumnProgress));
            }
        }
        /// <summary>
        /// ShowCharactersProgressionButtons, ShowProgressionButtons and ShowButtons are independent
        /// flags that all start true; nothing here ties one to another.
        /// </summary>
        bool showCharactersProgressionButtons = true;
        public bool ShowCharactersProgressionButtons
        {
            get { return (showCharactersProgressionButtons); }
            set
            {
                showCharactersProgressionButtons = value;
                NotifyPropertyChanged(nameof(ShowCharactersProgressionButtons));
            }
        }
        bool showProgressionButtons = true;
        public bool ShowProgressionButtons
        {
            get { return (showProgressionButtons); }
            set
            {
                showProgressionButtons = value;
                NotifyPropertyChanged(nameof(ShowProgressionButtons));
            }
        }
        bool showButtons = true;
        public bool ShowButtons
        {
            get { return (showButtons); }
            set
            {
                showButtons = value;
                NotifyPropertyChanged(nameof(ShowButtons));
            }
        }
        bool lastLengthVisible = true;
        public bool LastLengthVisible
        {
            get { return (lastLengthVisible); }
            set
            {
                lastLengthVisible = value;
                NotifyPropertyChanged(nameof(LastLengthVisible));
            }
        }
        /// <summary>
        /// LastLengthTitle and LastLengthValue start null rather than "...", so a bound label shows
        /// no text until they are set.
        /// </summary>
        string lastLengthTitle;
        public string LastLengthTitle
        {
            get { return (lastLengthTitle); }
            set
            {
                lastLengthTitle = value;
                NotifyPropertyChanged(nameof(LastLengthTitle));
            }
        }
        string lastLengthValue;
        public string LastLengthValue
        {
            get { return (lastLengthValue); }
            set
            {
                lastLengthValue = value;
                NotifyPropertyChanged(nameof(LastLengthValue));
            }
        }

        bool progressVisible = true;
        public bool ProgressVisible
        {
            get { return (progressVisible); }
            set
            {
                progressVisible = value;
                NotifyPropertyChanged(nameof(ProgressVisible));
            }
        }
        /// <summary>
        /// Placeholder text that stays until a caller assigns a value; the Today, Current and Last
        /// titles and values below start the same way.
        /// </summary>
        string progressTitle = "...";
        public string ProgressTitle
        {
            get { return (progressTitle); }
            set
            {
                progressTitle = value;
                NotifyPropertyChanged(nameof(ProgressTitle));
            }
        }
        bool todayVisible = true;
        public bool TodayVisible
        {
            get { return (todayVisible); }
            set
            {
                todayVisible = value;
                NotifyPropertyChanged(nameof(TodayVisible));
            }
        }
        string todayTitle = "...";
        public string TodayTitle
        {
            get { return (todayTitle); }
            set
            {
                todayTitle = value;
                NotifyPropertyChanged(nameof(TodayTitle));
            }
        }

        string todayValue = "...";
        public string TodayValue
        {
            get { return (todayValue); }
            set
            {
                todayValue = value;
                NotifyPropertyChanged(nameof(TodayValue));
            }
        }
        bool currentVisible = true;
        public bool CurrentVisible
        {
            get { return (currentVisible); }
            set
            {
                currentVisible = value;
                NotifyPropertyChanged(nameof(CurrentVisible));
            }
        }
        string currentTitle = "...";
        public string CurrentTitle
        {
            get { return (currentTitle); }
            set
            {
                currentTitle = value;
                NotifyPropertyChanged(nameof(CurrentTitle));
            }
        }

        string currentValue = "...";
        public string CurrentValue
        {
            get { return (currentValue); }
            set
            {
                currentValue = value;
                NotifyPropertyChanged(nameof(CurrentValue));
            }
        }
        bool lastVisible = true;
        public bool LastVisible
        {
            get { return (lastVisible); }
            set
            {
                lastVisible = value;
                NotifyPropertyChanged(nameof(LastVisible));
            }
        }
        string lastTitle = "...";
        public string LastTitle
        {
            get { return (lastTitle); }
            set
            {
                lastTitle = value;
                NotifyPropertyChanged(nameof(LastTitle));
            }
        }
        public Action<double> HeaderHeightChanged { get; set; }
        /// <summary>
        /// Gate for HeaderViewHeight: while false, every assignment to HeaderViewHeight is ignored.
        /// Starts true.
        /// </summary>
        public bool UpdateHeaderViewHeight { get; set; } = true;

        /// <summary>
        /// Starts as a zero Thickness until assigned.
        /// </summary>
        Thickness topMargin;
        public Thickness TopMargin
        {
            get { return (topMargin); }
            set
            {
                topMargin = value;
                NotifyPropertyChanged(nameof(TopMargin));
            }
        }
        string label1 = "...";
        public string Label1
        {
            get { return (label1); }
            set
            {
                label1 = value;
                NotifyPropertyChanged(nameof(Label1));
            }
        }
        string label2 = "...";
        public string Label2
        {
            get { return (label2); }
            set
            {
                label2 = value;
                NotifyPropertyChanged(nameof(Label2));
            }
        }
        bool label1Visible = true;
        public bool Label1Visible
        {
            get { return (label1Visible); }
            set
            {
                label1Visible = value;
                NotifyPropertyChanged(nameof(Label1Visible));
            }
        }
        /// <summary>
        /// Unlike Label1Visible, this starts hidden, so only the first label shows until it is set.
        /// </summary>
        bool label2Visible = false;
        public bool Label2Visible
        {
            get { return (label2Visible); }
            set
            {
                label2Visible = value;
                NotifyPropertyChanged(nameof(Label2Visible));
            }
        }

        string buttonLabel = "...";
        public string ButtonLabel
        {
            get { return (buttonLabel); }
            set
            {
                buttonLabel = value;
                NotifyPropertyChanged(nameof(ButtonLabel));
            }
        }
        string buttonReviseLabel = "...";
        public string ButtonReviseLabel
        {
            get { return (buttonReviseLabel); }
            set
            {
                buttonReviseLabel = value;
                NotifyPropertyChanged(nameof(ButtonReviseLabel));
            }
        }
        /// <summary>
        /// The buttons start disabled; Button2 and Button3 also start hidden, while Button4 has
        /// only an enabled flag here.
        /// </summary>
        bool buttonEnabled = false;
        public bool ButtonEnabled
        {
            get { return (buttonEnabled); }
            set
            {
                buttonEnabled = value;
                NotifyPropertyChanged(nameof(ButtonEnabled));
            }
        }
        string button2Label = "...";
        public string Button2Label
        {
            get { return (button2Label); }
            set
            {
                button2Label = value;
                NotifyPropertyChanged(nameof(Button2Label));
            }
        }
        bool button2Enabled = false;
        public bool Button2Enabled
        {
            get { return (button2Enabled); }
            set
            {
                button2Enabled = value;
                NotifyPropertyChanged(nameof(Button2Enabled));
            }
        }
        bool button2Visible = false;
        /// <summary>
        /// Also notifies Element1Visible, because that getter returns false while this is true;
        /// without the extra event a bound element would keep its old visibility.
        /// </summary>
        public bool Button2Visible
        {
            get { return (button2Visible); }
            set
            {
                button2Visible = value;
                NotifyPropertyChanged(nameof(Button2Visible));
                NotifyPropertyChanged(nameof(Element1Visible));
            }
        }
        string button3Label = "...";
        public string Button3Label
        {
            get { return (button3Label); }
            set
            {
                button3Label = value;
                NotifyPropertyChanged(nameof(Button3Label));
            }
        }
        bool button3Enabled = false;
        public bool Button3Enabled
        {
            get { return (button3Enabled); }
            set
            {
                button3Enabled = value;
                NotifyPropertyChanged(nameof(Button3Enabled));
            }
        }
        bool button3Visible = false;
        public bool Button3Visible
        {
            get { return (button3Visible); }
            set
            {
                button3Visible = value;
                NotifyPropertyChanged(nameof(Button3Visible));
            }
        }
        bool button4Enabled = false;
        public bool Button4Enabled
        {
            get { return (button4Enabled); }
            set
            {
                button4Enabled = value;
                NotifyPropertyChanged(nameof(Button4Enabled));
            }
        }
        /// <summary>
        /// Progress values are stored as given, with no clamping.
        /// </summary>
        double progress1;
        public double Progress1
        {
            get { return (progress1); }
            set
            {
                progress1 = value;
                NotifyPropertyChanged(nameof(Progress1));
            }
        }
        double progress2;
        public double Progress2
        {
            get { return (progress2); }
            set
            {
                progress2 = value;
                NotifyPropertyChanged(nameof(Progress2));
            }
        }
        /// <summary>
        /// Both progress bars start visible; Progress1 starts spanning one column.
        /// </summary>
        bool progress1Visible = true;
        public bool Progress1Visible
        {
            get { return (progress1Visible); }
            set
            {
                progress1Visible = value;
                NotifyPropertyChanged(nameof(Progress1Visible));
            }
        }
        bool progress2Visible = true;
        public bool Progress2Visible
        {
            get { return (progress2Visible); }
            set
            {
                progress2Visible = value;
                NotifyPropertyChanged(nameof(Progress2Visible));
            }
        }
        int progress1ColumnSpan = 1;
        public int Progress1ColumnSpan
        {
            get { return (progress1ColumnSpan); }
            set
            {
                progress1ColumnSpan = value;
                NotifyPropertyChanged(nameof(Progress1ColumnSpan));
            }
        }
        string progressLabel1 = "...";
        public string ProgressLabel1
        {
            get { return (progressLabel1); }
            set
            {
                progressLabel1 = value;
                NotifyPropertyChanged(nameof(ProgressLabel1));
            }
        }
        string progressLabel2 = "...";
        public string ProgressLabel2
        {
            get { return (progressLabel2); }
            set
            {
                progressLabel2 = value;
                NotifyPropertyChanged(nameof(ProgressLabel2));
            }
        }
        string progressLabelTitle1 = "...";
        public string ProgressLabelTitle1
        {
            get { return (progressLabelTitle1); }
            set
            {
                progressLabelTitle1 = value;
                NotifyPropertyChanged(nameof(ProgressLabelTitle1));
            }
        }
        string progressLabelTitle2 = "...";
        public string ProgressLabelTitle2
        {
            get { return (progressLabelTitle2); }
            set
            {
                progressLabelTitle2 = value;
                NotifyPropertyChanged(nameof(ProgressLabelTitle2));
            }
        }
        /// <summary>
        /// Progress colors have no initializer and stay at the struct default until assigned.
        /// </summary>
        Color progress1Color;
        public Color Progress1Color
        {
            get { return (progress1Color); }
            set
            {
                progress1Color = value;
                NotifyPropertyChanged(nameof(Progress1Color));
            }
        }
        Color progress2Color;
        public Color Progress2Color
        {
            get { return (progress2Color); }
            set
            {
                progress2Color = value;
                NotifyPropertyChanged(nameof(Progress2Color));
            }
        }
        bool switchToggled;
        /// <summary>
        /// Raises five notifications in order: the flag itself, then NotSwitchToggled and the three
        /// StateButton properties, whose getters all read this flag and have no setters of their
        /// own.
        /// </summary>
        public bool SwitchToggled
        {
            get { return (switchToggled); }
            set
            {
                switchToggled = value;
                NotifyPropertyChanged(nameof(SwitchToggled));
                NotifyPropertyChanged(nameof(NotSwitchToggled));
                NotifyPropertyChanged(nameof(StateButtonIcon));
                NotifyPropertyChanged(nameof(StateButtonLabel));
                NotifyPropertyChanged(nameof(StateButtonColor));
            }
        }
        /// <summary>
        /// Computed inverse for bindings that need the opposite flag; it is refreshed only through
        /// the SwitchToggled setter.
        /// </summary>
        public bool NotSwitchToggled
        {
            get { return (!switchToggled); }
        }
        /// <summary>
        /// Switch visibility is separate from its toggled state and starts true.
        /// </summary>
        bool switchVisible = true;
        public bool SwitchVisible
        {
            get { return (switchVisible); }
            set
            {
                switchVisible = value;
                NotifyPropertyChanged(nameof(SwitchVisible));
            }
        }
        bool element1Visible = true;
        public bool Element1Visible
        {
            // Hidden whenever Button2Visible is true, whatever was assigned. Changing
            // Button2Visible also raises a notification for this property.
            get { return (element1Visible && !Button2Visible); }
            set
            {
                element1Visible = value;
                NotifyPropertyChanged(nameof(Element1Visible));
            }
        }
        bool element2Visible = true;
        public bool Element2Visible
        {
            get { return (element2Visible); }
            set
            {
                element2Visible = value;
                NotifyPropertyChanged(nameof(Element2Visible));
            }
        }

        /// <summary>
        /// Backing field for IsBottomSeparatorVisible, whose property is declared further down; it
        /// starts true.
        /// </summary>
        bool isBottomSeparatorVisible = true;

        /// <summary>
        /// Icon and IconText start null, so nothing shows for them until a caller assigns one.
        /// </summary>
        ImageSource icon;
        public ImageSource Icon
        {
            get { return (icon); }
            set
            {
                icon = value;
                NotifyPropertyChanged(nameof(Icon));
            }
        }
        string iconText;
        public string IconText
        {
            get { return (iconText); }
            set
            {
                iconText = value;
                NotifyPropertyChanged(nameof(IconText));
            }
        }
        Color tintColor;
        public Color TintColor
        {
            get { return (tintColor); }
            set
            {
                tintColor = value;
                NotifyPropertyChanged(nameof(TintColor));
            }
        }
        /// <summary>
        /// Not a notifying property: the setter stores the value only when UpdateHeaderViewHeight
        /// is true, the stored height is below 5 and the new value is positive. Starting from 0,
        /// assigning 120 stores 120, and a later 200 is then ignored because 120 is not below 5; a
        /// stored 3 can still be replaced by 50, and 0 or negative values never stick.
        /// </summary>
        double headerViewHeight;
        public double HeaderViewHeight
        {
            get { return (headerViewHeight); }
            set
            {
                if (UpdateHeaderViewHeight && headerViewHeight < 5 && value > 0)
                {
                    headerViewHeight = value;
                }
            }
        }

        /// <summary>
        /// The today and current tap flags start false, unlike the visibility flags above them.
        /// </summary>
        bool todayTapVisible;
        public bool TodayTapVisible
        {
            get { return (todayTapVisible); }
            set
            {
                todayTapVisible = value;
                NotifyPropertyChanged(nameof(TodayTapVisible));
            }
        }

        bool currentTapVisible;
        public bool CurrentTapVisible
        {
            get { return (currentTapVisible); }
            set
            {
                currentTapVisible = value;
                NotifyPropertyChanged(nameof(CurrentTapVisible));
            }
        }
        public bool IsBottomSeparatorVisible
        {
            get { return (isBottomSeparatorVisible); }
            set
            {
                isBottomSeparatorVisible = value;
                NotifyPropertyChanged(nameof(IsBottomSeparatorVisible));
            }
        }

        /// <summary>
        /// The icon starts visible, with transparent icon and background colors until assigned.
        /// </summary>
        bool isIconVisible = true;
        public bool IsIconVisible
        {
            get { return (isIconVisible); }
            set
            {
                isIconVisible = value;
                NotifyPropertyChanged(nameof(IsIconVisible));
            }
        }
        Color iconColor = Color.Transparent;
        public Color IconColor
        {
            get { return (iconColor); }
            set
            {
                iconColor = value;
                NotifyPropertyChanged(nameof(IconColor));
            }
        }
        Color iconBackgroundColor = Color.Transparent;
        public Color IconBackgroundColor
        {
            get { return (iconBackgroundColor); }
            set
            {
                iconBackgroundColor = value;
                NotifyPropertyChanged(nameof(IconBackgroundColor));
            }
        }
        double addedLevel;
        /// <summary>
        /// Setting the level also refreshes AddedProgress, the text derived from it.
        /// </summary>
        public double AddedLevel
        {
            get { return (addedLevel); }
            set
            {
                addedLevel = value;
                NotifyPropertyChanged(nameof(AddedLevel));
                NotifyPropertyChanged(nameof(AddedProgress));
            }
        }
        /// <summary>
        /// Truncates toward zero, then clamps to 0..100: 57.9 gives "57%", 130 gives "100%", and
        /// -3.7 becomes -3, then "0%".
        /// </summary>
        public string AddedProgress
        {
            get
            {
                return Math.Clamp((int)AddedLevel, 0, 100) + "%";
            }
        }

        /// <summary>
        /// The write and translate progress indicators start hidden.
        /// </summary>
        bool writeProgressVisible;
        public bool WriteProgressVisible
        {
            get { return (writeProgressVisible); }
            set
            {
                writeProgressVisible = value;
                NotifyPropertyChanged(nameof(WriteProgressVisible));
            }
        }
        bool translateProgressVisible;
        public bool TranslateProgressVisible
        {
            get { return (translateProgressVisible); }
            set
            {
                translateProgressVisible = value;
                NotifyPropertyChanged(nameof(TranslateProgressVisible));
            }
        }

        /// <summary>
        /// Computed on each read, with no setter and no notification, so a theme change shows only
        /// after something reads it again or NotifyPropertyChanged is called with its name. On iOS
        /// it returns the shared background tint; elsewhere it returns white for the light theme
        /// and the modalBackgroundColor resource for the dark theme.
        /// </summary>
        public Color HeaderBackgroundColor
        {
            get { return (Device.RuntimePlatform == "iOS" ? Utils.BackgroundTintColor : (!App.IsDarkTheme ? Color.White : (Color)Application.Current.Resources["modalBackgroundColor"])); }
        }
        /// <summary>
        /// The string converts implicitly to an ImageSource, picking the stop image while the
        /// switch is on and the start image otherwise.
        /// </summary>
        public ImageSource StateButtonIcon
        {
            get { return (SwitchToggled ? "stop" : "start"); }
        }
        /// <summary>
        /// Active label while toggled, inactive label otherwise; its change notice comes through
        /// SwitchToggled.
        /// </summary>
        public string StateButtonLabel
        {
            get { return (SwitchToggled ? Localization.Label.ListStateActive : Localization.Label.ListStateInactive ); }
        }
        /// <summary>
        /// Red while toggled, green otherwise; each key must exist in the application resources as
        /// a Color, or the lookup or cast throws.
        /// </summary>
        public Color StateButtonColor
        {
            get { return ((Color)Application.Current.Resources[SwitchToggled ? "redTextColor" : "greenTextColor"]); }
        }

        /// <summary>
        /// Starts false, unlike most flags here.
        /// </summary>
        bool showCloud;
        public bool ShowCloud
        {
            get { return (showCloud); }
            set
            {
                showCloud = value;
                NotifyPropertyChanged(nameof(ShowCloud));
            }
        }

    }
}
