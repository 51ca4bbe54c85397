/*
 * Represents one study entry, a word or a character, with its transcriptions, translations and
 * drawing and pinyin progress, and exposes computed values for list display. Raw text fields are
 * cleaned by their getters and the result is stored. Progress fields become percentages, colors
 * and opacities that depend on App.Settings. Setters of tracked fields notify the computed
 * properties that read them, and UpdateProgress sends the progress notifications for fields
 * without such setters. Equality, hashing and ordering are based on STUDY_ID.
 */
using System;
using Xamarin.Forms;
using System.Linq;
using System.Collections.Generic;

namespace Chinese.Parts.Classes
{
	public class DrawingStudy : MenuItem, IEquatable<DrawingStudy>, IComparable<DrawingStudy>
    {
		bool included;

		public DrawingStudy()
		{
		}

		/// <summary>
		/// An entry of a server list: its line number, the word (also its study id), its section
		/// and its group.
		/// </summary>
		public DrawingStudy(int index, string word, string section, string groupName)
		{
			Index = index;
			STUDY_ID = word;
			WORD = word;
			SECTION = section;
			GroupName = groupName;
		}

		/// <summary>
		/// Line number of a server list's entry.
		/// </summary>
		public int Index { get; set; }

		/// <summary>
		/// Kind of entry; when the rows of one word are merged, the highest is kept.
		/// </summary>
		public WordType WordType { get; set; }

		public string STUDY_ID { get; set; }
		public string WORD { get; set; } = "";
		public bool IS_CHARACTER { get; set; }
		/// <summary>
		/// Opacity and WordColor both read INCLUDED, so they are notified with it.
		/// </summary>
		public bool INCLUDED
		{
			get
			{
				return included;
			}
			set
			{
				included = value;
				NotifyPropertyChanged("INCLUDED");
				NotifyPropertyChanged("Opacity");
				NotifyPropertyChanged("WordColor");
				NotifyPropertyChanged("CurrentDrawingStudy");
			}
		}

		public bool IS_TRADITIONAL { get; set; }
		bool favorite;

		public bool FAVORITE
		{
			get
			{
				return favorite;
			}
			set
			{
				favorite = value;
				NotifyPropertyChanged("FAVORITE");
			}
		}

		public long FAVORITE_DATE { get; set; }

		public double Opacity
		{
			get
			{
				return (!INCLUDED ? 0.6 : 1);
			}
		}

		string section;

		/// <summary>
		/// Never null: an unset section becomes "" on first read.
		/// </summary>
		public string SECTION
		{
			get
			{
				return section ?? (section = "");
			}
			set
			{
				section = value;
			}
		}

		public long LAST_DRAWN { get; set; }
		public int DRAWING_LEVEL { get; set; }
		public long LAST_DRAWN_RIGHT { get; set; }
		public long LAST_DRAWN_WRONG { get; set; }
		public long LAST_PINYIN { get; set; }
		/// <summary>
		/// Notifies every computed value that reads the pinyin level; UpdateProgress sends the same
		/// list.
		/// </summary>
		public int PINYIN_LEVEL { 
			get
			{
				return pinyin_level;
			}
			set
			{
				pinyin_level = value;
				NotifyPropertyChanged("PINYIN_LEVEL");
				NotifyPropertyChanged("Level");
				NotifyPropertyChanged("PinyinLevel");
				NotifyPropertyChanged("LevelCombined");
				NotifyPropertyChanged("CurrentDrawingStudy");
				NotifyPropertyChanged("IsWordVisible");
				NotifyPropertyChanged("IsPinyinProgressVisible");
            }
		}
		int pinyin_level;

		public string Word
        {
			get
            {
				return WORD;
            }
        }

		public int ID { get; set; }
		public string UPD { get; set; }

		/// <summary>
		/// The first read of a non-null value turns each "|" into ", " and stores the result, so
		/// "hǎo|hào" reads "hǎo, hào". The setter replaces only the raw value and leaves the stored
		/// text, so a value set after that read is not shown. While the raw value is null the
		/// getter returns null and tries again on each read.
		/// </summary>
		public string PINYIN1
        {
			get
            {
				return pinyin1Updated ?? (pinyin1Updated = pinyin1?.Replace("|", ", "));
			}
			set
			{
				pinyin1 = value;
			}
		}
		string pinyin1;
		string pinyin1Updated;

