using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// This command is used when the element is being dragged and its status should be changed.
    /// </summary>
    [CommandSettings("ElementDragStarted", true, false)]
    public class ElementDragStartedCommand : DocCommand
    {
        #region New Instance
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">Context Document</param>
        public ElementDragStartedCommand(IContext document) : base(document) { SupportUndo = false; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">Context Document</param>
        /// <param name="args">Arguments</param>
        public ElementDragStartedCommand(IContext document, object[] args) : base(document, args) { SupportUndo = false; }
        #endregion

        #region Abstract implementation
        /// <summary>
        /// Empty implementation, didn't do anything besides changing the document status.
        /// </summary>
        public override void ExecutionBody()
        { }
        #endregion

        #region ICloneable
        /// <summary>
        /// Create a copy of this command.
        /// </summary>
        public override object Clone()
        {
            // The clone carries only the document; the command has no data of its own.
            return new ElementDragStartedCommand(_document);
        }
        #endregion
    }
}
