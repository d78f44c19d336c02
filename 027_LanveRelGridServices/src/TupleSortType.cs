/*
 * Seven distinct sort kinds: None, plus ascending and descending time, numeric and text. Every
 * later name is an alias sharing one of those values, so a switch may list only one name per
 * value, and ToString may return either name for an aliased value.
 */
namespace LanveRel.GridServices
{
    public enum TupleSortType
    {
        None,
        Time,
        TimeDescending,
        Numeric,
        NumericDescending,
        Text,
        TextDescending,
        // other names of the sorts above (FieldRange/MemberRange.GetSortType)
        TemporalAscending = Time,
        TemporalDescending = TimeDescending,
        NumericAscending = Numeric,
        TextualAscending = Text,
        TextualDescending = TextDescending,
        /// <summary>
        /// Ascending and Descending are numeric sorts, not text or time.
        /// </summary>
        Ascending = Numeric,
        Descending = NumericDescending,
        // Names 010 uses (grid view sort menu, sort commands).
        NoSorting = None,
        Number = Numeric, NumberDescending = NumericDescending, ExplicitAscendingNumeric = Numeric, ExplicitDescendingNumeric = NumericDescending,
        /// <summary>
        /// ImplicitAscending sorts by time, ExplicitAscending by text and ExplicitAscendingNumeric
        /// by number.
        /// </summary>
        Date = Time, DateDescending = TimeDescending, ImplicitAscending = Time, ImplicitDescending = TimeDescending,
        Alphabetical = Text, AlphabeticalDescending = TextDescending, ExplicitAscending = Text, ExplicitDescending = TextDescending,
        // Names 001's migrators use.
        NoSort = None, AlphaDescending = TextDescending, AscendingTemporal = Time, DescendingTemporal = TimeDescending
    }
}
