using System;
using Prism.Runtime.Base;
using Prism.Runtime.AES;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using LanveRel.GridServices;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Show / hide the title command.
    /// </summary>
    [CommandSettings(Key, true, true)]
    public class SetTitleVisiblityCommand : StateCommand
    {
        /// <summary>
        /// Command key.
        /// </summary>
        public const string Key = "SetTitleVisiblity";

        #region NewInstance
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">Context Document</param>
        public SetTitleVisiblityCommand(IContext document) : base(document) 
        {
            // The context must expose a title, so the cast in ExecutionBody cannot yield null for
            // a constructed command.
            if ((document is ElementWithHeaderDocument) == false)
                throw TypeErrorException.Generate(document.GetType(), typeof(ElementWithHeaderDocument));
            // Undo is off; showing or hiding the title is not recorded in history.
            SupportUndo = false; 
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">Context Document</param>
        /// <param name="args">Arguments</param>
        public SetTitleVisiblityCommand(IContext document, object[] args) : base(document, args) 
        {
            if ((document is ElementWithHeaderDocument) == false)
                throw TypeErrorException.Generate(document.GetType(), typeof(ElementWithHeaderDocument));
            SupportUndo = false; 
        }
        #endregion

        #region Execute
        /// <summary>
        /// Execute this command.
        /// </summary>
        /// <param name="showTitle">Show / Hide title.</param>
        public void Execute(bool showTitle)
        {
            // The state is stored first because the body reads State rather than an argument.
            State = showTitle;
            Execute();
        }

        /// <summary>
        /// Worker function of this command.
        /// </summary>
        public override void ExecutionBody()
        {
            ((_document as ElementWithHeaderDocument)).ShowTitle = State; 
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// Create a copy of this command.
        /// </summary>
        public override object Clone()
        {
            // The clone carries only the document; the state is given again through Execute.
            return new SetTitleVisiblityCommand(_document);
        }
        #endregion
    }
}
