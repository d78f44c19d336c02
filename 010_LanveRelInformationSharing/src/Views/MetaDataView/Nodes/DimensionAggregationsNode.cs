/*
 * Builds the folder node under a dimension that groups its aggregation nodes. Children are created
 * lazily on first expansion, with one DimensionAggregationNode per aggregation that CMTools
 * reports as supported for the parent's dimension. Each child reads the dimension back through
 * this node's Dimensionality.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    using LanveRel.InformationSourceManager;
    using LanveRel.InformationSourceManager.Tools;
	using LanveRel.Visualization.CustomControls.CustomTree;
	using Prism.Libraries.QuestionComposition.Data;
	using Prism.Libraries.QuestionComposition.Data.Parameterization;
	using Prism.Libraries.QuestionComposition.Data.Sets;
	using Prism.Runtime.Base;
    using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;

    /// <summary>
    /// Represents a custom tree view node for the meta data view representing the aggregation set on a dimension.
    /// </summary>
    public class DimensionAggregationsNode : CustomTreeNode, IDataExplorerNode
    {
		private const string _KeyPostfix = "\\Aggregations";
		private static string _caption;
		#region Constructors

		/// <summary>
		/// The key is the dimension's unique id followed by "\Aggregations".
		/// </summary>
		internal DimensionAggregationsNode(DimensionNode parent) 
			: base("Aggregations", parent.Dimension.UniqueID + _KeyPostfix)
		{
			// The folder itself cannot be dragged; only its aggregation children are draggable.
			AllowDrag = false;
			Image = ISImages.GetImage(ISImageTypes.Folder);
			ShowExpansionIndicator = true;
			Implementation = new FolderVI();
		}

		#endregion

		/// <summary>
		/// Clearing first means calling this again rebuilds the list instead of adding duplicate
		/// children.
		/// </summary>
		private void CreateChildNodes()
		{
			if(Nodes.Count > 0)
			{ 
				Nodes.Clear();
			}
			
			CMTools.ForEachSupportedAggregation(this.Dimensionality, (d, agg)=>Nodes.Add(new DimensionAggregationNode(this, agg)));
		}

		/// <summary>
		/// The cast needs the parent to be a DimensionNode.
		/// </summary>
		public IDimension Dimensionality => ((DimensionNode)Parent).Dimension;

		protected override void OnBeforeExpand()
		{
			base.OnBeforeExpand();

			// Once children exist, later expansions keep them and skip rebuilding.
			if (Nodes.Count > 0) return;

			bool update = false;
			// The child adds are wrapped in BeginUpdate and EndUpdate only when the tree reports
			// it is updating.
			if(TreeView != null && TreeView.Updating)
			{
				update = true;
				TreeView.BeginUpdate();
			}

			CreateChildNodes();
			
			if(update) TreeView.EndUpdate();
		}
	}

}
