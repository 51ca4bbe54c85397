/*
 * Holds the display state of one row in a bindable menu list: text, icons, a switch, colours,
 * margins, segmented tabs, lock state and history grouping. Most setters store a field and raise
 * PropertyChanged through NotifyPropertyChanged, and some also raise the names of dependent
 * computed properties so that related bindings refresh together. Several defaults are read from
 * Application.Current.Resources and Utils.IsTablet by field initializers, so those resources must
 * be loaded before any instance is created. History rows derive a numbered group label and a
 * matching sort number from HISTORY_DATE, and both are computed on first read and then cached.
 */
using System.Linq;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using System.ComponentModel;
using Chinese.Interfaces;
using Chinese.Parts.Reference.Classes;
using Chinese.Parts.Classes;

namespace Chinese
{
	public class MenuItem : INotifyPropertyChanged, IMenuItem
	{
		public bool IsEmpty { get; set; }

		private string title;
		public string Title
		{
			get { return title; }
			set
			{
				title = value;
				NotifyPropertyChanged("Title");
			}
		}

		public string Description { get; set; }

		public string Description2 { get; set; }

		public string Key { get; set; }

		private bool isHtml;
		public bool IsHtml
		{
			get { return isHtml; }
			set
			{
				isHtml = value;
				NotifyPropertyChanged("IsHtml");
			}
		}

		public bool IsDefault { get; set; }

		private bool isTitleVisible;
		public bool IsTitleVisible
		{
			get { return isTitleVisible; }
			set
			{
				isTitleVisible = value;
				NotifyPropertyChanged("IsTitleVisible");
			}
		}

		public string GroupTitle { get; set; }

		public string Tag { get; set; }

		/// <summary>
		/// Sets the backing field directly, so no PropertyChanged is raised while constructing.
		/// </summary>
		public MenuItem()
		{
			this.isTitleVisible = true;
		}

		/// <summary>
		/// IsDefault is derived as the opposite of isHtml, so HTML rows are never default; tag
		/// defaults to an empty string rather than null.
		/// </summary>
		public MenuItem(string groupTitle, string title, string key, bool isHtml = false, string tag = "")
		{
			this.IsTitleVisible = true;
			this.GroupTitle = groupTitle;
			this.Title = title;
			this.Key = key;
			this.IsHtml = isHtml;
			this.IsDefault = !isHtml;
			this.Tag = tag;
		}

		private int groupIndex;
		public int GroupIndex
		{
			get { return groupIndex; }
			set
			{
				groupIndex = value;
				NotifyPropertyChanged("GroupIndex");
			}
		}

		/// <summary>
		/// This field initializer reads the resource key when the item is created, so the key must
		/// already exist in the application resources; BackgroundColor is seeded from the same key.
		/// </summary>
		private Color customBackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"];
		public Color CustomBackgroundColor
		{
			get { return customBackgroundColor; }
			set
			{
				customBackgroundColor = value;
				NotifyPropertyChanged("CustomBackgroundColor");
			}
		}

		private bool hasCustomColor = false;
		public bool HasCustomColor
		{
			get { return hasCustomColor; }
			set
			{
				hasCustomColor = value;
				NotifyPropertyChanged("HasCustomColor");
			}
		}

		private Color backgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"];
		public Color BackgroundColor
		{
			get { return backgroundColor; }
			set
			{
				backgroundColor = value;
				NotifyPropertyChanged("BackgroundColor");
			}
		}

		public string FontFamily { get; set; } = "";

		public double FontSize { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));

		private Color textColor = (Color)Application.Current.Resources["defaultTextColor"];
		public Color TextColor
		{
			get { return textColor; }
			set
			{
				textColor = value;
				NotifyPropertyChanged("TextColor");
			}
		}

		private ContentView xaml;
		public ContentView Xaml
		{
			get { return xaml; }
			set
			{
				xaml = value;
				// IsXamlVisible is raised here too, and its own setter raises Xaml, so a binding
				// on either refreshes when the other changes.
				NotifyPropertyChanged("Xaml");
				NotifyPropertyChanged("IsXamlVisible");
			}
		}

