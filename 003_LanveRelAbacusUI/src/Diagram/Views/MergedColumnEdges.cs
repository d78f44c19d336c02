/*
 * Keeps an EdgeView for each edge view model from the bound source collection and registers views
 * with the host's EdgesManager. An edge whose start or end column has no ColumnView in the host is
 * recorded as unloaded. LoadUnloadedEdges later fills in the missing endpoints, drops an edge from
 * that record once both exist, recalculates the merged column's dimension table location and shows
 * the edge. UnloadEdges goes the other way: it clears the endpoints of edges whose endpoint hosts
 * are missing or not loaded. Removing a view unregisters it, clears its view model and
 * recalculates the related merged column's location.
 */
using System.Collections.Generic;
using System.Linq;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex.Managers.Edges;

namespace LanveRel.Abacus.UI.Diagram.Views
{
    public class MergedColumnEdges : BoundCollection<EdgeViewModel, EdgeView>
    {
        #region fields

        private DiagramView _host;
        /// <summary>
        /// Edges that still lack at least one endpoint, keyed by view model. IsFullyLoaded is true
        /// only when this is empty.
        /// </summary>
        private Dictionary<EdgeViewModel, EdgeView> _unloadedEdges;

        #endregion

        #region Constructor

        internal MergedColumnEdges(DiagramView host, EdgeViewModels sourceCollection)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            _host = host;
            _unloadedEdges = new Dictionary<EdgeViewModel, EdgeView>();
            // CreateEdgeView is given to Bind as the factory that turns source edge view models
            // into views.
            Bind(sourceCollection, CreateEdgeView);
        }

        #endregion

        #region Private Methods


        private EdgeView CreateEdgeView(EdgeViewModel e)
        {
            PrismNullArgumentException.VerifyNotNull(e, "e");
            // The host's Columns indexer returns null for a null or unknown view model, so either
            // view may be null when its column is not yet shown.
            ColumnView startView = _host.Columns[e.Start];
            ColumnView endView = _host.Columns[e.End];
            EndPoint start = EdgesManager.CreateEndPoint(startView);
            EndPoint end = EdgesManager.CreateEndPoint(endView);
            EdgeView view = new EdgeView(e, start, end);
            _host.EdgesManager.AddEdge(view);

            // One missing column is enough to record the edge as unloaded for a later
            // LoadUnloadedEdge.
            if ((startView == null) || (endView == null))
            {
                _unloadedEdges[e] = view;
            }

            return view;
        }

        private void HandleHostRemoved(EdgeView view)
        {
            // The merged column is captured before the view model is cleared below, because Start
            // and End are unreachable afterwards. Start is checked first, so when both ends are
            // merged only Start is used.
            MergedColumnViewModel mergedColumn = null;

            if ((view.ViewModel != null))
            {
                _unloadedEdges.Remove(view.ViewModel);
                if (view.ViewModel.Start is MergedColumnViewModel)
                {
                    mergedColumn = view.ViewModel.Start as MergedColumnViewModel;
                }
                else if (view.ViewModel.End is MergedColumnViewModel)
                {
                    mergedColumn = view.ViewModel.End as MergedColumnViewModel;
                }
            }

            _host.EdgesManager.RemoveEdge(view);
            view.ViewModel = null;
            if ((mergedColumn != null))
            {
                // The location is recalculated only after the edge is gone from the manager.
                _host.RecalcDimensionTableLocation(mergedColumn.Model as LanveRel.InformationSourceManager.Abacus.Model.MergedColumn);
            }
        }

        private void HandleHostAdded(EdgeView view)
        {
            _host.EdgesManager.AddEdge(view);

        }
        #endregion

        #region Public Methods

        public bool IsUnloaded(EdgeViewModel viewModel)
        {
            return _unloadedEdges.ContainsKey(viewModel);
        }

        public void LoadUnloadedEdge(EdgeViewModel edge)
        {
            EdgeView view = null;
            // Edges not recorded as unloaded are ignored.
            if (!_unloadedEdges.TryGetValue(edge, out view))
                return;
            LoadUnloadedEdge(edge, view);
        }

        public void UnloadEdge(EdgeView edge)
        {
            if (edge == null)
                return;
            // Clearing both endpoints makes LoadUnloadedEdge rebuild both. Unloading the same view
            // model again replaces its entry.
            edge.Sink = null;
            edge.Source = null;
            _unloadedEdges[edge.ViewModel] = edge;
        }

        private void LoadUnloadedEdge(EdgeViewModel edge, EdgeView view)
        {
            if ((edge == null) || (view == null))
                return;

            // Only missing endpoints are rebuilt; an existing endpoint is kept.
            if (view.Source == null)
                view.Source = EdgesManager.CreateEndPoint(_host.Columns[edge.Start]);
            if (view.Sink == null)
                view.Sink = EdgesManager.CreateEndPoint(_host.Columns[edge.End]);

            // The entry is removed only when both endpoints now exist. Otherwise it stays for a
            // later attempt, but the recalculation and visibility steps below still run.
            if (view.Source != null)
                if (view.Sink != null)
                    _unloadedEdges.Remove(edge);

            // The start is used when it is a MergedColumn; otherwise the end is cast to
            // MergedColumn.
            if (edge.Model.Start is LanveRel.InformationSourceManager.Abacus.Model.MergedColumn)
            {
                _host.RecalcDimensionTableLocation((LanveRel.InformationSourceManager.Abacus.Model.MergedColumn)edge.Model.Start);
            } 
            else
            {
                _host.RecalcDimensionTableLocation((LanveRel.InformationSourceManager.Abacus.Model.MergedColumn)edge.Model.End);
            }
            view.Visibility = System.Windows.Visibility.Visible;
        }

        public void LoadUnloadedEdges()
        {
            // Iterates over a snapshot because LoadUnloadedEdge removes entries. Enumerating the
            // live dictionary while removing would throw InvalidOperationException.
            foreach (KeyValuePair<EdgeViewModel, EdgeView> pair in _unloadedEdges.ToArray<KeyValuePair<EdgeViewModel, EdgeView>>())
                LoadUnloadedEdge(pair.Key, pair.Value);
        }

        public void UnloadEdges()
        {
            // An edge counts as unloaded when either endpoint, its host, or that host's loaded
            // state is missing. Where is evaluated lazily during the loop, and UnloadEdge changes
            // only the dictionary and endpoints, not this collection.
            IEnumerable<EdgeView> edges = this.Where(e => e.Source == null || e.Source.Host == null || !e.Source.Host.IsLoaded || e.Sink == null || e.Sink.Host == null || !e.Sink.Host.IsLoaded);
            foreach (EdgeView edge in edges)
                UnloadEdge(edge);
        }

        public bool IsFullyLoaded
        {
            get { return _unloadedEdges.Count == 0; }
        }

        #endregion

        #region Overrides

        protected override void RemoveItem(int index)
        {
            // Unhooks the view while this[index] still returns it, before the base removal.
            HandleHostRemoved(this[index]);
            base.RemoveItem(index);
        }

        protected override void InsertItem(int index, EdgeView item)
        {
            base.InsertItem(index, item);
            HandleHostAdded(this[index]);
        }

        protected override void ClearItems()
        {
            foreach (EdgeView view in this)
            {
                // Each view is unhooked from the manager before the base clears the list.
                HandleHostRemoved(view);
            }
            base.ClearItems();
        }

        protected override void SetItem(int index, EdgeView item)
        {
            // The old view is unhooked before it is replaced, then the new one is registered.
            HandleHostRemoved(this[index]);
            base.SetItem(index, item);
            HandleHostAdded(item);
        }

        #endregion
    }
}
