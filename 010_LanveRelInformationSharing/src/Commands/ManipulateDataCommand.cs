/*
 * Base for commands that change the sets held by a grid's widget panels and apply the change
 * through BatchUpdateWidgetDataCommand. BeforeExecution picks the data source, records its DID on
 * the grid, sets the grid's Enabled flag from the connection state and subscribes to the report's
 * MetaDataModified event; ExecutionFinished unsubscribes. Because CustomExecutionFinished is set,
 * the finish signal comes from report_MetaDataModified, which runs a refresh command whose
 * completion calls TriggerExecutionFinished. Undo and Redo replay stored panel arrays without
 * recording undo.
 */
using System;
using System.Collections.Generic;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Common.Resources;
using LanveRel.GridServices;
using LanveRel.InformationSourceManager;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute("ManipulateDataCommand", true, true)]
    public class ManipulateDataCommand : DocCommand
    {
        /// <summary>
        /// Panel arrays that Undo and Redo replay. Nothing in this class assigns them, so they are
        /// filled by a subclass.
        /// </summary>
        protected WidgetPanel[] originalPanels = null;
        protected WidgetPanel[] modifiedPanels = null;
        protected string dataSourceDID = string.Empty;
        /// <summary>
        /// The one-argument constructor records no undo, while the args constructor below turns
        /// undo on.
        /// </summary>
        public ManipulateDataCommand(IContext document) : base(document)
        {
            this.SupportUndo = false;
            this.CustomExecutionFinished = true;
            this.SupportUI = true;
        }

        public ManipulateDataCommand(IContext document, object[] args) : base(document, args)
        {
            this.SupportUndo = true;
            this.CustomExecutionFinished = true;
            this.SupportUI = true;
        }

        /// <summary>
        /// Fallback source, used when the grid has no data source document or DID of its own. This
        /// base returns null, so a subclass overrides it to supply one.
        /// </summary>
        public virtual DataSource GetDataSource()
        {
            return null;
        }
        protected override void BeforeExecution(ref bool cancel)
        {
            GridDocument doc = this._document as GridDocument;
            LanveRel.GridServices.Report report = doc.Report;
            // Subscribed before execution so that a metadata change during the command starts the
            // refresh path; ExecutionFinished removes the same handler.
            report.MetaDataModified += new LanveRel.GridServices.Report.ReportMetaDataModifiedEventHandler(report_MetaDataModified);

            DataSource ds = null;
            if (doc.DataSourceDocument == null || doc.DataSourceDID == null || doc.DataSourceDID == string.Empty)
            {
                ds = GetDataSource();

            }
            else
            {
                ds = doc.DataSourceDocument.DataSource;
                dataSourceDID = doc.DataSourceDocument.DID;
            }

            // The manager maps the DataSource object back to its document, and that document's DID
            // is then written onto the grid as a consumer.
            DataSourceDocument dataSourceDoc = InformationSourceManagerDocument.GetManager().GetDataSource(ds);

            #region Datasource Enabled section
            ((IDatasourceConsumer)doc).DataSourceDID = dataSourceDoc.DID;
            // With a closed connection, a successful CheckConnection marks the grid enabled and a
            // failed one disables it. An open connection always enables it.
            if (!dataSourceDoc.Parent.UalConnection.IsOpen)
            {
                if (!dataSourceDoc.CheckConnection(_env))
                {
                    ((IDatasourceConsumer)doc).Enabled = false;
                }
                else
                {
                    ((IDatasourceConsumer)doc).Enabled = true;
                }
            }
            else
            {
                ((IDatasourceConsumer)doc).Enabled = true;
            }

            // When the connection is still closed, cancel is set to false before the base decides,
            // so execution goes on.
            if (!dataSourceDoc.Parent.UalConnection.IsOpen)
            {
                cancel = false;
            }
            base.BeforeExecution(ref cancel);
            #endregion
        }

        public override void ExecutionBody()
        {
            
        }

        protected override void ExecutionFinished(Prism.Runtime.AES.CommandEventArgs e)
        {
            GridDocument gridDocument = this._document as GridDocument;

            // Removing with a new delegate instance works because delegates compare equal by
            // target and method.
            gridDocument.Report.MetaDataModified -= new LanveRel.GridServices.Report.ReportMetaDataModifiedEventHandler(report_MetaDataModified);

            base.ExecutionFinished(e);
        }

        /// <summary>
        /// Replaces the first set whose Dimensionality matches eSet with a clone of nSet. Panels
        /// are scanned in order, skipping universal selectors, and each panel's sets from last to
        /// first. Example: in sets [X, Y, Z] where Y and Z match, Z at index 2 is replaced. If
        /// nothing matches, the copied panels are still sent to the batch update unchanged.
        /// </summary>
        protected void ReplaceAndBatchUpdate(Prism.Libraries.QuestionComposition.Data.Sets.Set eSet, Prism.Libraries.QuestionComposition.Data.Sets.Set nSet)
        {
            GridDocument gridDocument = this._document as GridDocument;

            WidgetPanel widget = null;
            // The batch command receives this new array rather than the document's own Panels
            // array.
            WidgetPanel[] oPanels = new WidgetPanel[gridDocument.Panels.Length];
            gridDocument.Panels.CopyTo(oPanels, 0);
            bool success = false;
            for (int i = 0; i < oPanels.Length; i++)
            {
                widget = oPanels[i];
                if (widget.Type != PanelType.UniversalSelector)
                {
                    for(int j = widget.Sets.Count - 1; j >= 0; j--)
                    {
                        if ((widget.Sets[j] as Prism.Libraries.QuestionComposition.Data.Sets.Set).Dimensionality == eSet.Dimensionality)
                        {
                            success = true;
                            widget.Sets.RemoveAt(j);
                            widget.Sets.Insert(j, nSet.Clone());                            
                            break;
                        }
                    }
                }
                if (success) break;
            }
            BatchUpdateWidgetDataCommand bwcmd = gridDocument.CreateContextCommand(BatchUpdateWidgetDataCommand.key) as BatchUpdateWidgetDataCommand;
            // Undo is turned on for the batch update itself, whatever this command's own
            // SupportUndo is.
            bwcmd.SupportUndo = true;
            bwcmd.Execute(oPanels, gridDocument.DataSourceDID);
        }

        /// <summary>
        /// Same scan as ReplaceAndBatchUpdate, but adds a deep clone of nSet beside the matching
        /// set. Before inserts at the match's index, pushing the match one place right. After
        /// appends to the end of that panel's list, not directly after the match. Example: sets [A,
        /// B, C] with B matching give [A, n, B, C] for Before and [A, B, C, n] for After. Any other
        /// mode marks success but inserts nothing.
        /// </summary>
        protected void InsertAndBatchUpdate(Prism.Libraries.QuestionComposition.Data.Sets.Set eSet, Prism.Libraries.QuestionComposition.Data.Sets.Set nSet, SlicerInsertMode insertMode)
        {
            GridDocument gridDocument = this._document as GridDocument;

            WidgetPanel widget = null;
            WidgetPanel[] oPanels = new WidgetPanel[gridDocument.Panels.Length];
            gridDocument.Panels.CopyTo(oPanels, 0);
            bool success = false;
            for (int i = 0; i < oPanels.Length; i++)
            {
                widget = oPanels[i];
                if (widget.Type != PanelType.UniversalSelector)
                {
                    for (int j = widget.Sets.Count - 1; j >= 0; j--)
                    {
                        if ((widget.Sets[j] as Prism.Libraries.QuestionComposition.Data.Sets.Set).Dimensionality == eSet.Dimensionality)
                        {
                            success = true;

                            if (insertMode == SlicerInsertMode.Before)
                            {
                                // Index 0 and any other index both insert at j; the first branch
                                // only adds a cast to Set.
                                if (j == 0)
                                {
                                    widget.Sets.Insert(0, (nSet as IAssignable).DeepClone(true) as Prism.Libraries.QuestionComposition.Data.Sets.Set);
                                }
                                else
                                {
                                    widget.Sets.Insert(j, (nSet as IAssignable).DeepClone(true));
                                }
                            }
                            else if (insertMode == SlicerInsertMode.After)
                            {
                                widget.Sets.Add((nSet as IAssignable).DeepClone(true) as Prism.Libraries.QuestionComposition.Data.Sets.Set);
                            }
                            break;
                        }
                    }
                }
                if (success) break;
            }
            BatchUpdateWidgetDataCommand bwcmd = gridDocument.CreateContextCommand(BatchUpdateWidgetDataCommand.key) as BatchUpdateWidgetDataCommand;
            bwcmd.SupportUndo = true;
            bwcmd.Execute(oPanels, gridDocument.DataSourceDID);
        }
        public override void Undo()
        {            
            // Replays originalPanels through a new batch command with undo off, so undoing does
            // not push another undo step.
            BatchUpdateWidgetDataCommand bCmd = new BatchUpdateWidgetDataCommand(this.Document);
            bCmd.SupportUndo = false;
            bCmd.Execute(originalPanels, (this._document as GridDocument).DataSourceDID);
        }

        public override void Redo()
        {            
            BatchUpdateWidgetDataCommand bCmd = new BatchUpdateWidgetDataCommand(this.Document);
            bCmd.SupportUndo = false;
            bCmd.Execute(modifiedPanels, (this._document as GridDocument).DataSourceDID);
        }

        /// <summary>
        /// Runs the refresh element command with no UI, no undo and no metadata update, flagged as
        /// updating the data source. Its completion handler is what finishes this command.
        /// </summary>
        protected virtual void report_MetaDataModified(object sender)
        {
            GridDocument gridDocument = this._document as GridDocument;

            RefreshCommand refreshCommand = gridDocument.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
            refreshCommand.OnExecutionFinished += new CommandExecuteFinishedDelegate(RefreshCommand_OnExecutionFinished);
            refreshCommand.SupportUI = false;
            refreshCommand.SupportUndo = false;
            refreshCommand.UpdatePrismMetadata = false;
            refreshCommand.IsUpdatingDatasource = true;
            refreshCommand.Execute();
        }

        protected virtual void RefreshCommand_OnExecutionFinished(Runtime.AES.Commands.ICommand source, Runtime.AES.CommandEventArgs e)
        {
            // Detaches first, so a later run of the same refresh command does not call back into
            // this one, then raises the finish that CustomExecutionFinished held back.
            source.OnExecutionFinished -= new CommandExecuteFinishedDelegate(RefreshCommand_OnExecutionFinished);
            this.TriggerExecutionFinished();
        }

        /// <summary>
        /// The clone gets only the document, not args, DID or panel arrays. It uses the
        /// one-argument constructor, so it records no undo.
        /// </summary>
        public override object Clone()
        {
            return new ManipulateDataCommand(this._document);
        }
    }
}