		public string PINYIN2 { get; set; }
		public string PINYIN3 { get; set; }

		/// <summary>
		/// Uses the same one-time stored conversion as PINYIN1.
		/// </summary>
		public string ZHUYIN
		{
			get
			{
				return zhuyin1Updated ?? (zhuyin1Updated = zhuyin?.Replace("|", ", "));
			}
			set
			{
				zhuyin = value;
			}
		}
		string zhuyin;
		string zhuyin1Updated;
		/// <summary>
		/// Uses the smaller Micro label size when zhuyin transcription is on, otherwise the default
		/// label size.
		/// </summary>
		public double TranscriptionSize
		{
			get
			{
				NamedSize size = NamedSize.Default;
				if (App.Settings.TranscriptionZhuyin)
				{
					size = NamedSize.Micro;
				}
				return Device.GetNamedSize(size, typeof(Label));
			}
		}

		/// <summary>
		/// Normalizes the text once and stores the result. "|" becomes ", ", "#" becomes ",", a
		/// spaced " , " is tightened, and the English variant phrases are translated. "old variant
		/// of" is replaced before "variant of" so that it does not end up as "old variante de". One
		/// trailing and one leading comma are then cut: "|manger#boire" becomes ", manger,boire"
		/// and then "manger,boire". A null raw value stays null and is recomputed on each read.
		/// </summary>
		public string FRENCH
		{
			get
			{
				if (frenchUpdated != null)
				{
					return frenchUpdated;
				} 
				string f = french?.Replace("|", ", ").Replace("#", ",").Replace(" , ", ", ").Replace("old variant of", "ancienne variante de").Replace("variant of", "variante de").Trim();
				if (f?.EndsWith(",") == true)
				{
					f = f.Substring(0, f.Length - 1).Trim();
				}
				if (f?.StartsWith(",") == true)
				{
					f = f.Substring(1).Trim();
				}
				return frenchUpdated = f;
			}
			set
			{
				french = value;
			}
		}
		string french;
		string frenchUpdated;

		public string FRENCH_SORT { get; set; }

		public string ENGLISH
		{
			get
			{
				if (englishUpdated != null)
				{
					return englishUpdated;
				}
				// Unlike FRENCH, pipes become "," with no space. The variant phrases are
				// kept in English.
				string e = english?.Replace("|", ",").Replace("#", ",").Replace(" , ", ", ").Trim();
				// Only one leading and one trailing comma are removed: "eat|" becomes "eat," and
				// then "eat".
				if (e?.EndsWith(",") == true)
				{
					e = e.Substring(0, e.Length - 1).Trim();
				}
				if (e?.StartsWith(",") == true)
				{
					e = e.Substring(1).Trim();
				}
				return englishUpdated = e;
			}
			set
			{
				english = value;
			}
		}
		string english;
		string englishUpdated;

		public string ENGLISH_SORT { get; set; }

		/// <summary>
		/// new DateTime() is DateTime.MinValue, whose Ticks is 0, so the getter returns LAST_DRAWN
		/// unchanged, 0 included. The setter writes LAST_DRAWN and notifies the visibility values
		/// derived from it.
		/// </summary>
		public long LAST_DRAWN_DATE { 
			get
            {
				long last_drawn = LAST_DRAWN;
                if (last_drawn == 0)
                {
					last_drawn = new DateTime().Ticks;
				}
				return last_drawn;
			}
			set
            {
				LAST_DRAWN = value;
				NotifyPropertyChanged("IsCharacterVisible");
				NotifyPropertyChanged("IsWordVisible");
				NotifyPropertyChanged("IsPinyinProgressVisible");
				NotifyPropertyChanged("CurrentDrawingStudy");
			}
		}

		public long PINYIN_RIGHT { get; set; }
		public long PINYIN_WRONG { get; set; }
		public long LAST_PINYIN_RIGHT { get; set; }
		public long LAST_PINYIN_WRONG { get; set; }
		public bool ADDED { get; set; }
		public long ADDED_DATE { get; set; }
		public int DRAWN_RIGHT { get; set; }
		public int DRAWN_WRONG { get; set; }
		public int NB_STROKE { get; set; }
		public int NB_STROKE_T { get; set; }

