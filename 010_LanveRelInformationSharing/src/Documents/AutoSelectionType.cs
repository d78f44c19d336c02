namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// Represent an auto-selection modes.
    /// The auto-selection determines which members will be auto-seleted when no one is selected.
    /// </summary>
    public enum AutoSelectionType
    {
        /// <summary>
        /// No auto-selection will be implemented.
        /// </summary>
        None,

        /// <summary>
        /// Auto-selection will be based on the first member.
        /// </summary>
        FirstMember,

        /// <summary>
        /// Auto-selection will be based on the last member.
        /// </summary>
        LastMember
    }
}
