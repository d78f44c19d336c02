namespace LanveRel.GridServices
{
    public enum RangeSelectionMode
    {
        //none
        Default,

        //horizontal axis
        SpannedMembersOnly,
        /// <summary>
        /// Members grouped under the horizontal axis comment.
        /// </summary>
        SpannedValuesOnly,
        MembersAndSpannedValues,
        MembersAndSpannedMember,
        MembersSpannedMembersAndValues,
        SpannedMembersSpannedValues,
	

        //vertical axis
        SpecificMembersOnly,
        /// <summary>
        /// Members grouped under the vertical axis comment.
        /// </summary>
        SpecificValuesOnly,
        SpecificMembersSpecificValues,
        HeaderRanges
    }
}