		/// <summary>
		/// Drawing progress as a percentage, with DRAWING_LEVEL clamped to 0–10, so 15 counts as
		/// 10. Only when LearnTone and CombineProgression are both on is PINYIN_LEVEL added and the
		/// sum scaled by PinyinCoefficient instead of WritingCoefficient.
		/// </summary>
		public double Level {
			get {
				if (!App.Settings.LearnTone || !App.Settings.CombineProgression)
                {
					return Math.Clamp(DRAWING_LEVEL, 0, 10) * 1.0 / (Utils.WritingCoefficient * 1.0) * 100;
				} else
                {
					return (Math.Clamp(DRAWING_LEVEL, 0, 10) + PINYIN_LEVEL) * 1.0 / (Utils.PinyinCoefficient * 1.0) * 100;
				}
			}
		}

		bool history;

		public bool HISTORY
		{
			get
			{
				return history;
			}
			set
			{
				history = value;
				NotifyPropertyChanged("HISTORY");
			}
		}

		public double PinyinLevel
		{
			get
			{
				// Scales the unclamped PINYIN_LEVEL by WritingCoefficient, the divisor that Level
				// uses for drawing alone.
				return PINYIN_LEVEL * 1.0 / (Utils.WritingCoefficient * 1.0) * 100.0;
			}
		}

		public double LevelCombined
		{
			get
			{
				// Applies the combined formula of Level whatever the settings are.
				return (Math.Clamp(DRAWING_LEVEL, 0, 10) + PINYIN_LEVEL) * 1.0 / (Utils.PinyinCoefficient * 1.0) * 100.0;
			}
		}

		public bool IsWordVisible
        {
			get
            {
                if (ADDED)
                {
					return true;
                }
                // The compared ticks are 0, so the inequality always holds once the date is
                // positive. The result is therefore true when ADDED is set or when LAST_DRAWN is
                // above 0.
                if (LAST_DRAWN_DATE > 0)
                {
					return LAST_DRAWN_DATE != new DateTime().Ticks;
				}
				return false;
			}
        }

		public double WordProgressOpacity
        {
			get
            {
				if (IsWordVisible)
                {
					return 0.6;
                }
				return 0;
            }
        }

		public double PinyinProgressOpacity
        {
			get
            {
				if (IsPinyinProgressVisible)
                {
					return 0.6;
                }
				return 0;
			}
        }

		public bool IsCharacterVisible
        {
			get
            {
                // Same test as IsWordVisible without ADDED: true only when LAST_DRAWN is above 0.
                if (LAST_DRAWN_DATE > 0)
                {
					return LAST_DRAWN_DATE != new DateTime().Ticks;
                }
				return false;
			}
        }

		public bool IsDrawnOnce
		{
			get
			{
				// Same test as IsCharacterVisible.
				if (LAST_DRAWN_DATE > 0)
				{
					return LAST_DRAWN_DATE != new DateTime().Ticks;
				}
				return false;
			}
		}

		public Color ProgressColor
        {
			get
            {
				// Uses the same condition as Level, so the bar color matches the formula that
				// Level applied.
				if (!App.Settings.CombineProgression || !App.Settings.LearnTone)
                {
					return (Color)Application.Current.Resources["writingColor"];
				} else
                {
					return (Color)Application.Current.Resources["levelColor"];
				}
            }
        }

		public bool IsPinyinProgressVisible
		{
			get
			{
				// A separate pinyin bar is shown only when tones are learned but are not combined
				// into Level.
				return IsWordVisible && !App.Settings.CombineProgression && App.Settings.LearnTone;
			}
		}

		public bool IsCurrent
		{
			get
			{
				return App.ADO.CurrentElements.Contains(STUDY_ID);
			}
		}

        public bool IsKnown
        {
			get
            {
				// Both levels must exceed 7, and pinyin is ignored when LearnTone is off. Drawing
				// 8 with pinyin 3 counts as known only with LearnTone off.
				return DRAWING_LEVEL > 7 && (!App.Settings.LearnTone || PINYIN_LEVEL > 7);
            }
        }

		public bool IS_CURRENT { get; set; }

