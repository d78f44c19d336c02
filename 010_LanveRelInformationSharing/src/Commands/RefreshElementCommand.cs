using System;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using LanveRel.GridServices;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Command that refreshes an element.
    /// </summary>
    [CommandSettings(Key, true, false)]
    public class RefreshElementCommand : DocCommand
    {
        /// <summary>
        /// Command Key.
        /// </summary>
        public const string Key = "Element_Refresh";

        /// <summary>
        /// Flag read by other code; ExecutionBody does nothing with it.
        /// </summary>
        private bool _invalidateOnly;

        #region NewInstance
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">Context Document</param>
        public RefreshElementCommand(IContext document) : base(document) 
        {
            // Only element documents may be refreshed; any other context is rejected at
            // construction.
            if ((document is ElementDocument) == false)
                throw TypeErrorException.Generate(document.GetType(), typeof(ElementDocument));
            // Marked as not changing the document and not undoable, since the body makes no
            // change.
            _isChangingDocument = false; SupportUndo = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">Context Document</param>
        /// <param name="args">Arguments</param>
        public RefreshElementCommand(IContext document, object[] args) : base(document, args) 
        {
            if ((document is ElementDocument) == false)
                throw TypeErrorException.Generate(document.GetType(), typeof(ElementDocument));
            _isChangingDocument = false; SupportUndo = false;
        }
        #endregion

        #region Abstract implementation
        /// <summary>
        /// Worker function of this command.
        /// </summary>
        public override void ExecutionBody()
        { }
        #endregion

        #region Properties
        /// <summary>
        /// Specify whether to just invalidate the data.
        /// </summary>
        public bool InvalidateOnly
        {
            // Not copied by Clone, so a cloned command starts with this false.
            get { return _invalidateOnly; }
            set { _invalidateOnly = value; }
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// Create a copy of this command.
        /// </summary>
        public override object Clone()
        {
            // The clone carries only the document and drops InvalidateOnly.
            return new RefreshElementCommand(_document);
        }
        #endregion
    }
}
