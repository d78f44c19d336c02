namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// Values for when a selection is applied.
    /// </summary>
    public enum SelectionBehavior
    {
        None, Always, EmptyIntersection, AnyChange, AlwaysNull
    }
}
