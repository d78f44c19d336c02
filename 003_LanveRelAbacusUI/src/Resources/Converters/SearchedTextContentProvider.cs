/*
 * Turns a piece of text and a search string into a TextBlock in which each case-insensitive match
 * is wrapped in a highlighted Span. ColumnInstance and TableInstance differ only in which static
 * brush fields they take. Those brushes are read from the application resources the first time
 * each kind is constructed. Convert walks the text from left to right, adding plain Runs between
 * matches and styled Spans for the matches themselves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class SearchedTextContentProvider : IMultiValueConverter
    {
        /// <summary>
        /// Both static instances are created when the type initializes, so Application.Current and
        /// its resources must already be available by then.
        /// </summary>
        public static SearchedTextContentProvider ColumnInstance = new SearchedTextContentProvider(ElementTypes.Column);
        public static SearchedTextContentProvider TableInstance = new SearchedTextContentProvider(ElementTypes.Table);
        /// <summary>
        /// Brush caches shared by every instance; the constructor fills each one only while it is
        /// still null.
        /// </summary>
        private static SolidColorBrush _tableHighlightBrush;
        private static SolidColorBrush _columnHighlightBrush;
        private static SolidColorBrush _tableHighlightForegroundBrush;
        private static SolidColorBrush _columnHighlightForegroundBrush;

        public enum ElementTypes
        {
            Table,
            Column
        }

        /// <summary>
        /// The per-instance brushes that Convert applies, copied from the cache for this element
        /// type.
        /// </summary>
        private SolidColorBrush _highlightBrush;
        private SolidColorBrush _highlightForegroundBrush;

        /// <summary>
        /// Table and column use the same two resource keys but separate cache fields.
        /// </summary>
        public SearchedTextContentProvider(ElementTypes eType)
        {
            if (eType == ElementTypes.Table)
            {
                if (_tableHighlightBrush == null)
                {
                    _tableHighlightBrush = Application.Current.Resources["blueset_search_highlight_brush"] as SolidColorBrush;
                }
                if (_tableHighlightForegroundBrush == null)
                {
                    _tableHighlightForegroundBrush = Application.Current.Resources["blueset_search_highlight_foreground_brush"] as SolidColorBrush;
                }
                _highlightForegroundBrush = _tableHighlightForegroundBrush;
                _highlightBrush = _tableHighlightBrush;
            }
            else
            {
                if (_columnHighlightBrush == null)
                {
                    _columnHighlightBrush = Application.Current.Resources["blueset_search_highlight_brush"] as SolidColorBrush;
                }
                if (_columnHighlightForegroundBrush == null)
                {
                    _columnHighlightForegroundBrush = Application.Current.Resources["blueset_search_highlight_foreground_brush"] as SolidColorBrush;
                }
                _highlightForegroundBrush = _columnHighlightForegroundBrush;
                _highlightBrush = _columnHighlightBrush;
            }
        }

        protected SolidColorBrush HighlightBrush
        {
            get
            {
                return _highlightBrush;
            }
        }

        protected SolidColorBrush HighlightForegroundBrush
        {
            get
            {
                return _highlightForegroundBrush;
            }
        }

        /// <summary>
        /// values[0] is the content and values[1] is the searched text. When a search string is
        /// present, the result is built from Inlines instead of Text.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length < 0)
            {
                return null;
            }
            TextBlock tb = new TextBlock() { TextWrapping = TextWrapping.Wrap };
            // allow for one value whereby the last parameter is the highlight value.
            if (values.Length == 1 || values[1] == DependencyProperty.UnsetValue)
            {
                tb.Text = values[0] as string;
                return tb;
            }
            // From here on, values[1] is cast straight to string, so it must be a string or null.
            string searchedText = (string)values[1];
            // A null, empty or whitespace-only search returns the plain text with no highlight.
            // This check also ensures searchedLength is above zero, so the loop below always
            // advances.
            if (string.IsNullOrWhiteSpace(searchedText))
            {
                // most likely no search has been executed, or the search has been cleared, we 
                // should probably make sure no highlight has been applied. 
                if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
                {
                    tb.Text = (string)values[0];
                }
                return tb;
            }

            // A null content becomes empty, which skips the loop and returns an empty TextBlock.
            string content = (string)values[0] ?? string.Empty;
            // poition is the scan cursor and lastPosition is the end bound.
            int poition = 0, lastPosition = content.Length, searchedLength = searchedText.Length, index;

            // Example: content "OrderId" with search "id". IndexOf returns 5, so "Order" is added
            // as a plain run and poition moves to 5. The next pass finds index == 5, adds a
            // highlighted "Id" and moves poition to 7, which ends the loop.
            while (poition < lastPosition)
            {
                // The match ignores case, but the text shown is taken from content, so it keeps
                // its original casing.
                index = content.IndexOf(searchedText, poition, StringComparison.OrdinalIgnoreCase);
                if (index < 0)
                {
                    // Adds whatever text is left after the last match and returns.
                    tb.Inlines.Add(new Run(content.Substring(poition)));
                    return tb; // not found
                }
                if (index > poition) // append before the searched value
                {
                    tb.Inlines.Add(new Run(content.Substring(poition, index - poition)));
                    poition = index;
                }
                else // appened the searched value
                {
                    // Reaching this branch means a match starts exactly at poition.
                    tb.Inlines.Add(new Span(new Run(content.Substring(poition, searchedLength)))
                    {
                        Foreground = HighlightForegroundBrush,
                        Background = HighlightBrush
                    });
                    poition += searchedLength;
                }
            }

            return tb;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
