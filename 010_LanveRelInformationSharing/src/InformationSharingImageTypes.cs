namespace LanveRel.InformationSharing
{
    /// <summary>
    /// The values are explicit and not contiguous, so each name keeps its byte regardless of order.
    /// </summary>
    public enum InformationSharingImageTypes : byte
    {
        ParameterLarge = 6,
        ParameterSmall = 7,
        ActionLarge = 9,
        ActionSmall = 10
    }
}
