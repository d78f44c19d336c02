using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.DataMarks;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Relationships;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Tools;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.UalClient;

namespace LanveRel.IntelliAppServices.Query
{
    #region IntelliQueryManager
    /// <summary>
    /// The Query Manager for local IntelliQuery registry and query execution.
    /// </summary>
    public class IntelliQueryManager
    {
        #region Constructor(s)
        /// <summary>
        /// This constructor initializes all of the member fields to their
        /// initial values.
        /// </summary>
        /// <param name="owner">The IntelliApp that owns this <see
        /// cref="IntelliQueryManager"/>.</param>
        /// <param name="env">The <see cref="Prism.Runtime.AES.Host.Environment"/> object to use when executing queries.</param>
        /// <exception cref="PrismNullArgumentException"><i>owner</i> is null.</exception>
        protected internal IntelliQueryManager(IntelliAppManagerDocument owner, Prism.Runtime.AES.Host.Environment env)
        {
            // Verify that owner is not null.
            if (owner == null)
                throw Exceptions.NullReference("owner");

            _env = env;
            _owner = owner;
            _queryInfos = new QueryInfoCollection();
            _thread = CreateQueryThread();
        }
        #endregion

        #region Field(s)
        protected IntelliAppManagerDocument _owner;
        private QueryInfoCollection _queryInfos;
        protected QueryThread _thread;
        protected Prism.Runtime.AES.Host.Environment _env;
        #endregion

        internal void Dispose()
        {
            // A null _thread marks the manager as already disposed, so a second Dispose call does
            // nothing. The thread has to be cleared before the other fields are released.
            if (_thread == null)
                return;

            _thread.Dispose();
            _thread = null;

            _env = null;
            _owner = null;
            _queryInfos = null;
        }

        #region Property(s)
        #region QueryInfos
        /// <summary>
        /// Gets the collection of queriable information.
        /// </summary>
        /// <value>A <see cref="QueryInfoCollection"/>.</value>
        public QueryInfoCollection QueryInfos
        {
            get { return _queryInfos; }
        }
        #endregion
        #region QueryThread
        /// <summary>
        /// Gets the <see cref="QueryThread"/> that is utilized for registered Widget
        /// queries.
        /// </summary>
        public QueryThread QueryThread
        {
            get { return _thread; }
        }
        #endregion
        /// <summary>
        /// Gets the <see cref="IntelliAppManagerDocument"/> that uses this object.
        /// </summary>
        /// <value>An <see cref="IntelliAppManagerDocument"/>.</value>
        public IntelliAppManagerDocument Owner
        {
            get { return _owner; }
        }
        #endregion
        #region Method(s)
        #region GetQueryGenerationError
        /// <summary>
        /// The generation of the UAL query failed.
        /// </summary>
        /// <param name="exception">The error causing the UAL query failure.</param>
        /// <returns>A <see cref="QueryError"/> object.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "LanveRel.IntelliAppServices.Query.QueryInfo")]
        protected virtual QueryError GetQueryGenerationError(System.Exception exception)
        {
            return new QueryError(System.String.Format(Resources.Errors.QueryError_Generation, exception.Message), QueryErrorType.General, exception);
        }
        #endregion

