/*
 * Refreshes only the widgets among a sheet's context documents. BeforeExecution gathers each
 * IWidget from ContextDocuments into _widgetsToRefresh and clears continueExecution when there are
 * none. ExecutionBody then hands that collection to the IntelliApp_RefreshElement command and runs
 * it.
 */
using LanveRel.IntelliAppServices;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Collections;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions; 
using Prism.Runtime.AES;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(RefreshSelectedWidgetsCommand.Key, false, true)]
    public class RefreshSelectedWidgetsCommand : DocCommand
    {
        public const string Key = "Sheet_RefreshWidgets";
        private WidgetCollection _widgetsToRefresh;

        public RefreshSelectedWidgetsCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document)
        {
            // Only SheetDocument contexts are accepted; any other type is rejected at
            // construction.
            TypeErrorException.CheckType<SheetDocument>(document);
            this.SupportUI = false;
            this.SupportUndo = false;
        }
        public RefreshSelectedWidgetsCommand(Prism.Runtime.AES.Documents.IContext document, object[] args)
            : base(document, args)
        {
            TypeErrorException.CheckType<SheetDocument>(document);
            this.SupportUI = false;
            this.SupportUndo = false;
        }
        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);
            // The collection is rebuilt on each run, so it reflects the context documents at
            // execution time; for example, three context documents of which two are widgets give a
            // refresh of those two.
            _widgetsToRefresh = new WidgetCollection();
            for (int i = 0; i < _document.ContextDocuments.Count; i++)
            {
                if (_document.ContextDocuments[i] is IWidget)
                {
                    _widgetsToRefresh.Add(_document.ContextDocuments[i] as IWidget);
                }
            }
            // The flag is cleared when no widget was found, and this replaces whatever value the
            // base call left in it.
            continueExecution = !(_widgetsToRefresh.IsEmpty);
        }
        public override void ExecutionBody()
        {
            RefreshCommand command = this.Document.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
            // Refreshables is set to the gathered widgets before the refresh command runs.
            command.Refreshables = _widgetsToRefresh;
            command.Execute();
        }
        public override object Clone()
        {
            return new RefreshSelectedWidgetsCommand(_document);
        }
    }
}
