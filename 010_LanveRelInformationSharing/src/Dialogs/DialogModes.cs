/*
 * Modes a dialog can open in, stored as short values 0 to 5.
 */
namespace LanveRel.InformationSharing.Dialogs
{
    public enum DialogModes : short
    {
        None = 0,
        Members = 1,
        Measures = 2,
        Fields = 3,
        Values = 4,
        Custom = 5
    }
}