		public string Translation
        {
			// Prefers the current language's text and falls back to the other language when that
			// text is empty or blank. Any language other than French or English gets "".
			get
            {
                if (App.Language == Languages.French)
                {
					if (!string.IsNullOrEmpty(FRENCH?.Trim()))
					{
						return FRENCH?.Replace("|", ", ").Replace("#", ",").Trim();
					}
					return ENGLISH?.Replace("|", ", ").Replace("#", ",").Trim() ?? "";
                } else if (App.Language == Languages.English)
                {
					if (!string.IsNullOrEmpty(ENGLISH?.Trim()))
					{
						return ENGLISH?.Replace("|", ", ").Replace("#", ",").Trim();
					}
					return FRENCH?.Replace("|", ", ").Replace("#", ",").Trim() ?? "";
				}
                else
                {
					return "";
                }
            }
        }

		public string OriginalTranslation
		{
			// Uses the same fallback as Translation, without the pipe replacement.
			get
			{
				if (App.Language == Languages.French)
				{
					if (!string.IsNullOrEmpty(FRENCH?.Trim()))
					{
						return FRENCH?.Replace("#", ",").Trim();
					}
					return ENGLISH?.Replace("#", ",").Trim() ?? "";
				}
				else if (App.Language == Languages.English)
				{
					if (!string.IsNullOrEmpty(ENGLISH?.Trim()))
					{
						return ENGLISH?.Replace("#", ",").Trim();
					}
					return FRENCH?.Replace("#", ",").Trim() ?? "";
				}
				else
				{
					return "";
				}
			}
		}

		public int LIST_ID { get; set; }

		public DrawingStudy CurrentDrawingStudy
        {
			get
            {
				return this;
            }
        }

		public DrawingStudy ParentDrawingStudy { get; set; }

		public Dictionary<string, List<DrawingStudy>> List { get; set; }

		Xamarin.Forms.FormattedString studyTranslationSpans;

		public Xamarin.Forms.FormattedString StudyTranslationSpans
        {
			// Built once when List is set and then returned as the same object; with a null List a
			// new empty text is returned on every read. For each group key it adds a line break
			// before every group but the first, then a bold 18-point group name, then
			// Utils.LongDash and the group's translations joined by "; ".
			get
            {
                if (List == null)
                {
					return new FormattedString();
                }
                if (studyTranslationSpans != null)
                {
					return studyTranslationSpans;
				}
				studyTranslationSpans = new FormattedString();
                foreach (string group in List.Keys)
                {
                    if (studyTranslationSpans.Spans.Count > 0)
                    {
						studyTranslationSpans.Spans.Add(new Xamarin.Forms.Span
						{
							Text = "\r\n"
						});
					}
					studyTranslationSpans.Spans.Add(new Xamarin.Forms.Span
					{
						Text = group,
						FontAttributes = FontAttributes.Bold,
						TextColor = (Color)Application.Current.Resources["defaultTextColor"],
						FontSize = 18
					});
					string groupitems = "";
					// A translation is skipped when its lowercase text already occurs anywhere in
					// the joined text, so substrings are dropped as well: "to eat", "eat", "drink"
					// join as "to eat; drink".
					foreach (DrawingStudy l in List[group])
                    {
                        if (App.Language == Languages.French)
                        {
							if (!string.IsNullOrEmpty(l.FRENCH) && !groupitems.ToLower().Contains(l.FRENCH.ToLower()))
							{
								groupitems += (!string.IsNullOrEmpty(groupitems) ? "; " : "") + l.FRENCH;
							}
                        } else if (App.Language == Languages.English)
                        {
							if (!string.IsNullOrEmpty(l.ENGLISH) && !groupitems.ToLower().Contains(l.ENGLISH.ToLower()))
							{
								groupitems += (!string.IsNullOrEmpty(groupitems) ? "; " : "") + l.ENGLISH;
							}
						}
                    }

					// When no entry of the group has text in the current language, the other
					// language is used. The dash span is added even if this also yields nothing.
					if (string.IsNullOrEmpty(groupitems))
					{
						foreach (DrawingStudy l in List[group])
						{
							if (App.Language == Languages.English)
							{
								if (!string.IsNullOrEmpty(l.FRENCH) && !groupitems.ToLower().Contains(l.FRENCH.ToLower()))
								{
									groupitems += (!string.IsNullOrEmpty(groupitems) ? "; " : "") + l.FRENCH;
								}
							}
							else if (App.Language == Languages.French)
							{
								if (!string.IsNullOrEmpty(l.ENGLISH) && !groupitems.ToLower().Contains(l.ENGLISH.ToLower()))
								{
									groupitems += (!string.IsNullOrEmpty(groupitems) ? "; " : "") + l.ENGLISH;
								}
							}
						}
					}

					studyTranslationSpans.Spans.Add(new Xamarin.Forms.Span
					{
						Text = " " + Utils.LongDash + " " + groupitems,
						FontAttributes = FontAttributes.Bold,
						TextColor = (Color)Application.Current.Resources["lightTextColor"],
						FontSize = 15
					});
				}

				return studyTranslationSpans;
			}
		}

