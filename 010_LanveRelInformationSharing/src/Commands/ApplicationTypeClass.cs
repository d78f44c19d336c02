namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Appearance keys of the date combo widget that the switch-to-date commands create
    /// (DateComboBoxView appearances, matching DateComboType): Controls is the single date
    /// picker, Graphs the date range picker.
    /// </summary>
    public enum ApplicationTypeClass
    {
        Controls = 1,
        Graphs = 2
    }
}
