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
        HeaderRanges,
        // 010's grid selection modes (own values; the click-cycle steps are bits that 010 combines).
        None = Default,
        SelectLevel = HeaderRanges + 1, SlicerSelect, SlicerAxisSelect, MemberRange, ValueRange, Cell, HierarchyRange,
        Spanned, DimensionPattern, SlicerTotal, SpannedRow,
        Second = 0x100, Third = 0x200, Fourth = 0x400, Sixth = 0x1000
    }
}
