namespace LanveRel.GridServices
{
    public enum MemberRangeChange
    {
        PotentialChildren = 0,
        IsVisible = 1,
        IsAggregate = 2,
        Formatting = 3,
        /// <summary>
        /// All is 100, a separate value rather than a union of the others; this is not a flags
        /// enum.
        /// </summary>
        All = 100,
        // Name 010 uses when a total (aggregation) is removed.
        Aggregation = IsAggregate
    }
}
