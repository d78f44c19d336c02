/*
 * Defines two document commands. CloseDocument removes its document from the environment's RDT
 * when executed. RefreshDocument has an empty body and turns undo support off. Both clear
 * _isChangingDocument in each constructor.
 */
using System.Windows.Forms;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Common.Serialization;

namespace Prism.Runtime.AES.Commands
{
    // =============================================================================================
    [CommandSettings("CloseDocument", true, true)]
    public class CloseDocument : DocCommand
    {
        //=================================================================================================
        // Constructors
        //=================================================================================================
        #region Constructors
        public CloseDocument(IContext document)
            : base(document)
        {
            // Both constructors set the same flags, so the command is configured the same
            // whichever overload creates it.
            _isChangingDocument = false;
        }

        public CloseDocument(IContext document, object[] args)
            : base(document, args)
        {
            _isChangingDocument = false;
        }
        #endregion
        //================================================================================================
        #region Methods

        public override void ExecutionBody()
        {
            // The context is converted with an as-cast, so a context that is not an IDocument
            // reaches RemoveDocument as null.
            _env.RDT.RemoveDocument(_document as IDocument);
        }

        public override object Clone()
        {
            // The clone is built through the args overload, so the copy keeps the same arguments
            // as the original.
            return new CloseDocument(_document, _args);
        }
        #endregion
    }
    // =============================================================================================
    [CommandSettings("RefreshDocument", true, true)]
    public class RefreshDocument : DocCommand
    {
        //=================================================================================================
        // Constructors
        //=================================================================================================
        #region Constructors
        public RefreshDocument(IContext document)
            : base(document)
        {
            _isChangingDocument = false;
            // Refresh clears undo support in addition to the flag CloseDocument sets, so it
            // differs from CloseDocument only here.
            _supportUndo = false;
        }

        public RefreshDocument(IContext document, object[] args)
            : base(document, args)
        {
            _isChangingDocument = false;
            _supportUndo = false;
        }
        #endregion
        //================================================================================================
        #region Methods

        public override void ExecutionBody()
        {
        }

        public override object Clone()
        {
            // Only the document is passed, so the clone is built without the original's args,
            // unlike CloseDocument.Clone.
            return new RefreshDocument(_document);
        }

        #endregion
    }
    // =============================================================================================
}
