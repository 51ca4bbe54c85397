/*
 * A list entry for a menu of drawing lists. It stores raw text, counts and a list type, and
 * derives its display values from them: localized names, tint colors, margins, visibility flags
 * and an added-progress percentage. Text getters localize on every read, while GetName,
 * GetDescription and GetGroupName hand back the stored text untouched. Setters of stored values
 * call NotifyPropertyChanged with their own name and with the names of the computed properties
 * that read them.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Chinese.Parts.Classes
{
	public class DrawingList : MenuItem
	{
		public int LIST_ID { get; set; }

		/// <summary>
		/// Stored text may hold doubled apostrophes and a French|other pair. The getter restores
		/// single apostrophes, trims, and takes index 0 for French and 1 for any other language, so
		/// "Famille|Family" reads "Family" in English. "Famille|" reads "" outside French, and a
		/// null name reads "".
		/// </summary>
		public string NAME
		{
			get
			{
				string name = this.name?.Replace("''", "'").Trim() ?? "";
				if (name.Contains("|"))
				{
					name = name.Split('|')[(App.Language == Languages.French ? 0 : 1)];
				}
				return name;
			}
			set
			{
				name = value;
				NotifyPropertyChanged("NAME");
			}
		}
		/// <summary>
		/// Returns the raw stored text as it was set, with no apostrophe, trim or language
		/// processing.
		/// </summary>
		public string GetName()
		{
			return name;
		}
		string name;

		public string FILE_NAME { get; set; }

		public string DESCRIPTION
		{
			get
			{
				string description = this.description?.Replace("''", "'").Trim() ?? "";
				if (description.Contains("|"))
				{
					description = description.Split('|')[(App.Language == Languages.French ? 0 : 1)];
				}
				// After the language split, the literal four characters backslash r backslash n
				// are also turned into a real line break.
				return description.Replace("\\r\\n", "\r\n");
			}
			set
			{
				description = value;
				NotifyPropertyChanged("DESCRIPTION");
				// IsDescriptionVisible reads DESCRIPTION, so it is notified too.
				NotifyPropertyChanged("IsDescriptionVisible");
			}
		}
		public string GetDescription()
		{
			return description;
		}
		string description;

		public string MainGroup { get; set; }

		public string GROUP_NAME
		{
			get
			{
				string group_name = this.group_name?.Replace("''", "'").Trim() ?? "";
				if (group_name.Contains("|"))
				{
					group_name = group_name.Split('|')[(App.Language == Languages.French ? 0 : 1)];
				}
				return group_name;
			}
			set
			{
				group_name = value;
				NotifyPropertyChanged("GROUP_NAME");
			}
		}
		public string GetGroupName()
		{
			return group_name;
		}
		string group_name;

		/// <summary>
		/// IsCountVisible reads this count, so it is notified with it; TintColor is notified as
		/// well.
		/// </summary>
		public int ENTRY_COUNT { 
			get { return entry_count; }
			set
			{
				entry_count = value;
				NotifyPropertyChanged("ENTRY_COUNT");
				NotifyPropertyChanged("IsCountVisible");
				NotifyPropertyChanged("TintColor");
			}
		}
		int entry_count;

		public int CHARACTER_COUNT { get
			{
				return character_count;
			}
			set
			{
				character_count = value;
				NotifyPropertyChanged("CHARACTER_COUNT");
			}
		}
		int character_count;

		public string UUID
		{
			get
			{
				// Never returns null: an unset value is replaced by "" on first read.
				return uuid ?? (uuid = "");
			}
			set
			{
				uuid = value;
			}
		}
		string uuid;

		public List<DrawingStudy> Words { get; set; }
		public List<DrawingStudy> Characters { get; set; }

		public long DATE_CREATION { get; set; }
		public long DATE_UPDATE { get; set; }

		public long NEW_DATE { get; set; }

		public string CONTENT { get; set; }
		public List<string> WORDS { get; set; }

		public bool STUDY { get; set; }

		public bool IsToggleVisible { get { return !IsCompleteList; } }
    
		public bool IsCompleteList { get; set; }

		public DrawingListType ListType
        {
			get
            {
				return listType;
            }
            set
            {
				listType = value;
				NotifyPropertyChanged("TintColor");
				NotifyPropertyChanged("IsCountVisible");
			}
        }
		DrawingListType listType = DrawingListType.List;

		/// <summary>
		/// Computed from ListType on first read and cached in tintColor, so later reads return the
		/// cached color even after ListType changes. Each matched type also sets
		/// IconBackgroundColor: All uses a fixed hex gray, and the other matched types use their
		/// own color. For List, the default type, the color is Utils.TintColor and
		/// IconBackgroundColor is left untouched.
		/// </summary>
		public Color TintColor
        {
            get
            {
                if (tintColor == Color.Transparent)
                {
                    Color color = Utils.TintColor;
                    if (ListType == DrawingListType.Favorites)
                    {
                        color = (Color)Application.Current.Resources["pinkTextColor"];
                        IconBackgroundColor = color;
                    }
                    else if (ListType == DrawingListType.All)
                    {
                        color = (Color)Application.Current.Resources["defaultTextColor"];
                        IconBackgroundColor = Color.FromHex("#8E8E92");
                    }
                    else if (ListType == DrawingListType.Current)
                    {
                        color = Utils.TintColor;
                        IconBackgroundColor = color;
                    }
                    else if (ListType == DrawingListType.Today)
                    {
                        color = Color.Orange;
                        IconBackgroundColor = color;
                    }
                    else if (ListType == DrawingListType.Known)
                    {
                        color = (Color)Application.Current.Resources["greenTextColor"];
						IconBackgroundColor = color;
                    }
                    else if (ListType == DrawingListType.Difficult)
					{ 
                        color = (Color)Application.Current.Resources["grayTextColor"];
                        IconBackgroundColor = color;
                    }
                    else if (ListType == DrawingListType.Errors)
                    {
                        color = (Color)Application.Current.Resources["redTextColor"];
                        IconBackgroundColor = color;
                    }
                    tintColor = color;
                }
				return tintColor;
            }
        }
		/// <summary>
		/// Transparent marks the color as not yet computed.
		/// </summary>
		Color tintColor = Color.Transparent;

		public bool IsDescriptionVisible { get { return !string.IsNullOrEmpty(DESCRIPTION); } }

		/// <summary>
		/// Plain lists always show their count; other types show it only when they have entries.
		/// </summary>
		public bool IsCountVisible { get { return ListType == DrawingListType.List || entry_count > 0; } }

		public string NAME_SORT { get {
				// Falls back to the localized NAME when no sort key has been set.
				return this.name_sort ?? NAME;
			}
			set
			{
				this.name_sort = value;
			}
		}
		string name_sort;

		public Thickness NameMargin
		{
			get
			{
				if (ListType == DrawingListType.List)
				{
					// Plain lists indent the name more on iOS (12) than elsewhere (6). Other types
					// get a bottom margin of 5 only when they have no description.
					return new Thickness((Device.RuntimePlatform == Device.iOS ? 12 : 6), 5, 5, 0);
				}
				return new Thickness(2, 5, 5, (string.IsNullOrEmpty(DESCRIPTION?.Trim()) ? 5 : 0));
			}
		}

		public Thickness SeparatorMargin
		{
			get
			{
				if (ListType == DrawingListType.List)
				{
					return new Thickness(18, 0, 0, 0);
				}
				return new Thickness(48, 0, 0, 0);
			}
		}

		public Thickness SelectionNameMargin
		{
			get
			{
				return new Thickness(0, 5, 5, 0);
			}
		}

		public bool UpdateAvailable
		{
			set
            {
				updateAvailable = value;
				NotifyPropertyChanged("UpdateAvailable");
				NotifyPropertyChanged("IsDownloaded");
			}
			get
            {
				return updateAvailable;
			}
		}
		bool updateAvailable;

		public bool IsDownloaded
        {
			set
            {
				isDownloaded = value;
				NotifyPropertyChanged("IsDownloaded");
			}
			get
            {
				// Reports false while an update is pending, which is why the UpdateAvailable
				// setter also notifies IsDownloaded.
				return isDownloaded && !UpdateAvailable;
			}
        }
		bool isDownloaded;

		public bool IsLocalList { get; set; } = true;

        public bool IsEditable { get; set; }

		public int ADDED_COUNT { get; set; }

		public double AddedLevel
		{
			get
			{
				// Percentage of entries added: 3 of 12 gives 25. With ENTRY_COUNT 0 the double
				// division yields infinity, or NaN when ADDED_COUNT is also 0, rather than an
				// exception.
				return ADDED_COUNT * 1.0 / (ENTRY_COUNT * 1.0) * 100.0;
			}
		}

		public double AddedProgressOpacity
		{
			get
			{
				return (ListType == DrawingListType.List ? 1 : 0);
			}
		}

		public bool IsAddedProgressVisible
		{
			get
			{
				return ListType == DrawingListType.List || ListType == DrawingListType.Favorites;
			}
		}

		public string FRENCH_NAME { get; set; }

		public bool IsLocked { get; set; }

        public double LockedOpacity
        {
            get
            {
				return IsLocked ? 0.5 : 1;
            }
        }
	}
}
