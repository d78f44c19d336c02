/*
 * Prints only the context document itself. DidArray becomes a one-element array holding the
 * context's DID, and PrintCommand.ExecutionBody then previews, prints or skips it.
 */
namespace LanveRel.InformationSharing.Commands
{
	using Prism.Runtime.AES;
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.AES.Documents;
	using LanveRel.InformationSharing.Documents;

	// ====================================================================================================
	[CommandSettings("PrintCurrentPage", true, true)]
	public class PrintCurrentPageCommand : PrintCommand
	{
		// ====================================================================================================
		public PrintCurrentPageCommand(IContext document)
			: base(document)
		{
			SupportUndo = false;
		}

		// ====================================================================================================
		public override void ExecutionBody()
		{
			// The context is cast to IDocument to read its DID, so a context that is not an
			// IDocument throws here.
			this.DidArray = new string[1] { ((IDocument)this._document).DID };
			base.ExecutionBody();
		}

		// ====================================================================================================
		public override object Clone()
		{
			return new PrintCurrentPageCommand(this._document);
		}
	}
}