		private bool isXamlVisible;
		public bool IsXamlVisible
		{
			get { return isXamlVisible; }
			set
			{
				isXamlVisible = value;
				NotifyPropertyChanged("IsXamlVisible");
				NotifyPropertyChanged("Xaml");
			}
		}

		private ImageSource icon;
		public ImageSource Icon
		{
			get { return icon; }
			set
			{
				icon = value;
				// TextColor is raised as well, so bindings keyed to it re-evaluate when the icon
				// changes.
				NotifyPropertyChanged("Icon");
				NotifyPropertyChanged("TextColor");
			}
		}

		private string iconText;
		public string IconText
		{
			get { return iconText; }
			set
			{
				iconText = value;
				NotifyPropertyChanged("IconText");
				NotifyPropertyChanged("TextColor");
			}
		}

		private bool isIconVisible;
		public bool IsIconVisible
		{
			get { return isIconVisible; }
			set
			{
				isIconVisible = value;
				NotifyPropertyChanged("IsIconVisible");
			}
		}

		private Color iconColor = Color.Transparent;
		public Color IconColor
		{
			get
			{
				// Transparent acts as the unset value: while the stored colour is Transparent the
				// getter returns TextColor, so assigning Transparent restores that fallback.
				if (iconColor == Color.Transparent)
					return TextColor;

				return iconColor;
			}
			set
			{
				iconColor = value;
			}
		}

		private Color iconBackgroundColor = Color.Transparent;
		public Color IconBackgroundColor
		{
			get { return iconBackgroundColor; }
			set
			{
				iconBackgroundColor = value;
				NotifyPropertyChanged("IconBackgroundColor");
			}
		}

		private ImageSource icon2;
		public ImageSource Icon2
		{
			get { return icon2; }
			set
			{
				icon2 = value;
				NotifyPropertyChanged("Icon2");
			}
		}

		private bool isIcon2Visible;
		public bool IsIcon2Visible
		{
			get { return isIcon2Visible; }
			set
			{
				isIcon2Visible = value;
				NotifyPropertyChanged("IsIcon2Visible");
			}
		}

		/// <summary>
		/// Computed on each read from IsIconVisible: the left inset is 10 with a visible icon and
		/// 20 without.
		/// </summary>
		public Thickness Margin
		{
			get
			{
				if (this.IsIconVisible)
					return new Thickness(10, 5, 5, 5);
				else
					return new Thickness(20, 5, 5, 5);
			}
		}

		private bool isSwitchVisible;
		public bool IsSwitchVisible
		{
			get { return isSwitchVisible; }
			set
			{
				isSwitchVisible = value;
				NotifyPropertyChanged("IsSwitchVisible");
			}
		}

		private bool isToggled;
		public bool IsToggled
		{
			get { return isToggled; }
			set
			{
				// Toggled fires only when the value actually changes and runs before the field is
				// updated, so the callback gets the new value while isToggled still holds the old
				// one. PropertyChanged is raised on every set, whether or not the value changed.
				if (value != isToggled)
					this.Toggled?.Invoke(value);

				isToggled = value;
				NotifyPropertyChanged("IsToggled");
			}
		}

		public Action<bool> Toggled { get; set; }

		public Action Clicked { get; set; }

