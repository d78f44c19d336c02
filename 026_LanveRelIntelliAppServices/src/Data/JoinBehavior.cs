namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// Values for how new and existing data are combined.
    /// </summary>
    public enum JoinBehavior
    {
        IgnoreNew, IgnoreExisting, Intersect, Union, Exclude
    }
}
