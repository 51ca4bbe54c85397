/*
 * Label subclass holding text-highlighting and selection state, with callback slots for search,
 * highlight and reload actions. IsHighlighted is derived from HighlightedCount, which counts
 * occurrences of HighlightedText in the label's content.
 */
using Chinese.Parts.Classes;
using Chinese.Proxy;
using System;
using System.Collections.Concurrent;
using System.Linq;
using Xamarin.Forms;

namespace Chinese
{
    public class CustomLabel : Label
    {
        public System.Action<string>? SearchSelectedText { get; set; }
        public System.Action<string>? HighlightText { get; set; }

        public System.Action<int>? HighlightSelectedText { get; set; }
        public bool IsSelectionHighlighted { get; set; }

        public bool IsHighlighted { get => HighlightedCount > 0; }
        public bool CanHighlightText { get;set; }
        public string HighlightedText { get; set; }

        /// <summary>
        /// Counts matches of HighlightedText by searching Text when it is non-null, and otherwise
        /// by summing over each span of FormattedText, where a span with null Text adds 0. A null,
        /// empty or whitespace-only HighlightedText gives 0. The emptiness test trims, but the
        /// search uses HighlightedText as stored, spaces included.
        /// </summary>
        public int HighlightedCount
        {
            get
            {
                int count = 0;
                if (!string.IsNullOrEmpty(HighlightedText?.Trim()))
                {
                    if (Text != null)
                    {
                        var indexes = Text.AllIndexesOf(HighlightedText);
                        count = indexes?.Count() ?? 0;
                    }
                    else if (FormattedText?.Spans?.Count > 0)
                    {
                        foreach (var span in FormattedText.Spans)
                            count += span.Text?.AllIndexesOf(HighlightedText)?.Count() ?? 0;
                    }
                }
                return count;
            }
        }

        public string BlockedString { get; set; }

        public bool Justified { get; set; }
        public bool Characters { get; set; }
        public System.Action? Reload { get; set; }

        public CustomLabel()
        {
            this.Margin = new Thickness(0);
        }
    }
}
