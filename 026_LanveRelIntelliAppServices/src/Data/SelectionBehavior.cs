namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// Values for when a selection is applied.
    /// </summary>
    public enum SelectionBehavior
    {
        None, Always, EmptyIntersection, AnyChange, AlwaysNull,
        // Behaviours 001's migrators give the service selectors and charts.
        Panel, OnQueryExecution, Member, All, AutoselectSingleCategory, Nothing
    }
}
