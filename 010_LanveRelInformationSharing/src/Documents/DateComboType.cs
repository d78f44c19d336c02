namespace LanveRel.InformationSharing.Documents
{
    public enum DateComboType
    {
        /// <summary>
        /// Values start at 1, so 0 is not a defined combo type.
        /// </summary>
        SingleMonth = 1,
        RangeMonth = 2,
        // Names 001's date combo migrator uses.
        Single = SingleMonth,
        Range = RangeMonth
    }
}
