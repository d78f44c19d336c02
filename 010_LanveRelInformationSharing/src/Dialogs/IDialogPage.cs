/*
 * Dialog page that reports its caption and whether it was modified.
 */
namespace LanveRel.InformationSharing.Dialogs
{
    public interface IDialogPage
    {
        bool IsModified { get; }

        string Caption { get; }
    }
}
