/*
 * Switches the parent's context to the page after the current one, and from the last page it wraps
 * to the first. It neither changes document content, records undo history nor shows UI. It works
 * from the parent's single context document, not from the page it was created for.
 */
using System;
using Prism.Runtime.AES.Commands;
using System.Windows.Forms;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(Key, true, true)]
    public class MoveToNextPageCommand : DocCommand
    {
        /// <summary>
        /// Command key <see cref="DocCommand.Key"/>.
        /// </summary>
        public const string Key = "Page_MoveToNextPage";

        public MoveToNextPageCommand(IContext document)
            : base(document)
        {
            if (!(document is PageDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(PageDocument));
            // Navigation leaves document contents unchanged and stays out of the undo history.
            _isChangingDocument = false;
            SupportUndo = false;
            SupportUI = false;
        }

        public new PageDocument Document
        {
            get { return base.Document as PageDocument; }
        }
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
            // While any mouse button is held, the flag is set to false and the page-count check
            // below is skipped.
            if (Control.MouseButtons != MouseButtons.None)
            {
                cancel = false;
                return;
            }

            // The same reset applies when the parent has fewer than two pages or does not have
            // exactly one context document.
            if (Document.Parent.Children.Count < 2 || Document.Parent.ContextDocuments.Count != 1)
            {
                cancel = false;
            }
        }

        public override void ExecutionBody()
        {
            // With three pages and the context on index 2, (2 + 1) % 3 gives 0, so the move wraps
            // to the first page; if IndexOf returns -1, the index becomes 0.
            int index = (Document.Parent.Children.IndexOf(Document.Parent.ContextDocuments[0]) + 1) % Document.Parent.Children.Count;
            IDocument doc = ((IContext)Document.Parent).Children[index];

            // The parent's context is replaced by a one-element array holding only the target
            // page's DID.
            _env.CommandManager.BeginUpdate();
            ((IContext)Document.Parent).UpdateContext(new string[] { doc.DID });
            _env.CommandManager.EndUpdate();
        }
        public override object Clone()
        {
            return new MoveToNextPageCommand(_document);
        }
    }
}
