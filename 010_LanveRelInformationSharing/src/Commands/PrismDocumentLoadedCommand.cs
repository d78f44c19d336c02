/*
 * Command on a PrismDocument with an empty execution body. It supports neither undo nor UI and is
 * marked as not changing the document. It is registered under PDoc_LoadedCommand.
 */
namespace LanveRel.InformationSharing.Commands
{
	using Prism.Runtime.AES;
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.AES.Documents;
	using LanveRel.InformationSharing.Documents;
	using Prism.Runtime.Base.Exceptions;

	// ====================================================================================================
	[CommandSettings(Key, true, true)]
	public class PrismDocumentLoadedCommand : DocCommand
	{
		public const string Key = "PDoc_LoadedCommand";

		// ====================================================================================================
		public PrismDocumentLoadedCommand(IContext document)
			: base(document)
		{
			// Unlike the other commands in this namespace, the type check receives the Document
			// property, already cast with as, rather than the raw constructor argument.
			TypeErrorException.CheckType<PrismDocument>(Document);
			SupportUndo = false;
			_isChangingDocument = false;
			SupportUI = false;
		}

		// ====================================================================================================
		public PrismDocumentLoadedCommand(IContext document, object[] args)
			: base(document, args)
		{
			TypeErrorException.CheckType<PrismDocument>(Document);
			SupportUndo = false;
			_isChangingDocument = false;
			SupportUI = false;
		}

		// ====================================================================================================
		public PrismDocument Document
		{
			// Returns null when the context is not a PrismDocument.
			get { return base.Document as PrismDocument; }
		}

		// ====================================================================================================
		public override void ExecutionBody()
		{ }

		// ====================================================================================================
		public override object Clone()
		{
			// The clone is created from the context only, without args.
			return new PrismDocumentLoadedCommand(_document);
		}
	}
}
