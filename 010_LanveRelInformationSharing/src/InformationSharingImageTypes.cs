namespace LanveRel.InformationSharing
{
    /// <summary>
    /// Each value is the index of its image in InformationSharingImages' list.
    /// </summary>
    public enum InformationSharingImageTypes : byte
    {
        ParameterLarge = 0,
        ParameterSmall = 1,
        ActionLarge = 2,
        ActionSmall = 3
    }
}
