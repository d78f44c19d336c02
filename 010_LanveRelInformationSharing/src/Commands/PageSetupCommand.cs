/*
 * Opens the page properties dialog of a PrismDocument's print manager. Before execution it checks
 * that the print manager of the active environment document is valid, and warns the user when it
 * is not. The command is non-undoable and marked as not changing the document.
 */
namespace LanveRel.InformationSharing.Commands
{
	using System.Windows.Forms;

	using Prism.Runtime.AES;
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.AES.Documents;
	using LanveRel.InformationSharing.Documents;

	// ====================================================================================================
	[CommandSettings("PageSetup", true, true)]
	public class PageSetupCommand : DocCommand
	{
		// ====================================================================================================
		public PageSetupCommand(IContext document)
			: base(document)
		{
			_isChangingDocument = false;
			SupportUndo = false;
		}

		// ====================================================================================================
		protected override void BeforeExecution(ref bool cancel)
		{
			// The check uses the environment's active document rather than this command's own
			// _document. A non-PrismDocument active document gives null here.
			PrismDocument doc = _env.IntelliContext.ActiveEnvDocument as PrismDocument;

			if (!doc.PrintManager.IsValid)
			{
				MessageBox.Show("You must have a default printer set in order to print",
								"Default Printer is not set",
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
				// False is the value written here, after the warning, when the printer check
				// fails.
				cancel = false;
			}
		}

		// ====================================================================================================
		public override void ExecutionBody()
		{
			PrismDocument doc = _document as PrismDocument;
			// Works on the command's own context, which is cast to PrismDocument with no type
			// check in the constructor.
			doc.PrintManager.ShowPageProperties();
		}

		// ====================================================================================================
		public override object Clone()
		{
			// Only the one-argument constructor exists, so the clone keeps just the context.
			return new PageSetupCommand(_document);
		}

		// ====================================================================================================
	}
}
