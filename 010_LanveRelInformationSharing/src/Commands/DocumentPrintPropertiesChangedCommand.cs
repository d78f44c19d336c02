/*
 * Non-undoable command bound to any IPrintable context. Its execution body is empty, so executing
 * it changes no state in this class. PrintingSystem exposes the PrintManager of the printable
 * context to whoever holds the command.
 */
namespace LanveRel.InformationSharing.Commands
{
	using Prism.Runtime.AES;
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.AES.Documents;
	using LanveRel.InformationSharing.Documents;
	using LanveRel.Visualization.Canvas.Printing;
	using Prism.Runtime.Base.Exceptions;

	// ====================================================================================================
	[CommandSettings(Key, true, true)]
	public class DocumentPrintPropertiesChangedCommand : DocCommand
	{
		public const string Key = "DocumentPrintPropertiesChanged";

		// ====================================================================================================
		public DocumentPrintPropertiesChangedCommand(IContext document)
			: base(document)
		{
			// The type check throws through TypeErrorException when the context is not IPrintable.
			// Document and PrintingSystem both depend on that cast.
			TypeErrorException.CheckType<IPrintable>(document);
			SupportUndo = false;
		}

		// ====================================================================================================
		public DocumentPrintPropertiesChangedCommand(IContext document, object[] args)
			: base(document, args)
		{
			TypeErrorException.CheckType<IPrintable>(document);
			SupportUndo = false;
		}

		// ====================================================================================================
		public IPrintingSystem PrintingSystem
		{
			// Read through the Document property on every access, so no print manager is cached.
			get { return Document.PrintManager; }
		}

		// ====================================================================================================
		public override void ExecutionBody()
		{
			
		}

		// ====================================================================================================
		public IPrintable Document
		{
			// The cast with as is safe only because the constructors already checked the type.
			get { return base.Document as IPrintable; }
		}

		// ====================================================================================================
		public override object Clone()
		{
			// The copy is built from the context alone, without the args array of the second
			// constructor.
			DocumentPrintPropertiesChangedCommand cmd = new DocumentPrintPropertiesChangedCommand(_document);

			return cmd;
		}

		// ====================================================================================================
	}
}
