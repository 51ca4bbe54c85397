#pragma warning disable 1591

namespace Chinese.Parts.CharacterDrawing.Views {
	[Xamarin.Forms.Xaml.XamlFilePathAttribute ("/Users/Ixbelio/Programmation/Xamarin/Chinese/Chinese/Parts/CharacterDrawing/Views/WordDetailsView.xaml")]
	public partial class WordDetailsView : global::Chinese.Parts.CharacterDrawing.Views.MainContentPage {
		/// <summary>
		/// Holds no state: every member is a pure static function of the entry passed in, so calls
		/// can happen in any order and from any of the repeated groups without affecting one
		/// another.
		/// </summary>
		private static class EntryBindings {
			/// <summary>
			/// The tuple's second item separates a missing entry from a real value. For a null
			/// entry the result is default, which is (CornerRadius with all corners 0, false). For
			/// an entry whose corners really are 0, the result is (the same radius, true), so
			/// callers must check the flag rather than the value.
			/// </summary>
			internal static global::System.ValueTuple<global::Xamarin.Forms.CornerRadius, bool> GetCornerRadius1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<global::Xamarin.Forms.CornerRadius, bool>);
				return (entry.CornerRadius, true);
			}
			/// <summary>
			/// Returns the entry unchanged, including null, so a caller gets the object that owns
			/// CornerRadius. CornerRadius has no matching setter here, so this property can only be
			/// read through these functions.
			/// </summary>
			internal static object CornerRadiusSource1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			internal static global::System.ValueTuple<global::Xamarin.Forms.Thickness, bool> GetItemMargin1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<global::Xamarin.Forms.Thickness, bool>);
				return (entry.ItemMargin, true);
			}
			/// <summary>
			/// Writes back only when an entry exists; with a null entry the value is silently
			/// dropped rather than throwing, and no flag reports that nothing was stored.
			/// </summary>
			internal static void SetItemMargin1 (global::Chinese.Parts.Classes.DictionaryEntry entry, global::Xamarin.Forms.Thickness value) {
				if (entry != null)
					entry.ItemMargin = value;
			}
			internal static object ItemMarginSource1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			internal static global::System.ValueTuple<global::Xamarin.Forms.Color, bool> GetBackgroundColor1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<global::Xamarin.Forms.Color, bool>);
				return (entry.BackgroundColor, true);
			}
			/// <summary>
			/// BackgroundColor is one of the few properties here with both getter and setter, so
			/// the entry's color can be changed as well as read through these functions.
			/// </summary>
			internal static void SetBackgroundColor1 (global::Chinese.Parts.Classes.DictionaryEntry entry, global::Xamarin.Forms.Color value) {
				if (entry != null)
					entry.BackgroundColor = value;
			}
			internal static object BackgroundColorSource1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			/// <summary>
			/// Reads the uppercase FAVORITE member. With a null entry this returns (false, false),
			/// which differs from a real non-favorite entry only in the second item, (false, true).
			/// </summary>
			internal static global::System.ValueTuple<bool, bool> GetFavorite1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<bool, bool>);
				return (entry.FAVORITE, true);
			}
			/// <summary>
			/// Paired with GetFavorite1, this lets the favorite flag be written back onto the
			/// entry; a null entry ignores the write.
			/// </summary>
			internal static void SetFavorite1 (global::Chinese.Parts.Classes.DictionaryEntry entry, bool value) {
				if (entry != null)
					entry.FAVORITE = value;
			}
			internal static object FavoriteSource1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			/// <summary>
			/// FormattedString is a reference type, so the null-entry result is (null, false),
			/// while a present entry whose spans are null gives (null, true).
			/// </summary>
			internal static global::System.ValueTuple<global::Xamarin.Forms.FormattedString, bool> GetSimplifiedTraditionalSpans1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<global::Xamarin.Forms.FormattedString, bool>);
				return (entry.SimplifiedTraditionalSpans, true);
			}
			/// <summary>
			/// The HTML definition is returned as the entry stores it. Like the spans getter, it
			/// has no setter and no source function.
			/// </summary>
			internal static global::System.ValueTuple<string, bool> GetHtmlDefinition1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<string, bool>);
				return (entry.HtmlDefinition, true);
			}
			/// <summary>
			/// Level is a double with no setter. A null entry yields (0.0, false), and an entry at
			/// level 0 yields (0.0, true), so a zero level is told apart only by the flag.
			/// </summary>
			internal static global::System.ValueTuple<double, bool> GetLevel1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<double, bool>);
				return (entry.Level, true);
			}
			internal static object LevelSource1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			/// <summary>
			/// Read-only, like CornerRadius. A null entry gives default(Color) with a false flag.
			/// </summary>
			internal static global::System.ValueTuple<global::Xamarin.Forms.Color, bool> GetProgressColor1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<global::Xamarin.Forms.Color, bool>);
				return (entry.ProgressColor, true);
			}
			internal static object ProgressColorSource1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			/// <summary>
			/// Word and pinyin opacity are read-only doubles and follow the same null rule as
			/// Level.
			/// </summary>
			internal static global::System.ValueTuple<double, bool> GetWordProgressOpacity1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<double, bool>);
				return (entry.WordProgressOpacity, true);
			}
			internal static object WordProgressOpacitySource1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			/// <summary>
			/// PinyinLevel is read separately from Level, so the two levels can differ for one
			/// entry.
			/// </summary>
			internal static global::System.ValueTuple<double, bool> GetPinyinLevel1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<double, bool>);
				return (entry.PinyinLevel, true);
			}
			internal static object PinyinLevelSource1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			internal static global::System.ValueTuple<double, bool> GetPinyinProgressOpacity1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<double, bool>);
				return (entry.PinyinProgressOpacity, true);
			}
			internal static object PinyinProgressOpacitySource1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			/// <summary>
			/// The bottom-separator visibility can be both read and written. Its getter, setter and
			/// source function appear in three numbered groups.
			/// </summary>
			internal static global::System.ValueTuple<bool, bool> GetBottomSeparatorVisible1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<bool, bool>);
				return (entry.IsBottomSeparatorVisible, true);
			}
			internal static void SetBottomSeparatorVisible1 (global::Chinese.Parts.Classes.DictionaryEntry entry, bool value) {
				if (entry != null)
					entry.IsBottomSeparatorVisible = value;
			}
			internal static object BottomSeparatorVisibleSource1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			/// <summary>
			/// Reads and writes the same IsBottomSeparatorVisible member as the functions numbered
			/// 1. Changing the separator rule means editing every numbered copy, or the copies will
			/// disagree.
			/// </summary>
			internal static global::System.ValueTuple<bool, bool> GetBottomSeparatorVisible2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<bool, bool>);
				return (entry.IsBottomSeparatorVisible, true);
			}
			internal static void SetBottomSeparatorVisible2 (global::Chinese.Parts.Classes.DictionaryEntry entry, bool value) {
				if (entry != null)
					entry.IsBottomSeparatorVisible = value;
			}
			internal static object BottomSeparatorVisibleSource2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			/// <summary>
			/// The functions numbered 2 repeat the first group property for property, from
			/// CornerRadius through PinyinProgressOpacity, with identical null handling. An edit to
			/// one group does not carry over to the other.
			/// </summary>
			internal static global::System.ValueTuple<global::Xamarin.Forms.CornerRadius, bool> GetCornerRadius2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<global::Xamarin.Forms.CornerRadius, bool>);
				return (entry.CornerRadius, true);
			}
			internal static object CornerRadiusSource2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			internal static global::System.ValueTuple<global::Xamarin.Forms.Thickness, bool> GetItemMargin2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<global::Xamarin.Forms.Thickness, bool>);
				return (entry.ItemMargin, true);
			}
			internal static void SetItemMargin2 (global::Chinese.Parts.Classes.DictionaryEntry entry, global::Xamarin.Forms.Thickness value) {
				if (entry != null)
					entry.ItemMargin = value;
			}
			internal static object ItemMarginSource2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			internal static global::System.ValueTuple<global::Xamarin.Forms.Color, bool> GetBackgroundColor2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<global::Xamarin.Forms.Color, bool>);
				return (entry.BackgroundColor, true);
			}
			internal static void SetBackgroundColor2 (global::Chinese.Parts.Classes.DictionaryEntry entry, global::Xamarin.Forms.Color value) {
				if (entry != null)
					entry.BackgroundColor = value;
			}
			internal static object BackgroundColorSource2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			internal static global::System.ValueTuple<bool, bool> GetFavorite2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<bool, bool>);
				return (entry.FAVORITE, true);
			}
			internal static void SetFavorite2 (global::Chinese.Parts.Classes.DictionaryEntry entry, bool value) {
				if (entry != null)
					entry.FAVORITE = value;
			}
			internal static object FavoriteSource2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			/// <summary>
			/// Same null rule as GetSimplifiedTraditionalSpans1: (null, false) without an entry.
			/// </summary>
			internal static global::System.ValueTuple<global::Xamarin.Forms.FormattedString, bool> GetSimplifiedTraditionalSpans2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<global::Xamarin.Forms.FormattedString, bool>);
				return (entry.SimplifiedTraditionalSpans, true);
			}
			internal static global::System.ValueTuple<string, bool> GetHtmlDefinition2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<string, bool>);
				return (entry.HtmlDefinition, true);
			}
			internal static global::System.ValueTuple<double, bool> GetLevel2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<double, bool>);
				return (entry.Level, true);
			}
			internal static object LevelSource2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			internal static global::System.ValueTuple<global::Xamarin.Forms.Color, bool> GetProgressColor2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<global::Xamarin.Forms.Color, bool>);
				return (entry.ProgressColor, true);
			}
			internal static object ProgressColorSource2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			internal static global::System.ValueTuple<double, bool> GetWordProgressOpacity2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<double, bool>);
				return (entry.WordProgressOpacity, true);
			}
			internal static object WordProgressOpacitySource2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			/// <summary>
			/// Matches GetPinyinLevel1; the suffix only keeps each copy's name distinct.
			/// </summary>
			internal static global::System.ValueTuple<double, bool> GetPinyinLevel2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<double, bool>);
				return (entry.PinyinLevel, true);
			}
			internal static object PinyinLevelSource2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			internal static global::System.ValueTuple<double, bool> GetPinyinProgressOpacity2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<double, bool>);
				return (entry.PinyinProgressOpacity, true);
			}
			internal static object PinyinProgressOpacitySource2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			/// <summary>
			/// A third copy of the separator trio. Writes through any of the three setters land on
			/// the same entry member, so the last write wins.
			/// </summary>
			internal static global::System.ValueTuple<bool, bool> GetBottomSeparatorVisible3 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<bool, bool>);
				return (entry.IsBottomSeparatorVisible, true);
			}
			internal static void SetBottomSeparatorVisible3 (global::Chinese.Parts.Classes.DictionaryEntry entry, bool value) {
				if (entry != null)
					entry.IsBottomSeparatorVisible = value;
			}
			internal static object BottomSeparatorVisibleSource3 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			/// <summary>
			/// IsTablet is read-only here. With a null entry it reports (false, false), the same
			/// value as a non-tablet entry, so only the flag shows that no entry was present.
			/// </summary>
			internal static global::System.ValueTuple<bool, bool> GetIsTablet1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<bool, bool>);
				return (entry.IsTablet, true);
			}
			internal static object IsTabletSource1 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
			/// <summary>
			/// Second, identical IsTablet reader. Its source function below also returns the entry
			/// unchanged, null included.
			/// </summary>
			internal static global::System.ValueTuple<bool, bool> GetIsTablet2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				if (entry == null)
					return default (global::System.ValueTuple<bool, bool>);
				return (entry.IsTablet, true);
			}
			internal static object IsTabletSource2 (global::Chinese.Parts.Classes.DictionaryEntry entry) {
				return entry;
			}
		}
	}
}
#pragma warning restore 1591
