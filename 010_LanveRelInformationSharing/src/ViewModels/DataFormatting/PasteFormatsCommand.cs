namespace LanveRel.InformationSharing.ViewModels.DataFormatting {
    using LanveRel.InformationSourceManager.DataFormatting;
    using Prism.Runtime.AES.Managers.Clipboard;
    using Prism.Runtime.Base.ObjectModel;
    using System;

    using DBF = LanveRel.InformationSharing.Resources.DBF;

    // Represents a command that pastes a cut or copied formatting from Clipboard to the first selected formatting category.
    public class PasteFormatsCommand : UICommand {
        // Static fields -------------------------------------------------
        // Represents the Type.AssemblyQualifiedName of the formatting categories so copy/paste  formatting only within the same class type
        private static readonly string formatsType = typeof(VisualFormats).AssemblyQualifiedName;

        // Constructors and Destructor ------------------------------------
        /// <summary>
        /// Initializes a new instance of the PasteFormatsCommand class.
        /// </summary>
        public PasteFormatsCommand() : base((Prism.Runtime.Base.GenericArgReturnCallback<object, object>)null) {
            this.ExecuteHandler = this.ExecutionBodyCore;
            this.CanExecuteHandler = this.CanExecuteCore;

            this.Caption = DBF.MetadataMenu_PasteFormats;
            this.Tooltip = DBF.MetadataMenu_PasteFormatsTooltip;
        }

        // Private Methods -----------------------------------------------
        private bool CanExecuteCore(Object o) {
            // Paste is offered only when the clipboard holds data whose recorded type name matches
            // VisualFormats exactly, so content copied from another formatting class is never
            // pasted here.
            return o is VisualFormats && AESClipboard.Instance.HasData && AESClipboard.Instance.DataType == formatsType;
        }

        private object ExecutionBodyCore(object o) {
            VisualFormats formats;
            // Peek reads the clipboard without clearing it, so the same formats can be pasted into
            // several targets. When Peek returns false, nothing is added and the command still
            // returns null.
            if (AESClipboard.Instance.Peek(out formats))
                ((VisualFormats)o).AddRange(formats);

            return null;
        }
    };

    // Represents a command that copies formattings to Clipboard (as a single node)
    public class CopyFormatsCommand : UICommand {
        // Constructors and Destructor ------------------------------------
        /// <summary>
        /// Initializes a new instance of the CopyFormatsCommand class.
        /// </summary>
        public CopyFormatsCommand() : base((Prism.Runtime.Base.GenericArgReturnCallback<object, object>)null) {
            this.ExecuteHandler = this.ExecutionBodyCore;
            this.CanExecuteHandler = this.CanExecuteCore;

            this.Caption = DBF.MetadataMenu_CopyFormats;
            this.Tooltip = DBF.MetadataMenu_CopyFormatsTooltip;
        }

        // Private Methods -----------------------------------------------
        private bool CanExecuteCore(Object o) {
            // An empty collection cannot be copied, which also keeps the paste command from adding
            // nothing.
            return o is VisualFormats && !((VisualFormats) o).IsEmpty;
        }

        private object ExecutionBodyCore(object o) {
            // The whole collection goes onto the clipboard as a single node. The paste side checks
            // for the same VisualFormats type.
            AESClipboard.Instance.Copy((IXmlAble)o);
            return null;
        }
    };
}
