/*
 * Puts every child item of a page into that page's context through the page's SetChildrenInContext
 * command. The constructor accepts only a PageDocument, and the command supports no undo.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Select all items in page
    /// </summary>
    [CommandSettings(SelectAllCommand.Key, true, true)]
    public class SelectAllCommand : DocCommand
    {
        public const string Key = "Page_SelectAll";

        public SelectAllCommand(IContext document)
            : base(document)
        {
            TypeErrorException.CheckType<PageDocument>(document);            
            // The command is not marked as changing the document, because it only alters which
            // children are in context, not the page's content.
            _isChangingDocument = false;
            SupportUndo = false;
            SupportUI = true;
        }

        public PageDocument Document
        {
            get { return base.Document as PageDocument; }
        }

        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
        }

        public override void ExecutionBody()
        {
            // BeginUpdate and EndUpdate bracket the nested context command, so its work runs
            // inside one update of the command manager.
            _env.CommandManager.BeginUpdate();

            SetChildrenInContextCommand ctx = _document.CreateContextCommand("SetChildrenInContext") as SetChildrenInContextCommand;

            ctx.SetDocumentsIDInContext((_document as IDocument).Children);

            ctx.Execute();            

            _env.CommandManager.EndUpdate();
        }

        public override object Clone()
        {
            return new SelectAllCommand(_document);
        }
    }
}
