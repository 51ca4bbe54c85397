/*
 * Holds the display settings for one row of a reference table. Each of eight columns has a text,
 * optional formatted spans, a colour, a font family, a font size and an alignment. The colour and
 * size defaults come from the running application's resources and the platform's named sizes, and
 * they are looked up again for every new instance. The computed Value joins only the plain texts,
 * so a search sees neither spans nor styling.
 */
using Xamarin.Forms;

namespace Chinese.Parts.Reference.Classes
{
    /// <summary>
    /// Plain data holder for one reference-table row: a header plus eight columns that each repeat
    /// the same six settings, and a ninth text-only column. Each column's text, colour and font
    /// size are set when the object is built, so the app resources must already be loaded.
    /// </summary>
    public class TableRow
    {
        /// <summary>
        /// The empty-string defaults keep null out of Value. With only RowHeader "A" and Column1
        /// "B" set, Value is "A B" followed by eight spaces, one for each remaining empty column.
        /// </summary>
        public string RowHeader { get; set; } = "";
        public string Column1 { get; set; } = "";
        /// <summary>
        /// There is no initializer, so Spans1 is null until assigned, and any text held in spans
        /// never reaches Value.
        /// </summary>
        public FormattedString Spans1 { get; set;  }
        /// <summary>
        /// The indexer result is unboxed to Color, so the defaultTextColor resource must exist and
        /// hold a Color, or building the row throws. Each of the eight colour initializers repeats
        /// this lookup.
        /// </summary>
        public Color TextColor1 { get; set; } = (Color)Application.Current.Resources["defaultTextColor"];
        public string FontFamily1 { get; set; } = "";
        /// <summary>
        /// The platform is asked for the default Label size for each column of each new row. All
        /// eight sizes start equal, but each can be changed on its own.
        /// </summary>
        public double FontSize1 { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        /// <summary>
        /// Without an initializer this takes the enum's zero value, TextAlignment.Start.
        /// </summary>
        public TextAlignment TextAlignment1 { get; set; }
        /// <summary>
        /// Columns 2 to 8 repeat column 1's six settings, and the number suffix ties each setting
        /// to its column.
        /// </summary>
        public string Column2 { get; set; } = "";
        public FormattedString Spans2 { get; set; }
        public Color TextColor2 { get; set; } = (Color)Application.Current.Resources["defaultTextColor"];
        public string FontFamily2 { get; set; } = "";
        public double FontSize2 { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        public TextAlignment TextAlignment2 { get; set; }
        public string Column3 { get; set; } = "";
        public FormattedString Spans3 { get; set; }
        public Color TextColor3 { get; set; } = (Color)Application.Current.Resources["defaultTextColor"];
        public string FontFamily3 { get; set; } = "";
        public double FontSize3 { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        public TextAlignment TextAlignment3 { get; set; }
        public string Column4 { get; set; } = "";
        public FormattedString Spans4 { get; set; }
        public Color TextColor4 { get; set; } = (Color)Application.Current.Resources["defaultTextColor"];
        public string FontFamily4 { get; set; } = "";
        public double FontSize4 { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        public TextAlignment TextAlignment4 { get; set; }
        public string Column5 { get; set; } = "";
        public FormattedString Spans5 { get; set; }
        public Color TextColor5 { get; set; } = (Color)Application.Current.Resources["defaultTextColor"];
        public string FontFamily5 { get; set; } = "";
        public double FontSize5 { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        public TextAlignment TextAlignment5 { get; set; }
        public string Column6 { get; set; } = "";
        public FormattedString Spans6 { get; set; }
        public Color TextColor6 { get; set; } = (Color)Application.Current.Resources["defaultTextColor"];
        public string FontFamily6 { get; set; } = "";
        public double FontSize6 { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        public TextAlignment TextAlignment6 { get; set; }
        public string Column7 { get; set; } = "";
        public FormattedString Spans7 { get; set; }
        public Color TextColor7 { get; set; } = (Color)Application.Current.Resources["defaultTextColor"];
        public string FontFamily7 { get; set; } = "";
        public double FontSize7 { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        public TextAlignment TextAlignment7 { get; set; }
        public string Column8 { get; set; } = "";
        /// <summary>
        /// Like the other seven span properties, this one is left out of Value.
        /// </summary>
        public FormattedString Spans8 { get; set; }
        public Color TextColor8 { get; set; } = (Color)Application.Current.Resources["defaultTextColor"];
        public string FontFamily8 { get; set; } = "";
        public double FontSize8 { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        public TextAlignment TextAlignment8 { get; set; }
        /// <summary>
        /// Ninth final of the pinyin chart with nine finals (table III); text only.
        /// </summary>
        public string Column9 { get; set; } = "";

        /// <summary>
        /// The row's texts joined by spaces, which a search matches against.
        /// </summary>
        public string Value => string.Join(" ", RowHeader, Column1, Column2, Column3, Column4, Column5, Column6, Column7, Column8, Column9);
    }
}
