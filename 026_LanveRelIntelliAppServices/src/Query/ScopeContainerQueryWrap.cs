/*
 * Builds and runs a query over a scope container's data source, then feeds its results back into
 * the selections of other widgets in that container. Build returns null unless the global scope
 * query setting is on and the container's values come from at least two distinct sources. When it
 * does build, it intersects the row sets of every selection widget bound to the data source, and
 * sends the initiating widget's sets to the query scope. Results reach UpdateQueriable, which
 * groups the returned members by dimension and passes them on, on the environment thread, to the
 * selectors that affect the scope. The wrap lives from BeginUpdate to EndUpdate: when the
 * EndUpdate command finishes, the wrap disposes itself and drops its references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Resources;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

namespace LanveRel.IntelliAppServices.Query
{
    /// <summary>
    /// Defines a <see cref="ScopeContainer"/> query wrap.
    /// </summary>
    public class ScopeContainerQueryWrap : QueryWrapBase, IExplicitlyConnected, ISelectionWidget, IWidget
    {
        /// <summary>
        /// Container whose sets and values are read and updated; null after Dispose.
        /// </summary>
        private ScopeContainer _host;
        /// <summary>
        /// Widget whose selection started the query; it may be null, and it is excluded from the
        /// selectors that get updated.
        /// </summary>
        private ISelectionWidget _initiatingWidget;

        /// <summary>
        /// Only Build calls this. The base receives the host environment, the container's query id
        /// and the data source tag.
        /// </summary>
        private ScopeContainerQueryWrap(ScopeContainer host, ISelectionWidget initiatingWidget,
            Prism.Libraries.QuestionComposition.Data.Query query)
            : base(host.Host.GetEnvironment(), ScopeContainer.GetQueryId(host.Host), query.DataSource.Tag)
        {
            _host = host;
            _initiatingWidget = initiatingWidget;
            Query = query;
        }

        #region API
        /// <summary>
        /// Gets the host.
        /// </summary>
        public ScopeContainer Host
        {
            get
            {
                return _host;
            }
        }

        /// <summary>
        /// Creates a command.
        /// </summary>
        /// <param name="key">A command global identifier.</param>
        /// <returns>A command or null if given command global id was not found.</returns>
        public override ICommand CreateContextCommand(string key)
        {
            // Each command is bound to this wrap; any other key yields null, so the caller gets no
            // command.
            switch (key)
            {
                case "IntelliApp.BeginUpdate":
                    return new BeginUpdateCommand(this);

                case "IntelliApp.EndUpdate":
                    return new EndUpdateCommand(this);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Method is invoked when command execution has finished.
        /// </summary>
        /// <param name="source">A command which state has changed.</param>
        /// <param name="e">An event arguments to translat.</param>
        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            // Ending the update releases the wrap, so it must not be used after EndUpdate
            // completes.
            if (source is EndUpdateCommand)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public override void Dispose()
        {
            // The base is disposed first, and then the references are cleared; after this, code
            // that reads _host must check Disposed.
            base.Dispose();
            _host = null;
            _initiatingWidget = null;
            _qthread = null;
        }

        /// <summary>
        /// Gets the attached properties.
        /// </summary>
        public PropertyBag AttachedProperties
        {
            get
            {
                // No properties are attached; callers receive null, not an empty bag.
                return null;
            }
        }

        /// <summary>
        /// Plain storage; the wrap never reads these panels itself.
        /// </summary>
        WidgetPanel[] IWidget.Panels
        {
            get;
            set;
        }

        IWidget IWidget.LinkedWidget
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// These IWidget members carry no data: dimensions are null and input changes are ignored.
        /// </summary>
        DimensionDictionary IWidget.GetDimensions(PanelType axis)
        {
            return null;
        }

        void IWidget.UpdateInput(IntelliValue v, PanelType axis)
        {
        }

        void IWidget.RemoveInputs(DimensionDictionary dims, PanelType axis)
        {
        }

        /// <summary>
        /// Selection requests are never applied; both methods report that nothing changed.
        /// </summary>
        bool ISelectionWidget.SetSelection(SelectionChangedSources source, IntelliValue value, bool updateOutgoingWidgets,
            bool updateScopeHierarchy, bool refresh)
        {
            return false;
        }

        bool ISelectionWidget.ClearSelection(SelectionChangedSources source, bool updateOutgoingWidgets,
            bool updateScopeHierarchy, bool refresh)
        {
            return false;
        }

        ScopeBindings ISelectionWidget.ScopeBinding
        {
            get;
            set;
        }

        bool ISelectionWidget.IsAutoUpdateEnabled
        {
            get;
            set;
        }

        IntelliValueType ISelectionWidget.SelectionType
        {
            get
            {
                // The wrap reports a tuple selection type even though CurrentValue is always null.
                return IntelliValueType.Tuple;
            }
        }

        IntelliValue ISelectionWidget.CurrentValue
        {
            get
            {
                return null;
            }
        }

        IEnumerable<string> IExplicitlyConnected.GetAffectedIds()
        {
            // After Dispose, _host is null, so an empty list is returned instead of querying the
            // container.
            if (Disposed)
                return new string[0];
            // DIDs of the container's widgets that are affected by this wrap's data source.
            return _host.GetAffectedWidgets(DataSourceDID).Select(w => w.DID);
        }

        /// <summary>
        /// Groups the members returned by the query per dimension and updates the selections of the connected widgets.
        /// </summary>
        /// <param name="queryResult">Executed query.</param>
        /// <param name="result">Query result.</param>
        public override void UpdateQueriable(IIntelliQuery queryResult, QueryResult result)
        {
            // Only UAL reader results are processed; any other result returns early and skips the
            // base update.
            var reader = result.ResultObj as UalDataReader;
            if (reader == null)
                return;

            // Each inner dictionary works as a set, so a member repeated across rows is stored
            // once. For example, rows (East,2020) and (West,2020) give Region {East,West} and Year
            // {2020}.
            Dictionary<IMember, bool> members;
            var groupedResults = new Dictionary<IDimension, Dictionary<IMember, bool>>();
            while (reader.Read())
            {
                foreach (IMember member in reader.ForegroundMembers)
                {
                    // Each foreground member is expected to be an IMemberExpression, so that its
                    // dimension can serve as the group key.
                    var dimension = ((IMemberExpression)member).ParentDimension;
                    if (!groupedResults.TryGetValue(dimension, out members))
                    {
                        members = new Dictionary<IMember, bool>();
                        groupedResults.Add(dimension, members);
                    }
                    members[member] = true;
                }
            }
            // Widget selections are updated before the base handles the result.
            UpdateWidgetsSelections(groupedResults);
            base.UpdateQueriable(queryResult, result);
        }
        #endregion

        #region Static methods and properties
        /// <summary>
        /// A selector is kept when it is not the initiating widget, is not nested in another
        /// widget, uses the given data source, shares a binding flag, and has a current value.
        /// ToArray takes a snapshot, so selection changes made during the update do not change the
        /// list.
        /// </summary>
        private static IEnumerable<ISelectionWidget> GetSelectors(ScopeContainer host, ISelectionWidget initiatingWidget,
            ScopeBindings binding, string datasourceId)
        {
            return host.Host.EnumerateDescendants<ISelectionWidget>().Where(w => w != initiatingWidget &&
                !(w.Parent is IWidget) && ((IWidget)w).DataSourceDID == datasourceId &&
                (binding & w.ScopeBinding) != 0 && w.CurrentValue != null).ToArray();
        }

        private void UpdateWidgetsSelections(Dictionary<IDimension, Dictionary<IMember, bool>> groupedResults)
        {
            // Called from another thread, the method re-invokes itself on the environment thread
            // with the same grouped results and returns.
            if (_host.Host.GetEnvironment().InvokeRequired)
            {
                _host.Host.GetEnvironment().Invoke(new Action<Dictionary<IDimension, Dictionary<IMember, bool>>>(
                    UpdateWidgetsSelections), groupedResults);
                return;
            }

            var qmanager = (_host.Host.Root as IIntelliApp).IntelliApp.QueryManager;
            var widgetsToRefresh = new Collections.WidgetCollection();
            Dictionary<IDimension, IDimension> initiatingWidgetsDimensions;

            if (_initiatingWidget != null)
            {
                var selValue = _initiatingWidget.CurrentValue;

                // Non-measure selection dimensions of the initiating widget, keyed by themselves
                // so lookups are quick.
                initiatingWidgetsDimensions = ((IWidget)_initiatingWidget).GetDimensions(PanelType.Selection).Where(
                        d => d.DimensionType != DimensionTypes.Measure).ToDictionary(d => d, d => d);
            }
            else
                initiatingWidgetsDimensions = new Dictionary<IDimension, IDimension>();
            // One global scope set per dimensionality; ToDictionary throws if two sets share a
            // dimensionality.
            var globalScopeSets = _host.Sets.ToDictionary(s => s.Dimensionality);
            // The initiating widget's dimensions stay ignored only while selectors are updated;
            // the finally block removes them even if an update throws.
            _host.AddIgnoredDimensions(initiatingWidgetsDimensions.Values);
            try
            {
                Dictionary<IDimension, IDimension> widgetDims;
                bool? updated;

                foreach (var s in GetSelectors(_host, _initiatingWidget, ScopeBindings.AffectsScope, DataSourceDID))
                {
                    updated = UpdateWidgetSelection(groupedResults, s, initiatingWidgetsDimensions,
                                                    globalScopeSets, out widgetDims);

                    // Both null (skipped) and false leave the widget and its dependants
                    // unrefreshed.
                    if (updated != null && updated.Value)
                    {
                        // The selector is added once, then the widgets the query manager finds
                        // affected by it. The initiating widget is added only if the selector has
                        // a dimension that the initiating widget lacks.
                        if (!widgetsToRefresh.ContainsKey(s.DID))
                            widgetsToRefresh.Add((IWidget)s);

                        widgetsToRefresh.Add(qmanager.GetAffectedWidgets(s).Where(
                            w => !widgetsToRefresh.ContainsKey(w.DID) &&
                                (w != _initiatingWidget || !widgetDims.Keys.All(
                            d => initiatingWidgetsDimensions.ContainsKey(d)))));
                    }
                }
            }
            finally
            {
                _host.RemoveIgnoredDimensions(initiatingWidgetsDimensions.Values);
            }
            // After the ignored dimensions are restored, the initiating widget's current value is
            // written back to the container.
            if (_initiatingWidget != null)
            {
                _host.Update(_initiatingWidget.DID, _initiatingWidget.CurrentValue, JoinBehavior.IgnoreExisting, false);
            }

            // All collected widgets are refreshed in one command, and only if any were collected.
            if (!widgetsToRefresh.IsEmpty)
                RefreshCommand.Execute(_host.Host, widgetsToRefresh, true, false, false);
        }

        /// <summary>
        /// Same filter as the initiating widget's dimensions: selection panel, without measures.
        /// </summary>
        private Dictionary<IDimension, IDimension> GetWidgetDimensions(ISelectionWidget s)
        {
            return ((IWidget)s).GetDimensions(PanelType.Selection).Where(d => d.DimensionType != DimensionTypes.Measure).ToDictionary(d => d, d => d);
        }

        private bool? UpdateWidgetSelection(Dictionary<IDimension, Dictionary<IMember, bool>> groupedResults,
            ISelectionWidget s, Dictionary<IDimension, IDimension> initiatingWidgetsDimensions,
            Dictionary<IDimension, Set> globalScopeSets, out Dictionary<IDimension, IDimension> widgetDims)
        {
            // Null means nothing to do: the widget has no non-measure dimensions, or the query
            // returned nothing and the widget is not two-way.
            widgetDims = GetWidgetDimensions(s);
            if (widgetDims.Count == 0)
                return null;

            if (groupedResults.Count == 0 && (s.ScopeBinding & ScopeBindings.TwoWay) == 0)
                return null;
            bool updated = false;

            Set widgetSet;
            Set widgetScopeSet;
            Dictionary<IMember, bool> resultMembersDim;
            var widgetScopeSets = new SetCollection();
            var selectionScopeSets = new SetCollection();

            foreach (var dim in widgetDims.Keys)
            {
                widgetSet = null;
                widgetScopeSet = null;

                // The global scope set is looked up only when the results contain the dimension.
                // If the results lack the dimension, both values fall back to all members. A
                // result for a dimension whose global set covers the whole dimension also leaves
                // the widget value at all members.
                if (groupedResults.TryGetValue(dim, out resultMembersDim) && globalScopeSets.TryGetValue(dim, out widgetScopeSet) &&
                    !widgetScopeSet.IsDimension)
                {
                    // The returned members of this dimension become a custom group. For example,
                    // Region {East,West} becomes the widget's Region set, while other dimensions
                    // keep all members.
                    widgetSet = new Set(MSTools.Create(resultMembersDim.Keys));
                    widgetSet.IsCustomGroup = true;
                }

                if (widgetSet == null)
                    widgetSet = SetTools.CreateAllMembersSet(dim);
                if (widgetScopeSet == null)
                    widgetScopeSet = SetTools.CreateAllMembersSet(dim);
                widgetScopeSets.Add(widgetSet);
                selectionScopeSets.Add(widgetScopeSet);
            }

            // Both values hold one set per widget dimension, in the same order: the widget value
            // comes from the query results, and the scope value from the global scope sets.
            var widgetValue = new IntelliValue(s, widgetScopeSets);
            var globalScopeValue = new IntelliValue(s, selectionScopeSets);
            if ((s.ScopeBinding & ScopeBindings.TwoWay) != 0)
            {
                updated = UpdateWidgetSelection_TwoWaySelector(s, widgetValue, globalScopeValue, widgetDims, initiatingWidgetsDimensions);
            }
            else
            {
                updated = UpdateWidgetSelection_OneWaySelector(s, widgetValue, globalScopeValue, widgetDims, initiatingWidgetsDimensions);
            }
            return updated;
        }

        private bool UpdateWidgetSelection_TwoWaySelector(ISelectionWidget s, IntelliValue widgetValue, IntelliValue globalScopeValue,
            Dictionary<IDimension, IDimension> widgetDims, Dictionary<IDimension, IDimension> initiatingWidgetsDimensions)
        {
            // The selection is set, and the container is updated, with separate clones so that
            // neither call shares an instance with the other.
            bool updated = s.SetSelection(SelectionChangedSources.environment, widgetValue.Clone(), true, false, false);
            updated |= _host.Update(s.DID, widgetValue.Clone(), JoinBehavior.IgnoreExisting, true);
            // If the selector shares a dimension with the initiating widget, its value is also
            // stored to be applied when the query finishes, and the widget counts as updated.
            if (widgetDims.Values.Any(d => initiatingWidgetsDimensions.ContainsKey(d)))
            {
                ScopeContainerBehaviors.SetApplySelectionOnQueryFinished(s, widgetValue.Clone());
                updated = true;
            }
            return updated;
        }


        /// <summary>
        /// Updates only involved dimensions, keeping the other dimensions in "All" Mode
        /// </summary>
        private bool UpdateWidgetSelection_OneWaySelector(ISelectionWidget s, IntelliValue widgetValue, IntelliValue globalScopeValue,
            Dictionary<IDimension, IDimension> widgetDims, Dictionary<IDimension, IDimension> initiatingWidgetsDimensions)
        {
            bool updated = false;
            // Only the container entry is replaced, with the global scope value; the widget's own
            // selection is left unchanged.
            updated = updated = _host.Update(s.DID, globalScopeValue.Clone(), JoinBehavior.IgnoreExisting, true);

            return updated;
        }

        internal static ScopeContainerQueryWrap Build(ISelectionWidget initiatingWidget, ScopeContainer scontainer, string dsdid)
        {
                // Null means no global scope query runs; the caller must handle it.
                if (!Settings__Data__IntelliApp.Instance.GlobalScopeQuery)
                    return null;
                // With one source or none there is nothing to cross-filter, so no wrap is built.
                if (scontainer.Values.Select(v => v.SourceId).Distinct().Count() < 2)
                {
                    return null;
                }
                var ds = InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);
                var query = new Prism.Libraries.QuestionComposition.Data.Query(ds.DataSource);
                IEnumerable<Set> colsscope = null;
                List<ISelectionWidget> slist = new List<ISelectionWidget>();
                var rowscopeSets = new SetCollection();
                var bgRowscopeSets = new SetCollection();

                // Goes through a snapshot of the sets the container holds for this data source.
                foreach (var s in scontainer.GetSetsBy(ds.DataSource).ToArray())
                {
                    // When the set's owner resolves to a selection widget, the widget's background
                    // sets are gathered, from the BG panel for IWidgetV2 or from the Background
                    // panel otherwise.
                    if (scontainer.Host.GetEnvironment().RDT.FindDocument<ISelectionWidget>(s.Owner) is ISelectionWidget widget)
                    {
                        slist.Add(widget);
                        if (widget is IWidgetV2)
                        {
                            var bgPanel = ((IWidgetV2)widget).Data.Panels.Get<BgPanel>("BG");
                            if (bgPanel != null && !bgPanel.IsEmpty)
                            {
                                colsscope = bgPanel.Items.OfType<SetItem>().Select(item => item.Set);
                            }
                        }
                        else
                        {
                            var bgPanel = ((IWidget)widget).Panels.FirstOrDefault(p => p.Type == PanelType.Background);
                            if (bgPanel != null && !bgPanel.IsEmpty)
                            {
                                colsscope = bgPanel.Sets.OfType<Set>();
                            }
                        }
                        if (colsscope != null)
                        {
                            // Background sets join the rows only if their unique ID is not already
                            // present; existing entries are kept.
                            rowscopeSets.Add(colsscope.Where(set => !rowscopeSets.ContainsKey(set.UniqueID)), overrideExisting: false);
                        }
                    }
                    // The scope set itself is added, replacing any entry with the same key.
                    rowscopeSets.AddAndReplace(s);
                    // Sets owned by the initiating widget are also collected for the query scope
                    // rather than the rows alone.
                    if (initiatingWidget != null && s.Owner == initiatingWidget.DID)
                    {
                        bgRowscopeSets.AddAndReplace(s);
                    }
                }

                // Valid sets are deep-cloned and intersected, and each resulting set's slicer
                // becomes a row section of the query.
                rowscopeSets = SetTools.Join(new SetCollection(GetQueryElements(rowscopeSets)), JoinBehavior.Intersect);
                rowscopeSets.ForEach<Set>(s => query.Rows.Add(new QuerySection(s.Slicer)));
                bgRowscopeSets = SetTools.Join(new SetCollection(GetQueryElements(bgRowscopeSets)), JoinBehavior.Intersect);
                // The initiating widget's sets go through the same filtering and intersection, but
                // become scope slicers.
                bgRowscopeSets.ForEach<Set>(s => query.Scope.Add(s.Slicer)); // Column scope
                return new ScopeContainerQueryWrap(scontainer, initiatingWidget, query);
        }

        private static IEnumerable<Set> GetQueryElements(IEnumerable<Set> e)
        {
            // The clones keep the join from changing the sets held by the container.
            return e.Where(s => IsValidQueryElement(s)).Select(s => s.DeepClone());
        }

        private static bool IsValidQueryElement(Set s)
        {
            // A set is excluded when it has no dimensionality, is a measure, or is the whole
            // dimension.
            return s.Dimensionality != null && s.Dimensionality.DimensionType != DimensionTypes.Measure && !s.IsDimension;
        }
        #endregion
    }
}