		private bool isEnabled = true;
		public bool IsEnabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				NotifyPropertyChanged("IsEnabled");
			}
		}

		private bool isInteractive = true;
		public bool IsInteractive
		{
			get { return isInteractive; }
			set
			{
				isInteractive = value;
				NotifyPropertyChanged("IsInteractive");
			}
		}

		private bool isEditing;
		public bool IsEditing
		{
			get { return isEditing; }
			set
			{
				isEditing = value;
				NotifyPropertyChanged("IsEditing");
			}
		}

		public bool IsPopup { get; set; }

		public bool IsHeader { get; set; }

		private View headerView;
		public View HeaderView
		{
			get { return headerView; }
			set
			{
				headerView = value;
				NotifyPropertyChanged("HeaderView");
			}
		}

		private Thickness bottomMargin;
		public Thickness BottomMargin
		{
			get { return bottomMargin; }
			set
			{
				bottomMargin = value;
				NotifyPropertyChanged("BottomMargin");
			}
		}

		private Thickness topMargin;
		public Thickness TopMargin
		{
			get { return topMargin; }
			set
			{
				topMargin = value;
				NotifyPropertyChanged("TopMargin");
			}
		}

		/// <summary>
		/// The default left inset of 20 equals the left inset Margin uses when no icon is shown.
		/// </summary>
		private Thickness separatorMargin = new Thickness(20, 0, 0, 0);
		public Thickness SeparatorMargin
		{
			get => separatorMargin;
			set
			{
				separatorMargin = value;
				NotifyPropertyChanged(nameof(SeparatorMargin));
			}
		}

		/// <summary>
		/// The resource is converted through its string form with Color.FromHex, so it must render
		/// as a hex colour string.
		/// </summary>
		private Color borderColor = Color.FromHex(Application.Current.Resources["groupOuterColor"].ToString());
		public Color BorderColor
		{
			get => borderColor;
			set
			{
				borderColor = value;
				NotifyPropertyChanged(nameof(BorderColor));
			}
		}

		private CornerRadius cornerRadius;
		public CornerRadius CornerRadius
		{
			get { return cornerRadius; }
			set
			{
				cornerRadius = value;
				NotifyPropertyChanged("CornerRadius");
			}
		}

		private Thickness borderThickness;
		public Thickness BorderThickness
		{
			get { return borderThickness; }
			set
			{
				borderThickness = value;
				NotifyPropertyChanged("BorderThickness");
			}
		}

		private bool isBottomSeparatorVisible = true;
		public bool IsBottomSeparatorVisible
		{
			get => isBottomSeparatorVisible;
			set
			{
				isBottomSeparatorVisible = value;
				NotifyPropertyChanged(nameof(IsBottomSeparatorVisible));
			}
		}

		private bool isRightSeparatorVisible = true;
		public bool IsRightSeparatorVisible
		{
			get => isRightSeparatorVisible;
			set
			{
				isRightSeparatorVisible = value;
				NotifyPropertyChanged(nameof(IsRightSeparatorVisible));
			}
		}

		private Thickness itemMargin;
		public Thickness ItemMargin
		{
			get { return itemMargin; }
			set
			{
				itemMargin = value;
				NotifyPropertyChanged("ItemMargin");
			}
		}

		/// <summary>
		/// These three defaults are chosen once per instance from Utils.IsTablet: a tablet gets
		/// margin 5, horizontal padding 8 and the default named font size, and a phone gets 3, 4
		/// and the micro size.
		/// </summary>
		public Thickness PinyinMargin { get; set; } = Utils.IsTablet() ? new Thickness(5) : new Thickness(3);

		public Thickness PinyinMargin2 { get; set; } = Utils.IsTablet() ? new Thickness(8, 0, 8, 0) : new Thickness(4, 0, 4, 0);

		public double PinyinFontSize { get; set; } = Device.GetNamedSize(Utils.IsTablet() ? NamedSize.Default : NamedSize.Micro, typeof(Label));

		public bool ShowTapIcon { get; set; } = true;
		public bool IsTapIconVisible
		{
			// True only when ShowTapIcon is set and either the device is not a tablet or
			// ForceShowTap is set; for example, a tablet with ForceShowTap false hides the icon
			// regardless of ShowTapIcon.
			get { return (!Utils.IsTablet() || this.ForceShowTap) && this.ShowTapIcon; }
		}
		public bool ForceShowTap { get; set; }

		private bool isVisible = true;
		public bool IsVisible
		{
			get { return isVisible; }
			set
			{
				isVisible = value;
				NotifyPropertyChanged("IsVisible");
				// ItemHeight is derived from IsVisible, so its change is announced here too.
				NotifyPropertyChanged("ItemHeight");
			}
		}

		public bool IsBigHeight { get; set; }
		/// <summary>
		/// Returns 0 when hidden, otherwise 52, or 62 when IsBigHeight is set.
		/// </summary>
		public double ItemHeight { get { return IsVisible ? (!IsBigHeight ? 52 : 62) : 0; } }

		public string SortingField { get; set; }
		public int SortingFieldInt { get; set; }

		/// <summary>
		/// The stored value is a tick count that is passed to new DateTime(long); HistoryDate
		/// formats it, so that name is raised alongside.
		/// </summary>
		private long history_date;
		public long HISTORY_DATE
		{
			get { return history_date; }
			set
			{
				history_date = value;
				NotifyPropertyChanged("HISTORY_DATE");
				NotifyPropertyChanged("HistoryDate");
			}
		}

		public string HistoryDate
		{
			get
			{
				// Formatted with the current culture as the long date, then " - ", then the short
				// time.
				var parsedDate = new DateTime(this.HISTORY_DATE);
				return parsedDate.ToLongDateString() + " - " + parsedDate.ToShortTimeString();
			}
		}

		private string groupName = "";
		public string GroupName
		{
			get { return groupName; }
			set
			{
				groupName = value;
				NotifyPropertyChanged("GroupName");
			}
		}

		private string groupNameClean;
		public string GroupNameClean
		{
			get
			{
				// The value is computed once and stored. A null result, such as from a null
				// GroupName on a non-history row, is not kept, so it is recomputed on the next
				// read.
				if (groupNameClean == null)
				{
					// Uses GroupNameHistory for history rows and GroupName otherwise, then keeps
					// only the text after the last '|'. For example, "3|This week" becomes "This
					// week", and a name without '|' is returned unchanged.
					var groupName = IsHistory ? GroupNameHistory?.Contains("|") ?? false ? GroupNameHistory.Split('|').Last() : GroupNameHistory : GroupName?.Contains("|") ?? false ? GroupName.Split('|').Last() : GroupName;
					groupNameClean = groupName;
				}
				return groupNameClean;
			}
		}

		public bool IsHistory { get; set; }

		string groupNameHistory;
		public string GroupNameHistory
		{
			get
			{
				// The value is cached after the first read, so HISTORY_DATE and App.Language must
				// be set before then; later changes to either do not regroup the item.
				if (groupNameHistory == null)
				{
					// Buckets are tested from newest to oldest and the first match wins, so their
					// order matters. The numeric prefix gives the group's sort position and is
					// stripped again by GroupNameClean.
					var parsedDate = new DateTime(this.HISTORY_DATE);
					if (parsedDate.ToShortDateString() == DateTime.Today.ToShortDateString())
					{
						return groupNameHistory = "1|" + Localization.Language[App.Language].HistoryGroupToday;
					}
					else if (DateTime.Now.AddHours(((DateTime.Now.Hour + 1) * (-1))).ToShortDateString() == parsedDate.ToShortDateString())
					{
						// Yesterday test: subtracting Hour+1 hours from now always lands on the
						// previous day. At 14:30 it subtracts 15 hours, giving 23:30 yesterday,
						// whose short date is then compared.
						return groupNameHistory = "2|" + Localization.Language[App.Language].HistoryGroupYesterday;
					}
					else if (Utils.DateInsideOneWeek(parsedDate, DateTime.Today))
					{
						// Covers dates that Utils.DateInsideOneWeek accepts against today; the
						// next branch asks the same question against the day seven days earlier.
						return groupNameHistory = "3|" + Localization.Language[App.Language].HistoryGroupThisWeek;
					}
					else if (Utils.DateInsideOneWeek(parsedDate, DateTime.Today.AddDays(-7)))
					{
						return groupNameHistory = "4|" + Localization.Language[App.Language].HistoryGroupLastWeek;
					}
					else if (parsedDate.Month == DateTime.Today.Month && parsedDate.Year == DateTime.Today.Year)
					{
						return groupNameHistory = "5|" + Localization.Language[App.Language].HistoryGroupThisMonth;
					}
					else if (parsedDate.Month == DateTime.Today.AddDays((DateTime.Today.Day + 1) * (-1)).Month && parsedDate.Year == DateTime.Today.AddMonths(-1).Year)
					{
						// Last month: today minus Day+1 days falls in the previous month. For
						// example, on 10 March it subtracts 11 days to reach 27 February. The year
						// comes from AddMonths(-1), so in January the test checks December of the
						// prior year.
						return groupNameHistory = "6|" + Localization.Language[App.Language].HistoryGroupLastMonth;
					}
					else if (parsedDate.Year == DateTime.Today.Year)
					{
						return groupNameHistory = "7|" + Localization.Language[App.Language].HistoryGroupThisYear;
					}
					else if (parsedDate.Year == DateTime.Today.AddYears(-1).Year)
					{
						return groupNameHistory = "8|" + Localization.Language[App.Language].HistoryGroupLastYear;
					}
					else
					{
						// Any date older than last year falls into this final bucket.
						return groupNameHistory = "9|" + Localization.Language[App.Language].HistoryGroup2years;
					}
				}
				return groupNameHistory;
			}
		}

		int groupNameHistorySort = -1;
		public int GroupNameHistorySort
		{
			get
			{
				// -1 marks the value as not yet computed. Each branch repeats the tests in
				// GroupNameHistory and returns the same number as that property's prefix, so the
				// two chains must be changed together.
				if (groupNameHistorySort == -1)
				{
					var parsedDate = new DateTime(this.HISTORY_DATE);
					if (parsedDate.ToShortDateString() == DateTime.Today.ToShortDateString())
					{
						return groupNameHistorySort = 1;
					}
					else if (DateTime.Now.AddHours(((DateTime.Now.Hour + 1) * (-1))).ToShortDateString() == parsedDate.ToShortDateString())
					{
						return groupNameHistorySort = 2;
					}
					else if (Utils.DateInsideOneWeek(parsedDate, DateTime.Today))
					{
						return groupNameHistorySort = 3;
					}
					else if (Utils.DateInsideOneWeek(parsedDate, DateTime.Today.AddDays(-7)))
					{
						return groupNameHistorySort = 4;
					}
					else if (parsedDate.Month == DateTime.Today.Month && parsedDate.Year == DateTime.Today.Year)
					{
						return groupNameHistorySort = 5;
					}
					else if (parsedDate.Month == DateTime.Today.AddDays((DateTime.Today.Day + 1) * (-1)).Month && parsedDate.Year == DateTime.Today.AddMonths(-1).Year)
					{
						return groupNameHistorySort = 6;
					}
					else if (parsedDate.Year == DateTime.Today.Year)
					{
						return groupNameHistorySort = 7;
					}
					else if (parsedDate.Year == DateTime.Today.AddYears(-1).Year)
					{
						return groupNameHistorySort = 8;
					}
					else
					{
						return groupNameHistorySort = 9;
					}
				}
				return groupNameHistorySort;
			}
		}

		public string Uid { get; set; }

		public ReferenceType ReferenceType { get; set; }

		private bool showCheck;
		public bool ShowCheck
		{
			get { return showCheck; }
			set
			{
				showCheck = value;
				NotifyPropertyChanged("ShowCheck");
			}
		}

		private bool showNotification;
		public bool ShowNotification
		{
			get { return showNotification; }
			set
			{
				showNotification = value;
				NotifyPropertyChanged("ShowNotification");
			}
		}

		public Thickness NotificationMargin
		{
			get
			{
				if (Utils.IsTablet())
					return new Thickness(0, 0, 15, 0);

				return new Thickness(0, 0, 25, 0);
			}
		}

		public Reference Reference { get; set; }

		public bool IsInformationItem { get; set; }

		public bool IsSegmentItem { get; set; }

		public bool IsVoiceItem { get; set; }

		public bool IsLanguageItem { get; set; }

		public bool IsThemeItem { get; set; }

		private int tabViewSelectedIndex;
		public int TabViewSelectedIndex
		{
			get
			{
				return tabViewSelectedIndex;
			}
			set
			{
				tabViewSelectedIndex = value;
				NotifyPropertyChanged("TabViewSelectedIndex");
				// The three label colours depend on the selected index, so they are announced with
				// it.
				NotifyPropertyChanged("Label1TextColor");
				NotifyPropertyChanged("Label2TextColor");
				NotifyPropertyChanged("Label3TextColor");

				// Separator visibility by selected index: 0 shows only separator 2, 1 shows
				// neither, and 2 shows only separator 1. Any other index leaves both unchanged.
				// The fields are set directly and announced afterwards.
				if (tabViewSelectedIndex == 0)
				{
					isVisibleSegmentSeparator1 = false;
					isVisibleSegmentSeparator2 = true;
				}
				else if (tabViewSelectedIndex == 1)
				{
					isVisibleSegmentSeparator1 = false;
					isVisibleSegmentSeparator2 = false;
				}
				else if (tabViewSelectedIndex == 2)
				{
					isVisibleSegmentSeparator1 = true;
					isVisibleSegmentSeparator2 = false;
				}

				NotifyPropertyChanged("IsVisibleSegmentSeparator1");
				NotifyPropertyChanged("IsVisibleSegmentSeparator2");
			}
		}

		public List<SfSegmentItem> TabViewSegments
		{
			get
			{
				// A new list is built on every read. Voice items get three icon glyph segments
				// drawn with the fontSolid resource font, and all other items show Label1Text to
				// Label3Text.
				if (IsVoiceItem)
				{
					return new List<SfSegmentItem>
					{
						new SfSegmentItem
						{
							Text = "\uF62C" ,
							FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["fontSolid"],
							FontAttributes = FontAttributes.Bold,
							FontSize = Device.RuntimePlatform == "iOS" ? (double)Application.Current.Resources["segmentFont"] : Device.GetNamedSize(NamedSize.Default, typeof(Label))
						},
						new SfSegmentItem
						{
							Text = "\uF629" ,
							FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["fontSolid"],
							FontAttributes = FontAttributes.Bold,
							FontSize = Device.RuntimePlatform == "iOS" ? (double)Application.Current.Resources["segmentFont"] : Device.GetNamedSize(NamedSize.Default, typeof(Label))
						},
						new SfSegmentItem
						{
							Text = "\uF62A" ,
							FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["fontSolid"],
							FontAttributes = FontAttributes.Bold,
							FontSize = Device.RuntimePlatform == "iOS" ? (double)Application.Current.Resources["segmentFont"] : Device.GetNamedSize(NamedSize.Default, typeof(Label))
						}
					};
				}

				// On iOS the segment size comes from the segmentFont resource; on other platforms
				// it is the default named Label size.
				return new List<SfSegmentItem>
				{
					new SfSegmentItem
					{
						Text = Label1Text,
						FontAttributes = FontAttributes.Bold,
						FontSize = Device.RuntimePlatform == "iOS" ? (double)Application.Current.Resources["segmentFont"] : Device.GetNamedSize(NamedSize.Default, typeof(Label))
					},
					new SfSegmentItem
					{
						Text = Label2Text,
						FontAttributes = FontAttributes.Bold,
						FontSize = Device.RuntimePlatform == "iOS" ? (double)Application.Current.Resources["segmentFont"] : Device.GetNamedSize(NamedSize.Default, typeof(Label))
					},
					new SfSegmentItem
					{
						Text = Label3Text,
						FontAttributes = FontAttributes.Bold,
						FontSize = Device.RuntimePlatform == "iOS" ? (double)Application.Current.Resources["segmentFont"] : Device.GetNamedSize(NamedSize.Default, typeof(Label))
					}
				};
			}
		}

		public bool IsVisibleSegmentDescription
		{
			get { return IsVoiceItem; }
		}

		public string Label1Text { get; set; }

		public string Label2Text { get; set; }

		public string Label3Text { get; set; }

		public string Label1 { get { return Label1Text; } }

		public string Label2 { get { return Label2Text; } }

		public string Label3 { get { return Label3Text; } }

		/// <summary>
		/// The selected segment's label uses defaultTextColor and the others use Utils.TintColor;
		/// for example, index 1 gives Label2 the default colour and Labels 1 and 3 the tint.
		/// </summary>
		public Color Label1TextColor { get { return this.TabViewSelectedIndex == 0 ? (Color)Application.Current.Resources["defaultTextColor"] : Utils.TintColor; } }

		public Color Label2TextColor { get { return this.TabViewSelectedIndex == 1 ? (Color)Application.Current.Resources["defaultTextColor"] : Utils.TintColor; } }

		public Color Label3TextColor { get { return this.TabViewSelectedIndex == 2 ? (Color)Application.Current.Resources["defaultTextColor"] : Utils.TintColor; } }

		public Thickness TabViewMargin
		{
			get
			{
				if (Utils.IsTablet())
					return new Thickness(8, 4, 8, 4);

				return new Thickness(8, 4, 4, 4);
			}
		}

		public bool IsVisibleDescription
		{
			// Null or whitespace-only descriptions count as absent.
			get { return !string.IsNullOrEmpty(Description?.Trim()); }
		}

		bool isVisibleSegmentSeparator1;
		public bool IsVisibleSegmentSeparator1
		{
			get { return isVisibleSegmentSeparator1; }
			set
			{
				isVisibleSegmentSeparator1 = value;
				NotifyPropertyChanged("IsVisibleSegmentSeparator1");
			}
		}

		bool isVisibleSegmentSeparator2;
		public bool IsVisibleSegmentSeparator2
		{
			get { return isVisibleSegmentSeparator2; }
			set
			{
				isVisibleSegmentSeparator2 = value;
				NotifyPropertyChanged("IsVisibleSegmentSeparator2");
			}
		}

		public DrawingStudy DrawingStudy { get; set; }

		public string AnalyticsTitle { get; set; }

		public bool Swiping { get; set; }

		public bool CanLock { get; set; }

		public bool IsVisibleLockedFeature
		{
			get
			{
				// True only when the item can be locked and the subscription is Free; BlurEffect
				// applies the same test.
				return this.CanLock && App.Settings.Subscription == Subscriptions.Free;
			}
		}

		public Xamarin.Forms.PlatformConfiguration.iOSSpecific.BlurEffectStyle BlurEffect
		{
			get
			{
				// Locked items get a Dark or Light blur following App.IsDarkTheme, and every other
				// item gets None.
				if (this.CanLock && App.Settings.Subscription == Subscriptions.Free)
					return App.IsDarkTheme ? Xamarin.Forms.PlatformConfiguration.iOSSpecific.BlurEffectStyle.Dark : Xamarin.Forms.PlatformConfiguration.iOSSpecific.BlurEffectStyle.Light;

				return Xamarin.Forms.PlatformConfiguration.iOSSpecific.BlurEffectStyle.None;
			}
		}

		public bool ShowVersion
		{
			get { return !Utils.IsTablet(); }
		}

		public string ProgramLabel
		{
			get { return Localization.Label.Program; }
		}

		public string ProgramVersion
		{
			get { return App.Version; }
		}

		public string DatabaseLabel
		{
			get { return Localization.Label.Database; }
		}

		public string DatabaseVersion
		{
			get { return App.DatabaseVersion; }
		}

		public string SpanEntriesCount
		{
			// A trailing space separates the count from the label text placed after it.
			get { return App.EntryCount + " "; }
		}

		public string SpanEntriesLabel
		{
			get { return Localization.Label.EntriesCount; }
		}

		public string SpanCharactersCount
		{
			get { return App.CharacterCount + " "; }
		}

		public string SpanCharactersLabel
		{
			get { return Localization.Label.CharactersCount; }
		}

		public bool IsTablet
		{
			get { return Utils.IsTablet(); }
		}

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Property names are passed as strings, so renaming a property means updating its string
		/// wherever it is raised, or bindings stop refreshing.
		/// </summary>
		public void NotifyPropertyChanged(string info)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}
	}
}
