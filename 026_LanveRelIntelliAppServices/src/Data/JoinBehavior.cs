namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// Values for how new and existing data are combined.
    /// </summary>
    public enum JoinBehavior
    {
        IgnoreNew, IgnoreExisting, Intersect, Union, Exclude,
        // No join: sets of one dimension are not merged (010 CombineTuples); Advanced is 023's
        // filter update (own values).
        None, Advanced,
        // Names other parts use for the values above.
        Ignore = IgnoreNew, Overwrite = IgnoreExisting, Default = IgnoreExisting, Intersection = Intersect, Or = Union
    }
}