		public bool Modified { get; set; }

		public Xamarin.Forms.Color WordColor
		{
			// Exclusion wins over traditional, so an excluded traditional entry gets
			// excludedColor.
			get
			{
				if (!INCLUDED)
				{
					return (Xamarin.Forms.Color)Application.Current.Resources["excludedColor"];
				}
				else if (IS_TRADITIONAL)
				{
					return (Xamarin.Forms.Color)Application.Current.Resources["traditionalColor"];
				} else
                {
					return Utils.TintColor;
                }
			}
		}

		public Xamarin.Forms.Color StudyStateColor
        {
			// For included entries only, the checks run in this order: last wrong attempt later
			// than the last right one (orange), more wrong than right drawings (red), level 10 or
			// more with no later wrong attempt (green), then current. DRAWN_WRONG 5 and
			// DRAWN_RIGHT 2 with a later right attempt give red. Other entries keep the list
			// background color.
			get
            {
				Xamarin.Forms.Color color = (Xamarin.Forms.Color)Application.Current.Resources["listViewItemBackgroundColor"];
                if (INCLUDED)
                {
                    if (LAST_DRAWN_WRONG > LAST_DRAWN_RIGHT)
                    {
						color = Xamarin.Forms.Color.Orange;
					}
                    else if (DRAWN_WRONG > DRAWN_RIGHT)
                    {
						color = (Xamarin.Forms.Color)Application.Current.Resources["redTextColor"];
					}
                    else if (DRAWING_LEVEL >= 10 && LAST_DRAWN_WRONG <= LAST_DRAWN_RIGHT)
                    {
						color = (Xamarin.Forms.Color)Application.Current.Resources["greenTextColor"];
					}
                    else if (IsCurrent)
                    {
						color = Utils.TintColor;
                    }
				}
				return color;
			}
        }

		public double StudyStateOpacity
        {
			// Follows the branch order of StudyStateColor. The three colored states use 0.4 in the
			// dark theme and 0.3 otherwise, and the opacity is 0 when IsWordVisible is false.
			get
            {
				double opacity = 0.2;
				
				if (IsWordVisible)
                {
					if (INCLUDED)
                    {
						if (LAST_DRAWN_WRONG > LAST_DRAWN_RIGHT)
                        {
							opacity = (App.IsDarkTheme ? 0.4 : 0.3);
                        }
						else if (DRAWN_WRONG > DRAWN_RIGHT)
                        {
							opacity = (App.IsDarkTheme ? 0.4 : 0.3);
						}
						else if (DRAWING_LEVEL >= 10 && LAST_DRAWN_WRONG <= LAST_DRAWN_RIGHT)
                        {
							opacity = (App.IsDarkTheme ? 0.4 : 0.3);
						}
						else if (IsCurrent)
						{
							opacity = 0.2;
						}
					}
                } else
                {
					opacity = 0;
                }
				return opacity;
			}
        }

		public bool ShowPinyin
        {
			get
            {
				return App.Settings.ShowListPinyin;
            }
        }

		public bool ShowTranslation
        {
			get
            {
				return App.Settings.ShowListTranslation;
            }
        }

		/// <summary>
		/// DRAWING_LEVEL and the other level fields are plain properties with no notification, so
		/// this sends the same notifications as PINYIN_LEVEL after they change.
		/// </summary>
		public void UpdateProgress()
		{
			NotifyPropertyChanged("PINYIN_LEVEL");
			NotifyPropertyChanged("Level");
			NotifyPropertyChanged("PinyinLevel");
			NotifyPropertyChanged("LevelCombined");
			NotifyPropertyChanged("CurrentDrawingStudy");
			NotifyPropertyChanged("IsWordVisible");
			NotifyPropertyChanged("IsPinyinProgressVisible");
		}

        public override bool Equals(object obj)
        {
			if (obj == null)
			{
				return false;
			}
			DrawingStudy e = obj as DrawingStudy;
			if (e == null)
			{
				return false;
			}
			// An entry with a null STUDY_ID is never equal to anything, itself included.
			return this.STUDY_ID?.Equals(e.STUDY_ID) ?? false;
        }

