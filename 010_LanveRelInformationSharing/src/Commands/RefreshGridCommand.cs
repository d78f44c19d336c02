/*
 * Refreshes a grid document in one of two ways and raises its own completion signal through
 * TriggerExecutionFinished. With fetchData set, it freezes the grid and runs
 * IntelliApp_RefreshElement, then signals when that command reports it has finished. Otherwise it
 * freezes the grid, repopulates the report, marks the widget metadata as changed and signals
 * straight away. BlankExecution skips all of this and only signals completion.
 */
using System.Windows.Forms;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES;
using LanveRel.IntelliAppServices;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("RefreshGrid", true, true)]
    public class RefreshGridCommand : DocCommand
    {
        #region Private Data

        /// <summary>
        /// Whether data is fetched again; the parameterless Execute always sets it to true.
        /// </summary>
        bool fetchData;
        /// <summary>
        /// When true, ExecutionBody does nothing except signal completion.
        /// </summary>
        bool blankExecution = false;
        #endregion

        #region Constructors
        public RefreshGridCommand(IContext document)
            :base(document)
        {
            SupportUndo = false;
            // Completion is signalled by this class through TriggerExecutionFinished, so every
            // path in ExecutionBody must reach one of those calls.
            CustomExecutionFinished = true;
        }

        public RefreshGridCommand(IContext document, object[] args)
            :base(document, args)
        {
            SupportUndo = false;
            CustomExecutionFinished = true;
        }
        #endregion

        #region Public Properties
        public bool FetchData
        {
            get
            {
                return fetchData;
            }
            set
            {
                fetchData = value;
            }
        }

        public bool BlankExecution
        {
            get
            {
                return (blankExecution);
            }
            set
            {
                blankExecution = value;
            }
        }
        #endregion

        #region Command Routines
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);

            GridDocument doc = _document as GridDocument;
        }

        public override void Execute()
        {
            fetchData = true;
            base.Execute();
        }

        /// <summary>
        /// Lets callers choose the cheaper repopulate path by passing false.
        /// </summary>
        public void Execute(bool fetchData)
        {
            this.fetchData = fetchData;
            base.Execute();
        }

        public override void ExecutionBody()
        {
            if (!blankExecution)
            {
                GridDocument gridDocument = _document as GridDocument;
                if (fetchData)
                {
                    FreezeGridViewCommand freezeGridViewCommand = gridDocument.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand;
                    freezeGridViewCommand.Execute();  

                    IntelliAppServices.RefreshCommand refreshCommand = gridDocument.CreateContextCommand("IntelliApp_RefreshElement") as IntelliAppServices.RefreshCommand;
                    // The handler is attached before Execute so the finish event is caught even if
                    // the refresh completes during the call.
                    refreshCommand.OnExecutionFinished += new CommandExecuteFinishedDelegate(RefreshCommand_OnExecutionFinished);
                    // The inner refresh runs without UI or undo, leaves Prism metadata alone and
                    // is flagged as updating the data source.
                    refreshCommand.SupportUI = false;
                    refreshCommand.SupportUndo = false;
                    refreshCommand.UpdatePrismMetadata = false;
                    refreshCommand.IsUpdatingDatasource = true;
                    refreshCommand.Execute();
                }
                else
                {
                    FreezeGridViewCommand freezeGridViewCommand = gridDocument.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand;
                    freezeGridViewCommand.Execute();

                    PopulateReportCommand populateReportCommand = gridDocument.CreateContextCommand(PopulateReportCommand.Key) as PopulateReportCommand;
                    populateReportCommand.Execute();

                    WidgetMetadataChangedCommand widgetDirtyCommand = gridDocument.CreateContextCommand("IntelliApp_WidgetMetadatChanged") as WidgetMetadataChangedCommand;
                    widgetDirtyCommand.SupportUndo = false;
                    widgetDirtyCommand.SupportUI = false;
                    widgetDirtyCommand.Execute();
                    // Every step above runs synchronously, so completion can be signalled at once.
                    this.TriggerExecutionFinished();
                }
            }
            else
            {
                this.TriggerExecutionFinished();
            }
        }

        /// <summary>
        /// Detaching with a new delegate works because delegates compare equal by target and
        /// method; this stops the handler from firing again on later runs of the same refresh
        /// command.
        /// </summary>
        protected virtual void RefreshCommand_OnExecutionFinished(Runtime.AES.Commands.ICommand source, CommandEventArgs e)
        {
            source.OnExecutionFinished -= new CommandExecuteFinishedDelegate(RefreshCommand_OnExecutionFinished);
            this.TriggerExecutionFinished();
        }

        /// <summary>
        /// Clone does not copy fetchData or blankExecution.
        /// </summary>
        public override object Clone()
        {
            return new RefreshGridCommand(_document);
        }
        #endregion
    }
}
