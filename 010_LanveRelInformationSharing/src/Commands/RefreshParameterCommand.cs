/*
 * Command bound to a ParameterDocument, registered as RefreshParameter. It is non-undoable and its
 * execution body is empty. Both constructors enforce the context type.
 */
namespace LanveRel.InformationSharing.Commands
{
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Base.Exceptions;
    using LanveRel.InformationSharing.Documents.Slicers;

    // ====================================================================================================
    [CommandSettings("RefreshParameter", true, true)]
    public class RefreshParameterCommand : DocCommand
    {
        // ====================================================================================================
        public RefreshParameterCommand(IContext document)
            : base(document)
        {

			// Throws a TypeErrorException naming the actual and expected types when the context is
			// not a ParameterDocument.
			if (!(document is ParameterDocument)) 
			{
				throw TypeErrorException.Generate(document.GetType(), typeof(ParameterDocument));
			}
			this.SupportUndo = false;
        }

        // ====================================================================================================
        public RefreshParameterCommand(IContext document, object[] args)
            : base(document, args)
        {
			if (!(document is ParameterDocument)) 
			{
				throw TypeErrorException.Generate(document.GetType(), typeof(ParameterDocument));
			}
            // Undo stays off in both constructors, matching the empty execution body.
            this.SupportUndo = false;
        }

        // ====================================================================================================
        public override void ExecutionBody()
        {
        }

        // ====================================================================================================
        public override object Clone()
        {
            // The clone is created from the context only, without args.
            return new RefreshParameterCommand(this._document);
        }

        // ====================================================================================================

    }
}