		public int CompareTo(DrawingStudy ds)
		{
			if (ds == null)
			{
				return 1;
			}
			// A null argument sorts before this entry, and a null own STUDY_ID compares as equal
			// to anything.
			return STUDY_ID?.CompareTo(ds.STUDY_ID) ?? 0;
		}

		public override int GetHashCode()
		{
			// Matches Equals by hashing STUDY_ID; a null id falls back to the base hash.
			return STUDY_ID?.GetHashCode() ?? base.GetHashCode();
		}

		public bool Equals(DrawingStudy other)
		{
			if (other == null)
			{
				return false;
			}
			return this.STUDY_ID?.Equals(other.STUDY_ID) ?? false;
		}

		string groupNameError;

		/// <summary>
		/// Buckets the later of the wrong drawing and wrong pinyin times into a "n|label" string,
		/// with n running from 1 for today to 9 for older than last year, so sorting by the string
		/// orders the groups by age. The value is computed on first read and cached, so it does not
		/// move to another group as days pass. Both timestamps at 0 give year 1 and the last group.
		/// </summary>
		public string GroupNameError
        {
            get
            {
                if (groupNameError == null)
                {
					DateTime date = new DateTime(Math.Max(LAST_DRAWN_WRONG, LAST_PINYIN_WRONG));
                    if (date.ToShortDateString() == DateTime.Today.ToShortDateString())
                    {
						groupNameError = "1|" + Localization.Language[App.Language].HistoryGroupToday;
					} else if (DateTime.Now.AddHours((DateTime.Now.Hour + 1) * -1).ToShortDateString() == date.ToShortDateString())
                    {
						groupNameError = "2|" + Localization.Language[App.Language].HistoryGroupYesterday;
					}
                    else if (Utils.DateInsideOneWeek(date, DateTime.Today))
                    {
						groupNameError = "3|" + Localization.Language[App.Language].HistoryGroupThisWeek;
					}
                    else if (Utils.DateInsideOneWeek(date, DateTime.Today.AddDays(-7)))
                    {
						groupNameError = "4|" + Localization.Language[App.Language].HistoryGroupLastWeek;
					} else
                    {
                        if (date.Month == DateTime.Today.Month && date.Year == DateTime.Today.Year)
                        {
							groupNameError = "5|" + Localization.Language[App.Language].HistoryGroupThisMonth;
						} else
                        {
                            // Going back the day of the month plus one reaches the previous month:
                            // on 15 May, 16 days back is 29 April. The year is checked against one
                            // month back.
                            if (date.Month == DateTime.Today.AddDays((DateTime.Today.Day + 1) * -1).Month && date.Year == DateTime.Today.AddMonths(-1).Year)
                            {
								groupNameError = "6|" + Localization.Language[App.Language].HistoryGroupLastMonth;
							} else
                            {
                                if (date.Year == DateTime.Today.Year)
                                {
									groupNameError = "7|" + Localization.Language[App.Language].HistoryGroupThisYear;
								} else
                                {
                                    if (date.Year == DateTime.Today.AddYears(-1).Year)
                                    {
										groupNameError = "8|" + Localization.Language[App.Language].HistoryGroupLastYear;
									} else
                                    {
										groupNameError = "9|" + Localization.Language[App.Language].HistoryGroup2years;
									}
								}
							}
						}
					}
				}
				return groupNameError;
			}
        }

		public string Translations { get; set; } = "";

		public string Pinyin { get; set; } = "";

		/// <summary>
		/// The pinyin shown for the entry: Pinyin, which takes the row's PINYIN1 on first read while
		/// it is empty.
		/// </summary>
		public string PinyinAccents
		{
			get
			{
				if (string.IsNullOrEmpty(Pinyin))
				{
					Pinyin = PINYIN1 ?? "";
				}
				return Pinyin;
			}
		}

		/// <summary>
		/// Overrides the shown pinyin; setting null or "" makes PinyinAccents take PINYIN1 again on
		/// its next read.
		/// </summary>
		public void SetPinyin(string pinyin)
		{
			Pinyin = pinyin;
		}

		public string LISTS { get; set; } = "";

		public string LIST_NAME { get; set; } = "";
	}
}
