/*
 * Prints every child of the PrismDocument. It collects each child's DID, in child order, into
 * DidArray and then hands over to PrintCommand.ExecutionBody.
 */
namespace LanveRel.InformationSharing.Commands
{
	using Prism.Runtime.AES;
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.AES.Documents;
	using LanveRel.InformationSharing.Documents;
	using System.Windows.Forms;

	// ====================================================================================================
	[CommandSettings("PrintAll", true, false)]
	public class PrintAllCommand : PrintCommand
	{
		// ====================================================================================================
		public PrintAllCommand(IContext document)
			: base(document)
		{
			SupportUndo = false;
		}

		// ====================================================================================================
		public override void ExecutionBody()
		{
			PrismDocument doc = _document as PrismDocument;
			// The array is sized to the current child count, so three children give three DIDs.
			// With no children, an empty array is still passed on.
			this.DidArray = new string[doc.Children.Count];

			for (int i = 0; i < doc.Children.Count; i++)
			{
				this.DidArray[i] = doc.Children[i].DID;
			}
			// The base body decides from CommandParameter whether to print, preview or skip.
			base.ExecutionBody();
		}

		// ====================================================================================================
		public override object Clone()
		{
			return new PrintAllCommand(this._document);
		}
	}
}
