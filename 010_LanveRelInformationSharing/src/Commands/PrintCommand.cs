/*
 * Abstract base for the print commands. A subclass fills DidArray with the DIDs to print and then
 * calls this ExecutionBody, which uses the active environment document's print manager. Depending
 * on CommandParameter, it skips, previews or prints. Before execution it checks that the print
 * manager is valid and warns the user otherwise. AlreadyExecuted always reports false.
 */
namespace LanveRel.InformationSharing.Commands
{
	using System.Windows.Forms;

	using Prism.Runtime.AES;
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.AES.Documents;
	using LanveRel.InformationSharing.Documents;

	// ====================================================================================================
	[CommandSettings("Print", true, false)]
	public abstract class PrintCommand : DocCommand
	{
		/// <summary>
		/// Set by the before-execute handler to the value it writes into cancel.
		/// </summary>
		private bool oExecuted;
		private string[] oDidArray;
		private bool oShowPreview;
		private System.Drawing.Image[] oImageList;

		// ====================================================================================================
		public PrintCommand(IContext document)
			: base(document)
		{
			// Subscribes a handler that sets cancel to true on every execution and copies that
			// value into oExecuted.
			this.OnBeforeExecute += new CommandBeforeExecuteDelegate(PrintCommand_OnBeforeExecute);
			_isChangingDocument = false;
			SupportUndo = false;
		}

		// ====================================================================================================
		private void PrintCommand_OnBeforeExecute(ICommand source, ref bool cancel)
		{
			cancel = true;
			this.oExecuted = cancel;
		}

		// ====================================================================================================
		public bool ShowPreview
		{
			get { return this.oShowPreview; }
			set { this.oShowPreview = value; }
		}

		// ====================================================================================================
		public string[] DidArray
		{
			get { return this.oDidArray; }
			set { this.oDidArray = value; }
		}

		// ====================================================================================================
		public System.Drawing.Image[] Images
		{
			get { return this.oImageList; }
			set { this.oImageList = value; }
		}

		// ====================================================================================================
		public override bool AlreadyExecuted
		{
			get
			{
				// Always false, whatever has already run.
				return false;
			}
		}

		// ====================================================================================================
		protected override void BeforeExecution(ref bool cancel)
		{
			// Uses the environment's active document, not _document, to decide whether printing
			// can proceed.
			PrismDocument doc = _env.IntelliContext.ActiveEnvDocument as PrismDocument;
			if (!doc.PrintManager.IsValid)
			{
				MessageBox.Show("You must have a default printer set in order to print.",
				                "Default printer is not set",
				                MessageBoxButtons.OK,
				                MessageBoxIcon.Warning);
				// False is the value written here, after the warning, when no valid print manager
				// is found.
				cancel = false;
			}
		}

		// ====================================================================================================
		public override void ExecutionBody()
		{
			// Printing also targets the active environment document, so the DIDs in DidArray are
			// resolved by that document's print manager.
			PrismDocument doc = _env.IntelliContext.ActiveEnvDocument as PrismDocument;

			// A parameter of "-1" returns without printing, "0" previews the DIDs, and any other
			// value, including null, prints them.
			if (this.CommandParameter == "-1")
			{
				return;
			}

			if (this.CommandParameter == "0")
			{
				doc.PrintManager.PrintPreview(this.DidArray);
				return;
			}

			// Prints whatever DidArray the subclass prepared, unchanged.
			doc.PrintManager.Print(this.DidArray);
		}

		// ====================================================================================================
	}
}
