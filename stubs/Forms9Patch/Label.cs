// Stand-in for Forms9Patch's Label (Forms9Patch), which no registry here serves: a Xamarin.Forms
// Label with the HtmlText, Lines, AutoFit and MinFontSize properties the app sets. HtmlText shows
// its markup as plain text: tags are stripped, <br> and </p> become line breaks, entities are
// decoded, and the result is written to Text.
using System.Net;
using System.Text.RegularExpressions;

namespace Forms9Patch
{
    public class Label : Xamarin.Forms.Label
    {
        public static readonly Xamarin.Forms.BindableProperty HtmlTextProperty = Xamarin.Forms.BindableProperty.Create(
            nameof(HtmlText), typeof(string), typeof(Label), null,
            propertyChanged: (bindable, oldValue, newValue) => ((Label)bindable).Text = StripHtml((string)newValue));

        public static readonly Xamarin.Forms.BindableProperty LinesProperty = Xamarin.Forms.BindableProperty.Create(
            nameof(Lines), typeof(int), typeof(Label), 0);

        public static readonly Xamarin.Forms.BindableProperty AutoFitProperty = Xamarin.Forms.BindableProperty.Create(
            nameof(AutoFit), typeof(AutoFit), typeof(Label), AutoFit.None);

        public static readonly Xamarin.Forms.BindableProperty MinFontSizeProperty = Xamarin.Forms.BindableProperty.Create(
            nameof(MinFontSize), typeof(double), typeof(Label), -1.0);

        static readonly Regex LineBreakTags = new Regex(@"<\s*br\s*/?\s*>|<\s*/\s*p\s*>", RegexOptions.IgnoreCase);
        static readonly Regex Tags = new Regex(@"<[^>]*>");

        /// <summary>
        /// Markup to display. Setting it replaces Text with the markup's plain text.
        /// </summary>
        public string HtmlText
        {
            get { return (string)GetValue(HtmlTextProperty); }
            set { SetValue(HtmlTextProperty, value); }
        }

        /// <summary>
        /// Maximum number of lines (0: no limit).
        /// </summary>
        public int Lines
        {
            get { return (int)GetValue(LinesProperty); }
            set { SetValue(LinesProperty, value); }
        }

        public AutoFit AutoFit
        {
            get { return (AutoFit)GetValue(AutoFitProperty); }
            set { SetValue(AutoFitProperty, value); }
        }

        /// <summary>
        /// Smallest font size auto-fitting may shrink to.
        /// </summary>
        public double MinFontSize
        {
            get { return (double)GetValue(MinFontSizeProperty); }
            set { SetValue(MinFontSizeProperty, value); }
        }

        static string StripHtml(string html)
        {
            if (html == null)
                return null;
            var text = LineBreakTags.Replace(html, "\n");
            text = Tags.Replace(text, string.Empty);
            return WebUtility.HtmlDecode(text);
        }
    }
}
