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
        LastMember
    }
}
