namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// Values for what a selection starts with.
    /// </summary>
    public enum SelectionMode
    {
        None,
        Empty,
        All,
        FirstMember,
        LastMember,
        // Names 010 uses for the auto-selection modes above.
        Total = All,
        First = FirstMember,
        Last = LastMember,
        // The list widgets' stored default (Settings__Widgets__List): a new list starts with no
        // automatic selection, as MembersListDocument sets it.
        Points = None,
        // Modes 001's migrators give the service selectors and charts.
        Panel = 5, Include, MultipleSelecteion, AutomaticNetOrSingleCategory, AutomaticNetOrSingleCat_Net, AutomaticNetOrAll,
        SelectAll = All
    }
}
