/*
 * Refreshes widgets or queries by first connecting their data sources one at a time and then
 * running the queries through the query manager. Execute decides what to refresh: explicit
 * override queries, a widget collection, the document itself when it is queriable, or every widget
 * found under the document. It then queues each needed data source in _dsToConnect. MoveToNextStep
 * and EstablishConnection form an asynchronous loop: each connection callback removes its source
 * and calls MoveToNextStep again. When the queue is empty, ExecutionBody builds and submits the
 * queries, and completion is signalled either directly or from the query thread's
 * ExecutionFinished event.
 */
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization.Widgets;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LanveRel.IntelliAppServices
{
    /// <summary>
    /// Command registered under Key; the static Execute and ExecuteUpdateStateOnly overloads build
    /// a configured instance and run it in one call.
    /// </summary>
    [CommandSettings(RefreshCommand.Key, // Key
                     true,               // Category
                     true)]              // Supports Undo

    public class RefreshCommand : DocCommand
    {
        #region Constants
        public const string Key = "IntelliApp_RefreshElement";
        #endregion

        #region Fields

        /// <summary>
        /// Cached from IntelliAppHost at the start of Execute so that EstablishConnection can reach
        /// the connection manager from the asynchronous callbacks.
        /// </summary>
        private IIntelliApp _intelliAppHost;

        /// <summary>
        /// When set, it takes precedence over _refreshables in both Execute and ExecutionBody, and
        /// the queries are submitted as given, without paging resets or new query creation.
        /// </summary>
        private IntelliQueryCollection _overridenQueries;
        private WidgetCollection _refreshables;

        /// <summary>
        /// Queue of data sources still waiting to connect; EstablishConnection always takes the
        /// head entry, and the callback removes whichever document it reports.
        /// </summary>
        private List<DataSourceDocument> _dsToConnect;

        /// <summary>
        /// If set to false, avoid updating the PrismMetadata. This must be done only when no modification occurred
        /// on the data/structural representation elements such as constraints, datasource, onscreen queries.
        /// </summary>
        private bool _updatePrismMetadata = true;

        /// <summary>
        /// Starts true and is only ever ANDed with connection results, so a single failed source
        /// stops the remaining connections and skips the query phase.
        /// </summary>
        private bool _sourcesConnectedSuccessfully = true;

        #endregion

        #region Constructors
        public RefreshCommand(IContext document) : base(document)
        {
            // The same defaults are repeated in both constructors; object-initializer settings in
            // the static helpers overwrite IsResettingPagedWidgets afterwards.
            IsResettingPagedWidgets = true;
            CustomExecutionFinished = true;
            SupportUI = true; // UI is required
            SupportUndo = false;
            ShowHourGlass = false;
        }

        public RefreshCommand(IContext document, object[] args) : base(document, args)
        {
            IsResettingPagedWidgets = true;
            CustomExecutionFinished = true;
            SupportUI = true; // UI is required
            SupportUndo = false;
            ShowHourGlass = false;
        }
        #endregion

        #region Properties

        /// <summary>
        /// True when nothing is left to connect (no queue or an empty one) or when a connection has
        /// already failed.
        /// </summary>
        private bool IsConnectionPhaseOver
        {
            get { return _dsToConnect == null || _dsToConnect.Count == 0 || !_sourcesConnectedSuccessfully; }
        }

        /// <summary>
        /// Drives the connect-then-query sequence. For example, with queue [A, B]: A connects and
        /// the queue becomes [B]; B fails, so the flag turns false, the phase ends, and the command
        /// finishes without running ExecutionBody. If both succeed, the queue empties and
        /// ExecutionBody runs inside the exception handler.
        /// </summary>
        private void MoveToNextStep()
        {
            if (IsConnectionPhaseOver)
            {
                if (_sourcesConnectedSuccessfully)
                {
                    // When RunSafe reports an exception it has already been caught and forwarded
                    // to the top level, so this path only signals completion and returns.
                    if (!new ExceptionHandler(
                            string.Intern(String.Concat("Command.", GetType().Name)), // Switch-based labelling
                            true, // Catch exceptions
                            true) // Forward exceptions to the top-level
                        .RunSafe(() =>
                    {
                        Executing(new CommandEventArgs(this));
                        ExecutionBody();
                    }))
                    {
                        TriggerExecutionFinished();
                        return;
                    }
                }
                else
                {
                    TriggerExecutionFinished();
                    return;
                }
            }
            else
            {
                // Sources remain and none has failed, so the next one is connected; the callback
                // re-enters this method.
                EstablishConnection();
            }
        }

        /// <summary>
        /// Raised from the query thread after a submitted query finishes. The handler detaches
        /// itself first, so a later query run on the same thread does not finish this command a
        /// second time.
        /// </summary>
        private void QueryThread_ExecutionFinished(object sender, EventArgs e)
        {
            ((QueryThread)sender).ExecutionFinished -= new EventHandler(QueryThread_ExecutionFinished);
            // This method is called by the thread.
            TriggerExecutionFinished();
        }

        /// <summary>
        /// Connects only the first queued source and passes IsUpdatingDatasource through. The
        /// callback updates the success flag, dequeues the source and recurses through
        /// MoveToNextStep, so sources connect strictly one after another.
        /// </summary>
        private void EstablishConnection()
        {
            if (_intelliAppHost == null) return;
            _intelliAppHost.IntelliApp.ConnectionManager.EstablishConnection(
                _dsToConnect[0],
                _env, 
                IsUpdatingDatasource,
                (dsdoc, isConnected) =>
                {
                    _sourcesConnectedSuccessfully &= isConnected;
                    _dsToConnect.Remove(dsdoc);
                    MoveToNextStep();
                });
        }

        /// <summary>
        /// Returns false only when dsdocs is empty; any element, even one already queued or
        /// currently being queried, makes it return true. For example, for [A, B, A] with A
        /// currently querying, the queue becomes [B] and the method returns true.
        /// </summary>
        private bool RegisterConnectionEstablishment(IEnumerable<DataSourceDocument> dsdocs)
        {
            // Tracks documents already seen in this input so duplicates are queued once; the
            // string values are never read.
            Dictionary<DataSourceDocument, string> _dsToConnect_state = new Dictionary<DataSourceDocument, string>();
            _dsToConnect = new List<DataSourceDocument>();
            bool continueExecution = false;
            // Snapshot of the sources the query thread is using at this moment; those are not
            // queued for another connection.
            Dictionary<DataSourceDocument, DataSourceDocument> queryingDSDocs = QueryManager.QueryThread.QueryingDatasources.ToDictionary(dsd => dsd, dsd => dsd);
            foreach (DataSourceDocument dsd in dsdocs)
            {
                if (_dsToConnect_state.ContainsKey(dsd) || queryingDSDocs.ContainsKey(dsd))
                {
                    continueExecution = true; // connection to this DS has already been registered, just continue the execution
                }
                else
                {
                    _dsToConnect_state.Add(dsd, string.Empty);
                    _dsToConnect.Add(dsd);
                    continueExecution = true;
                }
            }
            return continueExecution;
        }

        /// <summary>
        /// Resolves each widget's DataSourceDID through the information source manager; widgets
        /// whose source cannot be found are dropped, and Distinct keeps one entry per source.
        /// </summary>
        private bool RegisterConnectionEstablishment(WidgetCollection widgets)
        {
            InformationSourceManagerDocument ism = InformationSourceManagerDocument.GetManager();
            return RegisterConnectionEstablishment(
                widgets.Select(w => new { w = w, dsource = ism.GetDataSource(w.DataSourceDID) })
                       .Where(a => a.dsource != null)
                       .Select(a => a.dsource)
                       .Distinct());
        }

        /// <summary>
        /// Uses each query's own Datasource; queries without one are skipped before registration.
        /// </summary>
        private bool RegisterConnectionEstablishment(IntelliQueryCollection widgets)
        {
            return RegisterConnectionEstablishment(
                widgets.Select(w => new { w = w, dsource = w.Datasource })
                       .Where(a => a.dsource != null)
                       .Select(a => a.dsource)
                       .Distinct());
        }

        /// <summary>
        /// Unlike the collection overloads, this returns false when the source is unknown or
        /// already being queried, and Execute then finishes the command without running
        /// ExecutionBody.
        /// </summary>
        private bool RegisterConnectionEstablishment(IQueriable queriable)
        {
            DataSourceDocument dsdoc = InformationSourceManagerDocument.GetManager().GetDataSource((IIntelliDataObject)queriable);
            if (dsdoc == null) return false;
            if (QueryManager.QueryThread.QueryingDatasources.Contains(dsdoc)) return false;
            _dsToConnect = new List<DataSourceDocument>();
            _dsToConnect.Add(dsdoc);
            return true;
        }

        #region UpdateMetadata

        /// <summary>
        /// Non-owner queriables are ignored; an owner is wrapped in a one-element list for the list
        /// overload.
        /// </summary>
        private void UpdateMetadata(IQueriable queriable)
        {
            if (queriable is IPrismMetadataOwner == false) return;
            List<IPrismMetadataOwner> mdOwners = new List<IPrismMetadataOwner>();
            mdOwners.Add(queriable as IPrismMetadataOwner);
            UpdateMetadata(mdOwners);
        }

        /// <summary>
        /// Keeps only the widgets that implement IPrismMetadataOwner, preserving their order.
        /// </summary>
        private void UpdateMetadata(WidgetCollection widgets)
        {
            if (widgets == null || widgets.Count == 0) return;
            List<IPrismMetadataOwner> _mdOwners = new List<IPrismMetadataOwner>(widgets.Count);
            IPrismMetadataOwner mdOwner;
            for (int i = 0; i < widgets.Count; i++)
            {
                mdOwner = widgets[i] as IPrismMetadataOwner;
                if (mdOwner != null) _mdOwners.Add(mdOwner);
            }
            UpdateMetadata(_mdOwners);
        }

        private void UpdateMetadata(List<IPrismMetadataOwner> mdOwners)
        {
        }
        #endregion

        /// <summary>
        /// Paged widgets must have their paged row offset field set to 0 before refreshing and creating a new query.
        /// If User Interface sets the PageRowOffset property, then this offset is kept for a general refresh request of this widget.
        /// If User Interface wants to run a filter-like refresh, then the widget may be reset and the PageRowOffset will be 0.
        /// </summary>
        /// <param name="widgets"></param>
        private void ResetPagedWidget(IEnumerable<IWidget> widgets)
        {
            // Works on the given widgets together with their non-null linked widgets. Union
            // removes a linked widget that is also listed directly, and only IWidgetV2 instances
            // whose query builder has a positive offset are touched. For example, a widget at
            // offset 50 linked to one at offset 100 has both offsets set to 0.
            if (IsResettingPagedWidgets == false) return;
            IEnumerable<IWidgetV2> widgetsV2 = widgets
                .Union(
                 widgets.Select(www => www.LinkedWidget).Where(ww => ww != null)
                )
                .Select(w => new { w = w, wv2 = w as IWidgetV2 })
                .Where(a => a.wv2 != null && a.wv2.Data != null && a.wv2.Data.QueryBuilder != null && a.wv2.Data.QueryBuilder.PagedResultRowOffset > 0)
                .Select(a => a.wv2);

            foreach (IWidgetV2 w in widgetsV2)
                w.Data.QueryBuilder.PagedResultRowOffset = 0;
        }

        /// <summary>
        /// If true, updates the set of datasources used by this command's widgets and runs the refresh queries
        /// the new/updated datasources.
        /// </summary>
        public bool IsUpdatingDatasource
        {
            get;
            set;
        }

        public bool IsResettingPagedWidgets
        {
            get;
            set;
        }

        /// <summary>
        /// If true, the PPVC should execute this command synchronously, then override this boolean to ensure proper execution from this thread
        /// </summary>
        public static bool? ForceSyncRefresh
        {
            get;
            set;
        }

        /// <summary>
        /// If false, avoid updating the PrismMetadata. This must be done only when no modification occurred
        /// on the data/structural representation elements such as constraints, datasource, onscreen queries.
        /// </summary>
        public bool UpdatePrismMetadata
        {
            get { return _updatePrismMetadata; }
            set { _updatePrismMetadata = value; }
        }

        /// <summary>
        /// An IntelliAppManagerDocument reaches the app through its Parent; any other context is
        /// cast to IDocument and its Root is used, so a context that is not an IDocument throws
        /// here.
        /// </summary>
        private IIntelliApp IntelliAppHost
        {
            get
            {
                if (_document is IntelliAppManagerDocument) return (_document as IntelliAppManagerDocument).Parent as IIntelliApp;
                return ((IDocument)_document).Root as IIntelliApp;
            }
        }

        /// <summary>
        /// Resolved on each access with the same two-way choice as IntelliAppHost.
        /// </summary>
        private IntelliQueryManager QueryManager
        {
            get
            {
                if (_document is IntelliAppManagerDocument) return (_document as IntelliAppManagerDocument).QueryManager;
                return (((IDocument)_document).Root as IIntelliApp).IntelliApp.QueryManager;
            }
        }

        public WidgetCollection Refreshables
        {
            get { return _refreshables; }
            set { _refreshables = value; }
        }
        #endregion

        #region API

        /// <summary>
        /// Wraps the widget and its override into a one-element query collection, so the refresh
        /// takes the override-query path.
        /// </summary>
        public void Execute(IWidget queriable, IQuery overridenQuery)
        {
            Execute(new IntelliQueryCollection(IntelliQuery.Create((IQueriable)queriable, overridenQuery)));
        }

        /// <summary>
        /// Should be used to refresh the charts
        /// </summary>
        /// <param name="widgets"></param>
        public void Execute(WidgetCollection widgets)
        {
            // Only assigns _refreshables, so an earlier _overridenQueries on the same instance
            // would still take precedence.
            _refreshables = widgets;
            Execute();
        }

        public void Execute(IEnumerable<IWidget> widgets)
        {
            Execute(new WidgetCollection(widgets));
        }

        /// <summary>
        /// Handy if your queries have an override specified
        /// </summary>
        /// <param name="queries"></param>
        public void Execute(IntelliQueryCollection queries)
        {
            _overridenQueries = queries;
            Execute();
        }

        /// <summary>
        /// Trivial Static API to refresh a widget
        /// </summary>
        /// <param name="w"></param>
        /// <param name="resetPagedWidgets"></param>
        /// <param name="updateMetadata"></param>
        /// <param name="updateDatasource"></param>
        public static void Execute(IWidget w, bool resetPagedWidgets, bool updateMetadata, bool updateDatasource)
        {
            // The widget itself serves as the command context.
            if (w == null) return;
            WidgetCollection wc = new WidgetCollection(1);
            wc.Add(w);
            Execute(w, wc, resetPagedWidgets, updateMetadata, updateDatasource);
        }

        public static void Execute(IContext host, WidgetCollection widgets, bool resetPagedWidgets, bool updateMetadata, bool updateDatasource)
        {
            if (host == null)
            {
                // Without a host, the first widget becomes the context; an empty or null
                // collection does nothing.
                if (widgets == null || widgets.IsEmpty) return;
                host = widgets[0];
            }
            new RefreshCommand(host)
            {
                UpdatePrismMetadata = updateMetadata,
                IsResettingPagedWidgets = resetPagedWidgets,
                IsUpdatingDatasource = updateDatasource
            }.Execute(widgets);
        }
        public static void Execute(IContext host, IntelliQueryCollection queries, bool resetPagedWidgets, bool updateMetadata, bool updateDatasource)
        {
            // Unlike the widget overload, a null host does nothing, because no fallback context is
            // taken from the queries.
            if (host == null) return;
            new RefreshCommand(host)
            {
                IsResettingPagedWidgets = resetPagedWidgets,
                UpdatePrismMetadata = updateMetadata,
                IsUpdatingDatasource = updateDatasource
            }.Execute(queries);
        }

        public static void Execute(IContext host, IEnumerable<IWidget> widgets, bool resetPagedWidgets, bool updateMetadata, bool updateDatasource)
        {
            if (widgets == null) return;
            Execute(host, new WidgetCollection(widgets), resetPagedWidgets, updateMetadata, updateDatasource);
        }
        
        /// <summary>
        /// Static API performs query processing without getting data.
        /// Changes states of query structure and metadata.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="query"></param>
        public static void ExecuteUpdateStateOnly(IContext host, IIntelliQuery query)
        {
            if (host == null) return;
            if (query == null) return;
            ExecuteUpdateStateOnly(host, new IntelliQueryCollection(query));
        }

        public static void ExecuteUpdateStateOnly(IWidget widget)
        {
            if (widget == null) return;
            // Neither refreshables nor queries are set, so Execute chooses its target from the
            // widget itself, treating it as queriable or searching it for widgets.
            new RefreshCommand(widget) { UpdatePrismMetadata = false }.Execute();
        }

        public static void ExecuteUpdateStateOnly(IContext host, IEnumerable<IWidget> widgets)
        {
            if (widgets == null) return;
            ExecuteUpdateStateOnly(host, new WidgetCollection(widgets));
        }

        public static void ExecuteUpdateStateOnly(IContext host, IQueriable queriable)
        {
            if (host == null) return;
            if (queriable == null) return;
            ExecuteUpdateStateOnly(host, IntelliQuery.Create(queriable));
        }

        public static void ExecuteUpdateStateOnly(IContext host, WidgetCollection widgets)
        {
            // Runs a full refresh with paging reset, metadata update and data source update all
            // turned off.
            RefreshCommand.Execute(host, widgets, false, false, false);
        }

        public static void ExecuteUpdateStateOnly(IContext host, IntelliQueryCollection queries)
        {
            RefreshCommand.Execute(host, queries, false, false, false);
        }
        #endregion

        #region Command

        public override void Execute()
        {
            // Captured before the handler runs so that the later connection callbacks use the same
            // host.
            _intelliAppHost = IntelliAppHost;

            bool continueExecution = true;

            if (!new ExceptionHandler(
                    string.Intern("Command." + GetType().Name), // Switch-based labelling
                    true, // Catch exceptions
                    true) // Forward exceptions to the top-level
                .RunSafe(() =>
                {
                    // Be sure this document also exists
                    InformationSourceManagerDocument.GetManager();

                    // Chooses the target by priority: override queries, explicit widgets, a
                    // queriable document, then every widget found under the document. The found
                    // widgets are stored in _refreshables so that ExecutionBody builds their
                    // queries later.
                    if (_overridenQueries != null)
                    {
                        continueExecution = RegisterConnectionEstablishment(_overridenQueries);
                    }
                    else
                    {
                        if (_refreshables != null)
                        {
                            continueExecution = RegisterConnectionEstablishment(_refreshables);
                        }
                        else if (_document is IQueriable)
                        {
                            continueExecution = RegisterConnectionEstablishment(_document as IQueriable);
                        }
                        else
                        {
                            _refreshables = new WidgetCollection(Prism.Runtime.AES.Tools.Documents.Find<IWidget>((IDocument)_document, true));
                            continueExecution = RegisterConnectionEstablishment(_refreshables);
                        }
                    }
                }))
            {
                // An exception in registration ends the command here, because nothing has been
                // queued reliably.
                continueExecution = false;
            }

            // Registration that returned false, such as an empty widget set, finishes immediately
            // without connecting or querying.
            if (continueExecution)
                MoveToNextStep();
            else
                TriggerExecutionFinished();
        }

        /// <summary>
        /// Runs after every queued source has connected. It picks queries with the same priority as
        /// Execute, but for widgets it resets paging and builds new queries through the query
        /// manager.
        /// </summary>
        public override void ExecutionBody()
        {
            IntelliQueryManager qm = QueryManager;

            bool continueExecution = true;

            IntelliQueryCollection queries = null;

            if (_overridenQueries != null)
            {
                queries = _overridenQueries;
            }
            else if (_refreshables != null)
            {
                UpdateMetadata(_refreshables);
                ResetPagedWidget(_refreshables);
                queries = qm.CreateQueries(_refreshables);
            }
            else if (_document is IWidget)
            {
                // Reached when the document is a widget but not the queriable target chosen at
                // registration, or when no refreshables were set.
                IWidget w = _document as IWidget;
                ResetPagedWidget(new List<IWidget>() { w });
                UpdateMetadata(w);
                queries = qm.CreateQueries(new IQueriable[] { w });
            }

            if (queries != null)
            {
                // Subscribed before submitting, so a finish event raised by the query thread
                // cannot be missed.
                qm.QueryThread.ExecutionFinished += new EventHandler(QueryThread_ExecutionFinished);
                // A true result hands completion to the query thread, which calls
                // QueryThread_ExecutionFinished; on false the handler is detached and the command
                // finishes below.
                if (qm.Query(this, queries))
                {
                    continueExecution = false;
                }
                else
                {
                    qm.QueryThread.ExecutionFinished -= new EventHandler(QueryThread_ExecutionFinished);
                }
            }
            else if (_document is IRefresh)
            {
                (_document as IRefresh).Refresh();
            }
            else
            {
                // Thrown inside the RunSafe call in MoveToNextStep, which catches and forwards it,
                // so the command still reaches TriggerExecutionFinished.
                throw new NotImplementedException("Document type not supported for RefreshCommand");
            }
            
            // Skipped only when the query thread owns completion; the refresh and no-query paths
            // finish synchronously here.
            if (continueExecution) TriggerExecutionFinished();
        }
        #endregion
    }
}
