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
        // Modes 001's migrators give the service selectors and charts.
        Panel = 5, Include, AutomaticNetOrSingleCategory = 8, AutomaticNetOrSingleCat_Net, AutomaticNetOrAll,
    }
}
