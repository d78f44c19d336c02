/*
 * Command on a PrismDocument, registered under the key PrismDoc_Insert. It has UI support but no
 * undo, and its execution body is empty. It is flagged as not changing the document, which matches
 * the empty body.
 */
namespace LanveRel.InformationSharing.Commands
{
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Base.Exceptions;
    using LanveRel.InformationSharing.Documents;

    // ====================================================================================================
    [CommandSettings(Key, true, true)]
    public class InsertCommand : DocCommand
    {
        public const string Key = "PrismDoc_Insert";

        // ====================================================================================================
        public InsertCommand(IContext document)
            : base(document)
        {
            // Throws when the context is not a PrismDocument.
            TypeErrorException.CheckType<PrismDocument>(document);
            SupportUI = true;
            SupportUndo = false;
            _isChangingDocument = false;
        }

        // ====================================================================================================
        public InsertCommand(IContext document, object[] args)
            : base(document, args)
        {
            TypeErrorException.CheckType<PrismDocument>(document);
            SupportUI = true;
            SupportUndo = false;
            // Same settings as the one-argument constructor, so both ways of constructing behave
            // alike.
            _isChangingDocument = false;
        }

        // ====================================================================================================
        public override void ExecutionBody()
        {
        }

        // ====================================================================================================
        public override object Clone()
        {
            // The clone is made from the context only, without args.
            return new InsertCommand(_document);
        }

        // ====================================================================================================
    }
}
