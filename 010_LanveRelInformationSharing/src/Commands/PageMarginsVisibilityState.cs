/*
 * State command on a PrismDocument that, when executed, copies its State flag into the document's
 * ShowPageMargins attribute. It supports UI but not undo. Apart from its key and attribute, it is
 * built the same way as the page-breaks state command.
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
    public class PageMarginsVisibilityState : StateCommand
    {
        public const string Key = "PDoc_PageMarginsVisiblity";

        // ====================================================================================================
        public PageMarginsVisibilityState(IContext document)
            : base(document)
        {
            // Throws when the context is not a PrismDocument, so Document below never yields null
            // for a constructed command.
            TypeErrorException.CheckType<PrismDocument>(document);
            this.SupportUndo = false;
            this.SupportUI = true;
        }

        // ====================================================================================================
        public PageMarginsVisibilityState(IContext document, object[] args)
            : base(document, args)
        {
            TypeErrorException.CheckType<PrismDocument>(document);
            this.SupportUndo = false;
            this.SupportUI = true;
        }

        // ====================================================================================================
        public override void ExecutionBody()
        {
            // Writes State directly. No previous value is kept, in line with SupportUndo being
            // false.
            this.Document.Attributes.ShowPageMargins = this.State;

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
        public PrismDocument Document
        {
            // The cast with as is safe only because the constructors checked the type.
            get { return base.Document as PrismDocument; }
        }

        // ====================================================================================================
        public override object Clone()
        {
            // The clone is created from the context only, so it does not copy State.
            return new PageMarginsVisibilityState(this._document);
        }

        // ====================================================================================================
    }
}
