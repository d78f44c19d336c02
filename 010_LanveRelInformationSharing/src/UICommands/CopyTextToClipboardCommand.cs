/*
 * Puts the text form of its parameter on the clipboard. The handlers are attached in the
 * constructor after a null base callback. CanExecuteCore enables the command only for a non-null
 * parameter, which ExecutionBodyCore relies on when it calls ToString.
 */
using Prism.Runtime.Base.ObjectModel;
using System.Windows;
namespace LanveRel.InformationSharing.UICommands
{
    /// <summary>
    /// Copies a text to clipboard
    /// </summary>
    public class CopyTextToClipboardCommand : UICommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CopyTextToClipboardCommand"/> class.
        /// </summary>
        public CopyTextToClipboardCommand()
            : base((Prism.Runtime.Base.GenericArgReturnCallback<object, object>)null)
        {
            ExecuteHandler = ExecutionBodyCore;
            CanExecuteHandler = CanExecuteCore;

            Caption = Resources.WpfTooltulItems.CopyTextToClipboardCaption;
            Tooltip = Resources.WpfTooltulItems.CopyTextToClipboardTooltip;
        }

        private bool CanExecuteCore(object o)
        {
            return o != null;
        }

        private object ExecutionBodyCore(object o)
        {
            // Always returns null; the command has no result value.
            Clipboard.SetText(o.ToString());
            return null;
        }
    }
}
