/*
 * Removes element documents from a page and, on sheets, detaches them from IntelliApp relations
 * first. Before execution it takes the ids to remove, either as already set or from the page's
 * selected elements. It may ask the user to confirm when a selection widget still feeds other
 * widgets, and it flags each target as being in removal. While executing on a sheet it clears each
 * widget's outgoing and incoming relations, action parameters and scope values. It then refreshes
 * the state of surviving widgets those changes affect. After execution it may clear undo history
 * and re-activate the page context when nothing is left selected.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.Base.Exceptions;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.Base;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("RemoveElements", false, true)]
    public class RemoveElementsCommand : RemoveDocumentsCommand
    {
        public const string Key = "RemoveElements";
        /// <summary>
        /// Defaults to true, so the IntelliApp confirmation runs unless a caller turns it off.
        /// </summary>
        private bool _checkIntelliApp = true;
        /// <summary>
        /// Set during Executing when a grid or chart is removed, and read in ExecutionFinished to
        /// clear the whole undo history.
        /// </summary>
        private bool _shouldClearHistoryStack;

        #region Constructors
        public RemoveElementsCommand(IContext document)
            : base(document)
        {
            if (!(document is PageDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(PageDocument));

            ForceContext = true;
            SupportUndo = true;
            SupportUI = true;
            ShowHourGlass = true;
        }
       
        public RemoveElementsCommand(IContext document, object[] args) : base(document, args) {
            if (!(document is PageDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(PageDocument));
           
            ForceContext = true;
            SupportUndo = true;
            SupportUI = true;
            ShowHourGlass = true;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether IntelliApp connection to intServer should be checked befroe removing documents
        /// </summary>
        public bool CheckWithIntelliapp { get { return _checkIntelliApp; } set { _checkIntelliApp = value; } }

        #endregion Properties

        #region IntelliAppSupport

        /// <summary>
        /// Returns true when removal may go on. It stops at the first selection widget whose
        /// confirmation the user cancels, and returns false.
        /// </summary>
        public static bool CheckBeforeRemove(Prism.Runtime.AES.Host.Environment env, string[] dids)
        {
            if (env == null)
                throw Exceptions.NullReference("env");
            
            if (dids == null)
                throw Exceptions.NullReference("dids");

            bool ret = true;

            LanveRel.IntelliAppServices.IntelliAppManagerDocument intelliApp = (env.IntelliContext.ActiveEnvDocument as IIntelliApp).IntelliApp;

            // Lookup of ids being removed, so output widgets that are themselves going away are
            // not listed. Duplicate ids in dids make Hashtable.Add throw.
            Hashtable idsToRemoveMap = new Hashtable();
            for (int i = 0; i < dids.Length; ++i)
                idsToRemoveMap.Add(dids[i], string.Empty);

            for (int i = 0; i < dids.Length; ++i)
            {
                ISelectionWidget sel = env.RDT.FindDocument(dids[i]) as ISelectionWidget;
                if (sel != null)
                {
                    WidgetCollection widgets = intelliApp.GetOutputWidgets(sel);
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    // Collects quoted titles of surviving output widgets; with outputs A and B
                    // both kept, sb becomes 'A', 'B'.
                    for (int j = 0; j < widgets.Count; ++j)
                    {
                        if (!idsToRemoveMap.ContainsKey(widgets[j].DID))
                        {
                            sb.Append("'");
                            sb.Append(widgets[j].Title);
                            sb.Append("'");
                            if (j < widgets.Count - 1)
                                sb.Append(", ");
                        }
                    }
                    if (sb.Length > 0)
                    {
                        System.Text.StringBuilder msg = new System.Text.StringBuilder();
                        msg.Append("'");
                        msg.Append(sel.Title);
                        msg.Append("' is attached as input to ");
                        msg.Append(sb.ToString());
                        msg.Append(System.Environment.NewLine);
                        msg.Append(System.Environment.NewLine);
                        msg.Append("Continue with removal?");
                        // One OK/Cancel question per selection widget that has surviving outputs,
                        // so several such widgets can produce several dialogs.
                        DialogResult res = env.FrameManager.ShowQuestionMessageBox(msg.ToString(), "Confirm Removal", MessageBoxButtons.OKCancel);
                        ret = res == DialogResult.OK;
                        if (!ret)
                            break;
                    }
                }
            }

            return ret;
        }

        #endregion IntelliAppSupport

        /// <summary>
        /// Edge removal applies only to question documents and is skipped when the list is empty.
        /// </summary>
        private void ExecuteRemoveEdges(List<EdgeDocument> edges)
        {
            if (!(_document is QuestionDocument) || edges.Count == 0)
                return;

            RemoveEdgesCommand removeEdges = _document.CreateContextCommand("RemoveEdges") as RemoveEdgesCommand;
            removeEdges.Execute(edges.ToArray());
        }

        /// <summary>
        /// Returns true and fills _idsToRemove from the selected elements. If no element is
        /// selected, it hands any selected edges to ExecuteRemoveEdges and returns false, so
        /// nothing is removed by this command.
        /// </summary>
        private bool GetSelectedElementsToRemove()
        {
            List<ElementDocument> lmnts = _document.ContextDocuments.GetDocumentsCollection<ElementDocument>();
            if (lmnts.Count == 0)
            {
                ExecuteRemoveEdges(_document.ContextDocuments.GetDocuments<EdgeDocument>());
                return false;
            }
            _idsToRemove = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(lmnts, lmnt => lmnt.DID));
            return true;
        }

        #region execution flow
        protected override void ExecutionFinished(CommandEventArgs e)
        {
            base.ExecutionFinished(e);
            if (_shouldClearHistoryStack && _env.HistoryManager != null)
                _env.HistoryManager.ClearHistory();

            PrismDocument doc = ((IDocument)this.Document).Parent as PrismDocument;
            // Re-activates the page context only when nothing remains selected and the owning
            // Prism document is neither loading nor saving.
            if ((Document != null) && (Document.ContextDocuments.Count == 0) && (doc != null) && (!doc.Loading) && (!doc.Saving))
            {
                Document.ActivateContext();
            }
        }
        /// <summary>
        /// The flag is the base continuation flag despite its name; true lets removal proceed and
        /// false stops it.
        /// </summary>
        protected override void BeforeExecution(ref bool cancel)
        {
            // During undo or redo the ids, confirmation and markers from the first run are reused,
            // so all checks are skipped.
            if (UndoRedoState != UndoRedoState.Nothing)
                return;

            if (_idsToRemove == null || _idsToRemove.Length == 0)
                cancel = GetSelectedElementsToRemove();
            if (!cancel)
                return;

            // Silent executions and callers that disabled CheckWithIntelliapp skip the dialogs; a
            // cancelled dialog sets the flag to false.
            if (CheckWithIntelliapp && !_executedSilentrly)
                cancel = CheckBeforeRemove(_env, _idsToRemove);
           
            if (cancel)
            {
                //mark all documents to remove as being in the removal process.
                IDocument doc;
                // Runs only when removal will proceed, marking each found document as in removal;
                // ids no longer in the RDT are ignored.
                for (int i = 0; i < _idsToRemove.Length; i++)
                {
                    doc = _env.RDT.FindDocument(_idsToRemove[i]);
                    if (doc != null)
                        doc.IsInRemoveProcess = true;
                }
            }
                
            // Starts a command-manager update only if none is active. _beginEndMenuUpdate records
            // that this command opened it.
            if (!_env.CommandManager.Updating)
            {
                _env.CommandManager.BeginUpdate();
                _beginEndMenuUpdate = true;
            }
        }
        protected override void Executing(CommandEventArgs e)
        {
            base.Executing(e);
            if (Document is SheetDocument)
            {
                SheetDocument sheet = Document as SheetDocument;
                PrismDocument doc = ((IDocument)Document).Root as PrismDocument;

                IntelliAppManagerDocument intelliManagerDoc = doc.IntelliApp;
                WidgetCollection widgetsToQuery = new WidgetCollection();

                // Maps each id to itself for fast lookups when filtering out widgets that are also
                // being removed.
                Dictionary<string, string> idsToRemoveMap = System.Linq.Enumerable.ToDictionary(IdsToRemove, (s => s));

                for (int i = 0; i < IdsToRemove.Length; ++i)
                {
                    IWidget widgetToRemove = _env.RDT.FindDocument(IdsToRemove[i]) as IWidget;

                    // Any grid or chart in the batch sets the flag; the is-checks are false for a
                    // null widget, so the line is safe before the null test.
                    this._shouldClearHistoryStack |= (widgetToRemove is GridDocument) || (widgetToRemove is ChartDocument);

                    if (widgetToRemove != null)
                    {
                        if (widgetToRemove is ISelectionWidget)
                        {
                            // AutoRefresh is off so affected outputs are gathered into
                            // widgetsToQuery and refreshed once at the end instead of per widget.
                            ClearWidgetOutgoingRelationsCommand clearCmd = intelliManagerDoc.CreateContextCommand("IntelliApp.ClearWidgetOutgoingRelations") as ClearWidgetOutgoingRelationsCommand;
                            clearCmd.AutoRefresh = false;
                            clearCmd.SupportUndo = SupportUndo;
                            clearCmd.Execute(widgetToRemove.DID);
                            widgetsToQuery.Add(System.Linq.Enumerable.Where(clearCmd.OutputWidgets, (w => (!idsToRemoveMap.ContainsKey(w.DID)))));
                        }

                        IntelliValue removedWidgetValue = new IntelliValue(Environment, IntelliValueType.WidgetRuntime, widgetToRemove);
                        // Removes the widget's runtime value from every parameter of each action
                        // host directly under the sheet, so no action keeps pointing at it.
                        foreach (IActionHost actionHost in System.Linq.Enumerable.OfType<IActionHost>(((IDocument)Document).Children))
                            if (actionHost.Action != null && actionHost.Action.HasParameters)
                                foreach (IntelliParameter param in actionHost.Action.Parameters)
                                    param.Remove(removedWidgetValue, true);

                        // Only selection widgets whose scope binding includes AffectsScope have
                        // values stored in the sheet's scope container.
                        if (widgetToRemove is ISelectionWidget && (((widgetToRemove as ISelectionWidget).ScopeBinding & LanveRel.IntelliAppServices.ScopeBindings.AffectsScope) != LanveRel.IntelliAppServices.ScopeBindings.None))
                        {
                            ISelectionWidget sel = widgetToRemove as ISelectionWidget;
                            sheet.ScopeContainer.RemoveValuesBy(sel.DID);
                            // Affected widgets are added only when the selection has a current
                            // value, excluding ones already queued or being removed.
                            if (sel.CurrentValue != null)
                                widgetsToQuery.Add(sheet.ScopeContainer.GetAffectedWidgets(sel, w => (!widgetsToQuery.Contains(w) && !idsToRemoveMap.ContainsKey(w.DID))));
                        }

                        ClearWidgetIncommingRelationsCommand clearInputCmd = intelliManagerDoc.CreateContextCommand("IntelliApp.ClearWidgetIncommingRelations") as ClearWidgetIncommingRelationsCommand;
                        clearInputCmd.SupportUndo = SupportUndo;
                        clearInputCmd.Execute(widgetToRemove.DID);
                    }
                }

                // The batched state-only refresh is skipped while the Prism document loads, saves
                // or is itself being removed, and when nothing was collected.
                if (!doc.Loading && !doc.Saving && !doc.IsInRemoveProcess && !widgetsToQuery.IsEmpty)
                {
                    RefreshCommand.ExecuteUpdateStateOnly(sheet, widgetsToQuery);
                }
            }
        }
        #endregion

        #region Abstract methods
        protected override string AddCommandName { get { return AddElementCommand.Key; } }
        public override object Clone()
        {
            return new RemoveElementsCommand(_document);
        }
        #endregion
    }
}
