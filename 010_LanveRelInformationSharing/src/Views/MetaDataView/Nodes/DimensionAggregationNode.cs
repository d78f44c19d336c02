/*
 * Builds a leaf node in the data explorer tree for one aggregation type of a dimension. The parent
 * DimensionAggregationsNode supplies the dimension, and the node turns that dimension and
 * aggregation type into an aggregate member on request. The "DX.Filters.Aggregations" key ties the
 * node to AggregationsSelectionFilter, whose drag command reads Member.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
	using LanveRel.InformationSourceManager;
	using LanveRel.InformationSourceManager.Tools;
	using LanveRel.Visualization.CustomControls.CustomTree;
	using Prism.Libraries.QuestionComposition.Data;
	using Prism.Libraries.QuestionComposition.Data.Parameterization;
	using System.Linq;

	/// <summary>
	/// Represents a data explorer tree node for a dimension aggregation.
	/// </summary>
	public class DimensionAggregationNode : CustomTreeNode, IDataExplorerNode, IMemberNode
	{
		private string _aggCaption;
		private string _aggUniqueId;

		#region Constructors

		/// <summary>
		/// The key is the parent's key, a backslash, then the aggregation type, so it is unique
		/// among its siblings.
		/// </summary>
		internal DimensionAggregationNode(DimensionAggregationsNode parentNode, AggregationTypes aggtype) 
			: base(CMTools.GetAggregationDisplayName(aggtype), string.Concat(parentNode.Key, '\\', aggtype))
		{
			SelectionFilter = "DX.Filters.Aggregations";
			AggregationType = aggtype;
			base.Image = ISImages.GetAggregationImageSmall(aggtype);
			ShowExpansionIndicator = false;
		}

		#endregion

		#region Properties

		public AggregationTypes AggregationType { get; private set; }

		/// <summary>
		/// The cast needs the parent to be a DimensionAggregationsNode; any other parent type makes
		/// this throw.
		/// </summary>
		public IDimension Dimensionality => ((DimensionAggregationsNode)Parent).Dimensionality;

		#endregion

		#region IMemberNode

		/// <summary>
		/// Left empty, so this node's member is never replaced from outside.
		/// </summary>
		public void UpdateMember(IMember m) { }

		public string MemberUniqueId
		{
			get 
			{
				// The caption and id are worked out once, on first read, and then cached for the
				// node's lifetime.
				if (_aggUniqueId is null)
				{
					IDimension dim = this.Dimensionality;
					_aggCaption = CMTools.GetAggregationDefaultCaption(dim, AggregationType);
					_aggUniqueId = CMTools.GetUniqueId(_aggCaption, dim);
				}
				return _aggUniqueId;
			}
		}

		/// <summary>
		/// Each read builds a fresh aggregate member with an empty argument list.
		/// </summary>
		public IMember Member => CMTools.Aggregate(Dimensionality, AggregationType, Enumerable.Empty<string>());

		public bool IsDefault { get { return false; } }

		#endregion
	}

}