        #region CreateQuery
        /// <summary>
        /// Creates a UAL IntelliQuery from a queriable object.
        /// </summary>
        /// <param name="q">The <see cref="IQueriable"/> to be converted to UAL.</param>
        /// <returns>A UAL <see cref="IntelliQuery"/> instance representing the <see cref="IQueriable"/> passed in on
        /// success, <b>null</b> on failure.</returns>
        public virtual IIntelliQuery CreateQuery(IQueriable q)
        {
            try
            {
                // Attempt to create the query based off of the element that is passed in.
                return IntelliQuery.Create(q);
            }
            catch (System.Exception e)
            {
                // Only widgets get a simulated failed query. Any other IQueriable whose query
                // creation throws ends with null, and the exception is swallowed.
                IWidget widget = q as IWidget;

                // if we were unable to create the UAL query, but we are dealing with a widget
                // (and can therefore gather more info about the widget) we simulate a query
                // in which the query has failed.
                if (widget != null)
                {
                    var manager = InformationSourceManagerDocument.GetManager();

                    // The simulated query still needs a UAL Query bound to the widget's data
                    // source, so the failed result can be reported against that source. The
                    // generation exception goes into the QueryResult as a QueryError rather than
                    // being rethrown.
                    Prism.Libraries.QuestionComposition.Data.Query ualQuery = new Prism.Libraries.QuestionComposition.Data.Query(manager.GetDataSource(q.DataSourceDID).DataSource);

                    return IntelliQuery.CreateSimulatedQuery(widget, new QueryResult(ualQuery, null, GetQueryGenerationError(e)));
                }
            }

            // otherwise we can't gather intelligent UI notification.
            return null;
        }
        #endregion
        #region CreateQueries
        /// <summary>
        /// Creates IntelliQueries from queriable objects.
        /// </summary>
        /// <param name="queries">The <see cref="IQueriable"/> to be converted to UAL.</param>
        /// <returns>A <see cref="IntelliQueryCollection"/> containing IntelliQuery instances representing the <see cref="IQueriable"/> passed in on
        /// success, <b>null</b> on failure.</returns>
        public virtual IntelliQueryCollection CreateQueries(IEnumerable<IQueriable> queries)
        {
            IntelliQueryCollection retval = new IntelliQueryCollection();

            foreach (IQueriable q in queries)
            {
                IIntelliQuery intellQuery = CreateQuery(q);

                // A null from CreateQuery means creation failed for a source that is not a widget.
                // Such entries are skipped, so the returned collection can hold fewer items than
                // the input, and an empty input gives an empty collection.
                if (intellQuery != null)
                    retval.Add(intellQuery);
            }

            return retval;
        }
        #endregion
        #region Query
        /// <summary>
        /// Executes a query.
        /// </summary>
        /// <param name="source">The <see cref="RefreshCommand"/> that started this request.</param>
        /// <param name="queries">A collection of <see cref="IIntelliQuery"/> to execute.</param>
        /// <returns><b>true</b> if the query completed, <b>false</b> otherwise.</returns>
        public virtual bool Query(RefreshCommand source, IntelliQueryCollection queries)
        {
            // Ensure that we have data to query
            // Do not execute this function if we are dealing in a null or empty set.
            if (queries == null || queries.IsEmpty)
                return false;

            // Clean the queries of any stray leftover queries that may still exist from
            // documents that are in the processes of being removed.
            for (int i = 0; i < queries.Count; )
            {
                // A query whose source is a document being removed is dropped, so no refresh runs
                // against a document that is going away. The index only advances when nothing is
                // removed, because RemoveAt shifts the next item into slot i. For example, with
                // three queries where the first is being removed, i stays 0 and the former second
                // query is checked next.
                if (queries[i].Source is IDocument && ((IDocument)queries[i].Source).IsInRemoveProcess)
                {
                    queries.RemoveAt(i);
                }
                else
                    i++;
            }

            // A second empty check is needed because the cleanup above can empty a collection that
            // was not empty on entry. In that case nothing reaches the query thread and false is
            // returned.
            if (queries.IsEmpty)
                return false;

            // A null ForceSyncRefresh means no override is in effect and the asynchronous path
            // below is used. Only an explicit true forces a synchronous query, so the data is in
            // place before this call returns.
            if (RefreshCommand.ForceSyncRefresh != null)
            {
                if (RefreshCommand.ForceSyncRefresh.Value == true)
                    return QueryThread.Query(queries, false, false); // Turn off async so we can ensure data.
            }

            // This is the default path, which passes true for both flags of QueryThread.Query. The
            // synchronous branch above passes false for both.
            return QueryThread.Query(queries, true, true);
        }
        #endregion
        #region CreateQueryThread
        /// <summary>
        /// Creats a query thread.  If adding support for custom <see cref="QueryThread">QueryThreads</see>, you should
        /// override this method and inject the new <see cref="QueryThread"/> here.
        /// </summary>
        /// <returns>A <see cref="QueryThread"/> that can be used for executing queries.</returns>
        protected virtual QueryThread CreateQueryThread()
        {
            return new QueryThread(this._env);
        }
        #endregion
        #region DrillThroughLinkedWidgets
        /// <summary>
        /// Returns the widget at the top of the specified <see cref="Data.IWidgetV2">widgets</see> chain of linked widgets.
        /// </summary>
        /// <param name="wgt">The <see cref="Data.IWidgetV2"/> to find the beginning of the linked widget chain.</param>
        /// <returns>The <see cref="Data.IWidgetV2"/> at the top of the linked widget chain.</returns>
        public static IWidget DrillThroughLinkedWidgets(IWidget wgt)
        {
            PrismNullArgumentException.VerifyNotNull(wgt, "wgt");

            // This follows LinkedWidget until it reaches a widget with no link and returns that
            // widget. A widget with no link returns itself. The loop has no cycle guard, so a
            // chain that links back on itself never ends.
            while (true)
            {
                if (wgt.LinkedWidget == null)
                    return wgt;

                wgt = wgt.LinkedWidget;
            }
        }
        #endregion
        #region UpdateWidgets
        /// <summary>
        /// Updates the <see cref="IWidget">widgets</see> with the <see cref="IntelliValue"/> specified.
        /// </summary>
        /// <param name="widgets">A collection of <see cref="IWidget">widgets</see> to update.</param>
        /// <param name="data">A <see cref="IntelliValue"/> to be applied to the <see cref="IWidget">widgets</see>.</param>
        /// <param name="refresh">An <see cref="System.Boolean"/> value indicating to update the underlying UAL query to be current with the widget input.</param>
        public void UpdateWidgets(WidgetCollection widgets, IntelliValue data, bool refresh)
        {
            if (widgets == null || data == null)
                return;

            var manager = InformationSourceManagerDocument.GetManager();

            IntelliQueryCollection queries = new IntelliQueryCollection(widgets.Count);

            for (int i = 0; i < widgets.Count; i++)
            {
                // Each widget gets the value migrated to its own data source and is updated on the
                // axis that the collection recorded for it. The query is built only after
                // UpdateInput, so it reflects the new input.
                widgets[i].UpdateInput(data.TryMigrate(manager.GetDataSource(widgets[i])), widgets.GetAxis(widgets[i]));

                IIntelliQuery query = IntelliQuery.Create(widgets[i]);

                if (query != null)
                    queries.Add(query);
            }

            // With refresh false, the inputs are updated but no queries run. ChangeWidgetsData
            // relies on this so that it can run one combined refresh at the end.
            if (refresh)
                RefreshCommand.ExecuteUpdateStateOnly(Owner, queries);
        }
        #endregion
        #region AddInputToWidget
        /// <summary>
        /// Adds a selectEx object as an input for another widget.
        /// </summary>
        /// <param name="inputWidget">The <see cref="IWidget">widget</see> to add a selection value as input to
        /// <paramref name="outputWidget">outputWidget</paramref>.</param>
        /// <param name="outputWidget">The <see cref="IWidget">widget</see> that is updated as a derivative of
        /// <paramref name="inputWidget">inputWidget's</paramref> selection.</param>
        /// <param name="axis">The <see cref="Panel.PanelType">axis</see> to update the <paramref name="outputWidget">outputWidget</paramref> on.</param>
        /// <param name="isUpdatingWidgetMetadata">An option to update <paramref name="outputWidget">outputWidget</paramref>'s metadata when
        /// <paramref name="inputWidget">inputWidget</paramref>'s <see cref="IntelliValue"/> changes.</param>
        /// <param name="queryWidget">An option to query the data source when the <paramref name="outputWidget">output's</paramref> <see cref="IntelliValue"/> has changed.</param>
        public void AddInputToWidget(
            ISelectionWidget inputWidget,     // Mashup widget
            IWidget outputWidget,
            PanelType axis,
            bool isUpdatingWidgetMetadata,
            bool queryWidget
            )
        {
            // Verify that we got valid arguments
            if (inputWidget == null)
                throw Exceptions.NullReference("inputWidget");

            if (outputWidget == null)
                throw Exceptions.NullReference("outputWidget");

            var manager = InformationSourceManagerDocument.GetManager();

            #region Check_For_Migratable_Parameters

            DataSourceDocument outputDataSource = manager.GetDataSource(outputWidget),
                inputDataSource = manager.GetDataSource(inputWidget);

            // Linking widgets across data sources is only allowed when every non-Block selection
            // dimension can migrate to the output's data source. If any one cannot, the method
            // returns without recording a relationship or updating anything. Block dimensions are
            // never checked.
            if(outputDataSource != inputDataSource)
            {
                DimensionDictionary dims = inputWidget.GetDimensions(PanelType.Selection);

                for (int i = 0; i < dims.Count; i++)
                        if (!SlicerTools.CanMigrate(dims[i], outputDataSource))
                            return;
            }

            #endregion

            WidgetToWidgetRelationship relationship = null;

                // Each input widget has at most one WidgetToWidgetRelationship, keyed by its DID.
                // It is created the first time the input gets an output.
                if (!Owner.WidgetRelationships.ContainsKey(inputWidget.DID))
                {
                    relationship = new WidgetToWidgetRelationship(inputWidget);
                    Owner.WidgetRelationships.Add(relationship);
                }
                else
                    relationship = Owner.WidgetRelationships[inputWidget.DID];

                // A second link to the same output is ignored. The axis from the first
                // AddInputToWidget call is kept, even if a later call passes a different axis.
                if (!relationship.Outputs.ContainsKey(outputWidget.DID))
                    relationship.Outputs.Add(new WidgetRelationshipOutput(outputWidget, axis, null));

            // Updates the data on the output widget.
            if (isUpdatingWidgetMetadata)
            {
                IntelliValue data = inputWidget.CurrentValue;

                // If the input widget has no current value, the relationship is still recorded but
                // the output widget is left unchanged.
                if (data != null)
                {
                        outputWidget.UpdateInput(data.TryMigrate(manager.GetDataSource(outputWidget)), axis);
                        var query = IntelliQuery.Create(outputWidget);

                    // The metadata-changed command is run only if the output widget registers it,
                    // so widgets without the command are skipped quietly.
                    if (((IContext)outputWidget).ContextCommands.ContainsKey("IntelliApp_WidgetMetadatChanged"))
                        ((IContext)outputWidget).CreateContextCommand("IntelliApp_WidgetMetadatChanged").Execute();

                        // With queryWidget false, the output's input is updated but its data is
                        // not queried.
                        if (queryWidget)
                            RefreshCommand.ExecuteUpdateStateOnly(_owner, query);
                }
            }
        }
        #endregion
        #region GetAffectedWidgets
        /// <summary>
        /// Determines the set of <see cref="IWidget">widgets</see> that would be affected by the specified <i>inputWidget's</i> <see cref="IntelliValue">input values</see>.
        /// </summary>
        /// <param name="inputWidget">The input <see cref="ISelectionWidget"/> to determine the affected widgets.</param>
        /// <returns>An <see cref="IEnumerable{T}"/> of <see cref="IWidget">widgets</see> relying on the widget specified.</returns>
        public IEnumerable<IWidget> GetAffectedWidgets(ISelectionWidget inputWidget)
        {
            // A null input gives an empty list rather than an exception.
            if (inputWidget == null)
                return new List<IWidget>(0);

            IntelliValue input = inputWidget.CurrentValue;

            // Store the result in a WidgetCollection.
            var manager = InformationSourceManagerDocument.GetManager();

            DataSourceDocument datasource = manager.GetDataSource(inputWidget);

            // Get all of the relationships that are connected to the input widget.
            WidgetCollection widgetsToApplyOn = new WidgetCollection();

            // GetAffectedWidgets and ChangeWidgetsData share this pruning loop, which also changes
            // the relationships. Each output is dropped when its document is no longer in the RDT,
            // or when a non-Block selection dimension cannot migrate to its data source. Only then
            // is it kept along with its axis. Keep the two copies the same.
            if (datasource != null && Owner.WidgetRelationships.ContainsKey(inputWidget.DID))
            {
                DataSourceDocument uniqueOutput = null;

                IWidget outputWidget = null;

                DimensionDictionary dims = inputWidget.GetDimensions(PanelType.Selection);

                var relationship = Owner.WidgetRelationships[inputWidget.DID];

                // The index only advances when an output is kept, because RemoveAt shifts the next
                // output into slot i.
                for (int i = 0; i < relationship.Outputs.Count; )
                {
                    bool acceptable = true;

                    // if the document contains the document then try to add it.
                    if (!_env.RDT.ContainsDocument(relationship.Outputs[i].Key))
                        acceptable = false;

                    // The document no longer is in the RDT, remove it.  Otherwise
                    // return it.
                    if (acceptable)
                    {
                        outputWidget = relationship.Outputs[i].OutputWidget(_env);

                        uniqueOutput = manager.GetDataSource(outputWidget);

                        // If the datasources are different, and they aren't migratable, make it an unacceptable input.
                        if (uniqueOutput != null && uniqueOutput != datasource)
                        {
                            for (int j = 0; j < dims.Count; j++)
                            {
                                    if (!SlicerTools.CanMigrate(dims[j], uniqueOutput))
                                        acceptable = false;
                            }
                        }
                    }

                    // The document no longer exists, remove from relationships.
                    // the datasource couldn't be migrated or was referencing free form blocks, filtered out.
                    if (!acceptable)
                        relationship.Outputs.RemoveAt(i);
                    else
                    {
                        widgetsToApplyOn.Add(outputWidget, relationship.Outputs[i].Axis);
                        i++;
                    }
                }

                // A relationship that has lost all its outputs is removed, so the ContainsKey test
                // finds it missing next time.
                if (relationship.Outputs.IsEmpty)
                {
                    Owner.WidgetRelationships.Remove(relationship.Key);
                }
            }

            // if we are participating in the scope at all then we are going to have to add widgets to the list.
            if (datasource != null && (inputWidget.ScopeBinding & ScopeBindings.AffectsScope) != 0)
            {
                var parent = ScopeContainer.GetFirstScopeContainerHost(inputWidget);

                if (parent != null)
                {
                    widgetsToApplyOn.Add(parent.ScopeContainer.GetAffectedWidgets(inputWidget, widget => !widgetsToApplyOn.Contains(widget)));
                }
            }

            // Add all of the widgets that share the same parent local and datamark selection hookup

            IEnumerable<IWidget> localWidgets = ((IDocument)inputWidget).Parent.Children
                                                    .OfType<IWidgetV2>()
                                                    .Where(w => widgetsToApplyOn.ContainsKey(w.DID) == false && w.Data != null && w.Data.DataMarks.DataMarks.OfType<SelectionWidgetDataMark>().FirstOrDefault(dm => dm.IsDataMarkInput(inputWidget)) != null).Select(w => (IWidget)w);
            localWidgets = localWidgets.Union(((IDocument)inputWidget).Parent.Children.OfType<IWidget>().Where(w => widgetsToApplyOn.ContainsKey(w.DID) == false && w.LinkedWidget is IWidgetV2 && ((IWidgetV2)w.LinkedWidget).Data.DataMarks.DataMarks.OfType<SelectionWidgetDataMark>().FirstOrDefault(dm => dm.IsDataMarkInput(inputWidget)) != null));

            widgetsToApplyOn.Add(localWidgets);

            // Add all of the widgets that share the same parent global hookup

            IEnumerable<IWidget> globalWidgets = ((IDocument)inputWidget).Parent.Children
                                                    .OfType<IWidgetV2>()
                                                    .Where(w => widgetsToApplyOn.ContainsKey(w.DID) == false && w.Data != null && w.Data.DataMarks.DataMarks.OfType<GlobalScopeDataMark>().FirstOrDefault(dm => dm.Host.DatasourceId == inputWidget.DataSourceDID) != null).Select(w => (IWidget)w);
            globalWidgets = globalWidgets.Union(((IDocument)inputWidget).Parent.Children.OfType<IWidget>().Where(w => widgetsToApplyOn.ContainsKey(w.DID) == false && w.LinkedWidget is IWidgetV2 && ((IWidgetV2)w.LinkedWidget).Data.DataMarks.DataMarks.OfType<GlobalScopeDataMark>().FirstOrDefault(dm => dm.Host.DatasourceId == inputWidget.DataSourceDID) != null));

            widgetsToApplyOn.Add(globalWidgets);

            return widgetsToApplyOn;
        }
        #endregion
        #region ChangeWidgetsData
        /// <summary>
        /// Updates the <see cref="IQueriable">widgets</see> to the <see cref="IntelliValue">value</see>, specifically those that are
        /// participating in any relationships.
        /// </summary>
        /// <param name="inputWidget">The <see cref="IWidget"/> that was updated.</param>
        /// <param name="updateOutgoingWidgets">An option to retrieve the widgets that this widget participates in to ensure
        /// that they are updated as well.</param>
        /// <param name="updateScopeHierarchy">An option to retrieve the higher ranking widgets that participate in this widget's
        /// scope (if any) and, when true will update their values.</param>
        /// <param name="refresh">An <see cref="System.Boolean"/> value indicating to update the underlying UAL query to be current with the widget input.</param>
        /// <remarks>This does not update the input widget, just the other widgets.</remarks>
        public void ChangeWidgetsData(
            ISelectionWidget inputWidget,     // Mashup widget
            bool updateOutgoingWidgets,
            bool updateScopeHierarchy,
            bool refresh
            )
        {
            // Verify that we have a valid input widget
            if (inputWidget == null)
                return;

            // mark the widget as dirty, so that its presentation can be regenerated. Sometimes we skip the execution of <see cref="RefreshCommand"/> for recently
            // updated context values.
            ((IDocument)inputWidget).IsDirty = true;

            IntelliValue data = inputWidget.CurrentValue;

            var manager = InformationSourceManagerDocument.GetManager();

            DataSourceDocument datasource = manager.GetDataSource(inputWidget);

            // Get all of the relationships that are connected to the input widget.
            WidgetCollection widgetsToApplyOn = new WidgetCollection();

            if (datasource != null && Owner.WidgetRelationships.ContainsKey(inputWidget.DID))
            {
                // Get the downstream data marks to update.
                if (updateOutgoingWidgets)
                {
                    DataSourceDocument uniqueOutput = null;

                    IWidget outputWidget = null;

                    DimensionDictionary dims = inputWidget.GetDimensions(PanelType.Selection);

                    var relationship = Owner.WidgetRelationships[inputWidget.DID];

                    #region AddInput

                    for (int i = 0; i < relationship.Outputs.Count; )
                    {
                        bool acceptable = true;

                        // if the document contains the document then try to add it.
                        if (!_env.RDT.ContainsDocument(relationship.Outputs[i].Key))
                            acceptable = false;

                        // The document no longer is in the RDT, remove it.  Otherwise
                        // return it.
                        if (acceptable)
                        {
                            outputWidget = relationship.Outputs[i].OutputWidget(_env);

                            uniqueOutput = manager.GetDataSource(outputWidget);

                            // If the datasources are different, and they aren't migratable, make it an unacceptable input.
                            if (uniqueOutput != null && uniqueOutput != datasource)
                            {
                                for (int j = 0; j < dims.Count; j++)
                                {
                                        if (!SlicerTools.CanMigrate(dims[j], uniqueOutput))
                                            acceptable = false;
                                }
                            }
                        }

                        // The document no longer exists, remove from relationships.
                        // the datasource couldn't be migrated or was referencing free form blocks, filtered out.
                        if (!acceptable)
                            relationship.Outputs.RemoveAt(i);
                        else
                        {
                            widgetsToApplyOn.Add(outputWidget, relationship.Outputs[i].Axis);
                            i++;
                        }
                    }

                    if (relationship.Outputs.IsEmpty)
                    {
                        Owner.WidgetRelationships.Remove(relationship.Key);
                    }

                    #endregion

                    #region RemoveInputs

                    // Sets that this input previously supplied, found by Owner equal to the
                    // input's DID, are removed from each output's panel before the new value is
                    // applied. Without this, old selections would pile up next to the new ones.
                    foreach (IWidget output in widgetsToApplyOn)
                    {
                        WidgetPanel panel = output.Panels.Where(p => p.Type == relationship.Outputs[output.DID].Axis).FirstOrDefault();

                        if (panel != null)
                        {
                            // The sets are copied into an array first, because RemoveInputs
                            // changes panel.Sets.
                            Set[] previousSets = (Set[])panel.Sets.ToArray(typeof(Set));

                            var toRemove = previousSets.Where(s => s.Owner == inputWidget.DID).Select(s => s.Dimensionality);

                            if (toRemove.Count() != 0)
                                output.RemoveInputs(new DimensionDictionary(toRemove), relationship.Outputs[output.DID].Axis);
                        }
                    }

                    #endregion

                    if (data != null)
                    {
                        // The refresh flag is false here, because the single RefreshCommand at the
                        // end covers all collected widgets.
                        UpdateWidgets(widgetsToApplyOn, data, false);
                    }
                }
            }

            // if we are participating in the scope at all then we need to update those widgets.
            if (datasource != null && (inputWidget.ScopeBinding & ScopeBindings.AffectsScope) != 0)
            {
                if (updateScopeHierarchy)
                {
                    var parent = ScopeContainer.GetFirstScopeContainerHost(inputWidget);

                    if (parent != null)
                    {
                        var scopeContainerSets = parent.ScopeContainer.Sets
                                                                      .ToDictionary(s => s.Dimensionality);

                        if (data != null)
                        {
                            // we need to check to see if the updated values are using scope parameters that are engaged.
                            if (data.ValueAsTuple.OfType <Set>().All(s => s.IsDimension == true && (scopeContainerSets.ContainsKey(s.Dimensionality) == false || scopeContainerSets[s.Dimensionality].IsDimension == true)) == false)
                            {
                                bool ancestorUpdated = false;

                                // at this point we need to determine if the updates about to occur are against parameters that are not owned by the widget.
                                // if they are then we need to update this widget, as it is being overidden.
                                if(inputWidget.IsInScopeHierarchy == true)
                                {
                                    foreach(Set set in data.ValueAsTuple.OfType <Set>())
                                    {
                                        Set scopeSet;

                                        if (scopeContainerSets.TryGetValue(set.Dimensionality, out scopeSet) == true && scopeSet.Owner != ((IDocument)inputWidget).DID && AssignableTools.IsEqual(scopeSet, set) == false)
                                        {
                                            ancestorUpdated = true;
                                        }
                                    }
                                }

                                // if we need to then update it now.
                                if (ancestorUpdated == true && widgetsToApplyOn.ContainsKey(((IDocument)inputWidget).DID) == false)
                                {
                                    // make sure that the widget is updated...so that when we ancestor-update it, it
                                    // follows that dimension correctly.
                                    widgetsToApplyOn.Add(inputWidget);
                                }

                                // we may have just been updated by some scope based widget, if so we want to update the widget with the current
                                // scope so that it doesn't lose its selections. If we are the ones causing the update we want to ensure that the
                                // correct selection is maintained.
                                bool inputWidgetUpdated = parent.ScopeContainer.Update(((IDocument)inputWidget).DID, data, JoinBehavior.IgnoreExisting, updateScopeHierarchy);

                                // if the input widget participates in scope, and it was updated through scope, then we need to update the in-scope
                                // that this widget addresses.
                                if (inputWidgetUpdated == true)
                                {
                                    IWidget[] widgets = parent.ScopeContainer.GetAffectedWidgets(inputWidget, widget => widgetsToApplyOn.Contains(widget) == false).ToArray();

                                    // The scope wrap is added only when refreshing and when there
                                    // are affected scope widgets. Build may return null, and in
                                    // that case nothing is added.
                                    if(refresh == true && widgets.Length > 0)
                                    {
                                        var wrap = ScopeContainerQueryWrap.Build(inputWidget, parent.ScopeContainer, inputWidget.DataSourceDID);

                                        if(wrap != null)
                                            widgetsToApplyOn.Add(wrap);
                                    }

                                    widgetsToApplyOn.Add(widgets);

                                    // last we want to update any widgets that might be participating as an output to the in-scope widgets
                                    // we might very well have overwritten some inputs.
                                    foreach (var widget in widgets)
                                    {
                                        // Outputs of the widgets updated through scope are added
                                        // too, because their inputs may have been overwritten.
                                        // Outputs that are already collected are left out.
                                        widgetsToApplyOn.Add(_owner.GetOutputWidgets(widget).Where(ow => widgetsToApplyOn.ContainsKey(ow.DID) == false));
                                    }

                                    // as well we want to update any twoway bound widgets. Their current selections are now in-scope.
                                    foreach (var widget in parent.ScopeContainer.GetTwoWayBoundWidgets(inputWidget))
                                    {
                                        widgetsToApplyOn.Add(_owner.GetOutputWidgets(widget).Where(ow => widgetsToApplyOn.ContainsKey(ow.DID) == false));
                                    }
                                }
                            }
                            else
                            {
                                // we need to update the scope, since that value took precedence...weird.
                                parent.ScopeContainer.Update(((IDocument)inputWidget).DID, data, JoinBehavior.IgnoreNew, true);
                            }
                        }
                    }
                }
            }

            #region Add local widgets.

            // Add all of the widgets that share the same parent and locally attached.

            IEnumerable<IWidget> localWidgets = ((IDocument)inputWidget).Parent.Children
                                                    .OfType<IWidgetV2>()
                                                    .Where(w => widgetsToApplyOn.ContainsKey(w.DID) == false && w.Data != null && w.Data.DataMarks.DataMarks.OfType<SelectionWidgetDataMark>().FirstOrDefault(dm => dm.IsDataMarkInput(inputWidget)) != null).Select(w => (IWidget)w);
            localWidgets = localWidgets.Union(((IDocument)inputWidget).Parent.Children.OfType<IWidget>().Where(w => widgetsToApplyOn.ContainsKey(w.DID) == false && w.LinkedWidget is IWidgetV2 && ((IWidgetV2)w.LinkedWidget).Data.DataMarks.DataMarks.OfType<SelectionWidgetDataMark>().FirstOrDefault(dm => dm.IsDataMarkInput(inputWidget)) != null));

            widgetsToApplyOn.Add(localWidgets);

            #endregion

            #region Add global widgets.

            // Add all of the widgets that share the same parent and globally attached.

            IEnumerable<IWidget> globalWidgets = ((IDocument)inputWidget).Parent.Children
                                                    .OfType<IWidgetV2>()
                                                    .Where(w => widgetsToApplyOn.ContainsKey(w.DID) == false && w.Data != null && w.Data.DataMarks.DataMarks.OfType<GlobalScopeDataMark>().FirstOrDefault(dm => dm.Host.DatasourceId == inputWidget.DataSourceDID) != null).Select(w => (IWidget)w);
            globalWidgets = globalWidgets.Union(((IDocument)inputWidget).Parent.Children.OfType<IWidget>().Where(w => widgetsToApplyOn.ContainsKey(w.DID) == false && w.LinkedWidget is IWidgetV2 && ((IWidgetV2)w.LinkedWidget).Data.DataMarks.DataMarks.OfType<GlobalScopeDataMark>().FirstOrDefault(dm => dm.Host.DatasourceId == inputWidget.DataSourceDID) != null));

            widgetsToApplyOn.Add(globalWidgets);

            #endregion

            // Update the state of the collected widgets with the <see cref="RefreshCommand"/>.
            if (!widgetsToApplyOn.IsEmpty)
            {
                // A single RefreshCommand covers every collected widget. With refresh false, the
                // inputs and scope are updated but no query runs.
                if (refresh)
                    RefreshCommand.Execute(Owner, widgetsToApplyOn, true, false, true);
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
