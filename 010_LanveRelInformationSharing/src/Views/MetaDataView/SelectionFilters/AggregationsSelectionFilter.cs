namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
    using LanveRel.InformationSharing.Views.MetaDataView.DragCommands;
    using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base;
    using Prism.Runtime.Common.Menus;
    using System.Collections.Generic;
    using System.Linq;

	/// <summary>
	/// Used to work with aggregation nodes
	/// </summary>
    public class AggregationsSelectionFilter : SelectionFilterBase
    {
        /// <summary>
        /// Defines the filter key
        /// </summary>
        public const string _Key = "DX.Filters.Aggregations";

        #region Fields

        /// <summary>
        /// Keyed by node key, so the same node is held once; selecting it again replaces its entry.
        /// </summary>
        private Dictionary<string, DimensionAggregationNode> _selection;
		private DataExplorer _dexplorer;
		private Environment _env;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes an AggregationsFilter instance
		/// </summary>
		/// <param name="env">The environment</param>
		/// <param name="dexplorer">The data explorer</param>
        public AggregationsSelectionFilter(Environment env, DataExplorer dexplorer) : base(_Key)
        {
			// One drag command is created per filter, and it is registered both as available and
			// as the current command.
			_env = env;
			_dexplorer = dexplorer;
			DragAggregations dragAggregations = new DragAggregations(env);
			DragCommands.Add(dragAggregations);
			AvailableDragCommands.Add(dragAggregations);
			CurrentDragCommand = dragAggregations;
		}
		#endregion

		#region Operations

		/// <summary>
		/// Returns the current selection
		/// </summary>
		public IEnumerable<DimensionAggregationNode> Selection => _selection is null
						? Enumerable.Empty<DimensionAggregationNode>()
						: _selection.Values;

		/// <summary>
		/// Fills the context menu
		/// </summary>
		/// <param name="tree">The custom tree that owns this filter</param>
		/// <param name="items">The menu items</param>
		public override void GenerateContextMenu(CustomTree tree, PrismCustomContextMenuItems items)
		{
			
		}

		public override void RemovedFromSelection(CustomTreeNode node)
		{
			// Will throw if called after Deactivate, because _selection is then null.
			_selection.Remove((string)node.Key);
		}

		public override void Deactivate()
		{
			// Both references are dropped together so the next FilterSelection starts an empty
			// selection.
			_selection = null;
            _generatedSelection = null;
		}

		public override void FilterSelection(CustomSelectedNodes selectedNodes, CustomTreeNodeCollection nodes)
        {
            // The generated selection is the same dictionary instance, so it reflects every later
            // add or remove.
            if (_selection is null)
            {
                _selection = new Dictionary<string, DimensionAggregationNode>();
                _generatedSelection = _selection;
            }
            int i = 0;
            // Removing in place drops every node that is not an aggregation node, so the caller's
            // collection ends up holding only those.
            while(i < nodes.Count)
            {
                if (nodes[i] is DimensionAggregationNode) ++i;
                else nodes.RemoveAt(i);
            }
            // A node already in the dictionary from an earlier call is replaced by its current entry.
            foreach (var n in nodes.OfType<DimensionAggregationNode>().Select(n=>new { key = (string)n.Key, node = n}))
            {
				_selection[n.key] = n.node;
			}
        }
		#endregion
	}
}
