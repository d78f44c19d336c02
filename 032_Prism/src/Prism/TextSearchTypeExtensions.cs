/*
 * Gives each TextSearchType a label for display and the test it applies to a term and an item.
 * Both switches cover the same eight members, and each negated test mirrors its positive one.
 */
using System;

namespace Prism {
    
    public static class TextSearchTypeExtensions
    {
        /// <summary>
        /// A value outside the eight cases gives an empty label.
        /// </summary>
        public static string GetDisplayString(this TextSearchType searchType) {
            switch (searchType) {
                case TextSearchType.Contains:
                    return "Contains";
                case TextSearchType.EndsWith:
                    return "Ends With";
                case TextSearchType.Equals:
                    return "Equals";
                case TextSearchType.NContains:
                    return "Doesn't Contain";
                case TextSearchType.NEndsWith:
                    return "Doesn't End With";
                case TextSearchType.NEquals:
                    return "Not Equal";
                case TextSearchType.NStartWith:
                    return "Doesn't Start With";
                case TextSearchType.StartsWith:
                    return "Starts With";
                default:
                    return string.Empty;
            }
        }
        
        /// <summary>
        /// Matching is ordinal and ignores case. Negated types return the opposite of their
        /// positive form. An unknown type never matches. A null item throws.
        /// </summary>
        public static bool IsValid(this TextSearchType t, string term, string item) {
            switch (t) {
                case TextSearchType.Contains:
                    // An empty term is found at index 0, so it matches every item; with term "ab",
                    // the item "xAbY" gives true.
                    return item.IndexOf(term, StringComparison.OrdinalIgnoreCase) > -1;
                case TextSearchType.StartsWith:
                    // StartsWith and EndsWith are also true for an empty term, which makes
                    // NStartWith and NEndsWith false for any item.
                    return item.StartsWith(term, StringComparison.OrdinalIgnoreCase);
                case TextSearchType.EndsWith:
                    return item.EndsWith(term, StringComparison.OrdinalIgnoreCase);
                case TextSearchType.Equals:
                    // A null term gives false here and true for NEquals, whereas the other cases
                    // throw on a null term.
                    return item.Equals(term, StringComparison.OrdinalIgnoreCase);
                case TextSearchType.NContains:
                    // An empty term is never absent, so NContains with an empty term rejects every
                    // item.
                    return item.IndexOf(term, StringComparison.OrdinalIgnoreCase) < 0;
                case TextSearchType.NEndsWith:
                    return !item.EndsWith(term, StringComparison.OrdinalIgnoreCase);
                case TextSearchType.NEquals:
                    return !item.Equals(term, StringComparison.OrdinalIgnoreCase);
                case TextSearchType.NStartWith:
                    return !item.StartsWith(term, StringComparison.OrdinalIgnoreCase);
                default:
                    return false;
            }
        }
    }
}
