namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Stored as short; the values run from 0 (Default) upward in declaration order.
    /// </summary>
    public enum UALExpressionForFormulaTypes : short
    {
        Default,
        Members,
        Levels,
        Dimensions,
        MeasuredValues,
        SubTotals,
        SpannedMembers,
        SpannedValues,
        // metadata (members, levels, dimensions, sets) and filters inserted into a formula
        MetadataUAL,
        Filter
    }
}
