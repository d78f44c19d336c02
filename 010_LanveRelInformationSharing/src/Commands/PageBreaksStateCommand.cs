/*
 * Toggle-style state command on a PrismDocument. When executed, it copies its State flag into the
 * document's ShowPageBreaks attribute. It supports UI but not undo.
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
    public class PageBreaksStateCommand : StateCommand
    {
        public const string Key = "PDoc_PageBreaksState";

        // ====================================================================================================
        public PageBreaksStateCommand(IContext document)
            : base(document)
        {
            // Throws when the context is not a PrismDocument, which keeps the Document cast below
            // non-null.
            TypeErrorException.CheckType<PrismDocument>(document);
            this.SupportUndo = false;
            this.SupportUI = true;
        }

        // ====================================================================================================
        public PageBreaksStateCommand(IContext document, object[] args)
            : base(document, args)
        {
            TypeErrorException.CheckType<PrismDocument>(document);
            this.SupportUndo = false;
            this.SupportUI = true;
        }

        // ====================================================================================================
        public override bool Enabled
        {
            get
            {
                // Both get and set forward to the base class unchanged, so this override adds no
                // behaviour.
                return base.Enabled;
            }
            set { base.Enabled = value; }
        }

        // ====================================================================================================
        public override void ExecutionBody()
        {
            // Whatever State holds at execution time decides whether page breaks are shown. The
            // command keeps no earlier value, in line with SupportUndo being false.
            this.Document.Attributes.ShowPageBreaks = this.State;
        }

        // ====================================================================================================
        public PrismDocument Document
        {
            // Safe to dereference in ExecutionBody because of the constructor check.
            get { return base.Document as PrismDocument; }
        }

        // ====================================================================================================
        public override object Clone()
        {
            // The clone is created from the context only, so it starts with its own State rather
            // than a copy of this one.
            return new PageBreaksStateCommand(this._document);
        }
    }

    // ====================================================================================================
}
