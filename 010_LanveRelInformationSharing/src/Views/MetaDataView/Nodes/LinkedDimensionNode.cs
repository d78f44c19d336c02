/*
 * A tree node for one dimension linked under a multi-level dimension. CreateNodes rebuilds the
 * children in a fixed order: aggregations, sets, default member, the all-member node, and then
 * time expressions chosen from the type of the last level. Years, quarters and months each add
 * first, last and last-available-previous expressions. Days adds those three plus "now", and any
 * other level type adds none.
 */
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Time;
using LanveRel.IntelliAppServices.iMenu;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
	public class LinkedDimensionNode : DimensionNode, IDataExplorerNode
	{

		#region Constructors

		internal LinkedDimensionNode( IDimension dim ) : base( dim )
		{
			Image = ISImages.GetLevelImageSmall( dim );
            SelectionFilter = "DX.Filters.Dimension";
        }

		#endregion

		#region Public Properties

		public ILevel Level
		{
			get 
			{
				var dim = Dimension;
				// This returns the deepest level and needs at least one. MultiLevelDimensionNode
				// still creates nodes for dimensions with no levels, but it disables them.
				return dim.Levels[dim.Levels.Count - 1];
			}
		}

		#endregion

		#region Protected Methods

		protected override string GetCaption( IDimension dim )
		{
			return base.GetCaption( dim );
		}

		protected override void CreateAllMemberNode()
		{
			// The all member is taken as the first member of the first level. The `as` cast passes
			// null to the node if that member is not an AllMember.
			var allmem = new MultiLevelAllMemberNode( this, Dimension.Levels[0].Members[0] as AllMember );
			Nodes.Add( allmem );
			// Recording the node here is what lets the inherited AllMemberNode property, and
			// MultiLevelDimensionNode's getter that reads it, find this child.
			AllMemberNode = allmem;
		}

		/// <summary>
		/// Maps LevelTypes to the menu's TimeLevels values that ExpressionFactory expects. Every
		/// expression is built on parent.Dimension and added to parent's Nodes.
		/// </summary>
		protected void CreateTimeExpressions( DimensionNode parent, LevelTypes level )
		{
			switch ( level )
			{
				case LevelTypes.Time_Years:
					parent.Nodes.Add( new TimeExpressionNode( parent, ExpressionFactory.CreateFirst( parent.Dimension, TimeLevels.Yr ) ) );
					parent.Nodes.Add( new TimeExpressionNode( parent, ExpressionFactory.CreateLast( parent.Dimension, TimeLevels.Yr ) ) );
					parent.Nodes.Add( new TimeExpressionNode( parent, ExpressionFactory.CreateLastAvailablePrevious( parent.Dimension, TimeLevels.Yr ) ) );
					break;
				case LevelTypes.Time_Quarters:
					parent.Nodes.Add( new TimeExpressionNode( parent, ExpressionFactory.CreateFirst( parent.Dimension, TimeLevels.Qtr ) ) );
					parent.Nodes.Add( new TimeExpressionNode( parent, ExpressionFactory.CreateLast( parent.Dimension, TimeLevels.Qtr ) ) );
					parent.Nodes.Add( new TimeExpressionNode( parent, ExpressionFactory.CreateLastAvailablePrevious( parent.Dimension, TimeLevels.Qtr ) ) );
					break;
				case LevelTypes.Time_Months:
					parent.Nodes.Add( new TimeExpressionNode( parent, ExpressionFactory.CreateFirst( parent.Dimension, TimeLevels.MTH ) ) );
					parent.Nodes.Add( new TimeExpressionNode( parent, ExpressionFactory.CreateLast( parent.Dimension, TimeLevels.MTH ) ) );
					parent.Nodes.Add( new TimeExpressionNode( parent, ExpressionFactory.CreateLastAvailablePrevious( parent.Dimension, TimeLevels.MTH ) ) );
					break;
				case LevelTypes.Time_Days:
					parent.Nodes.Add( new TimeExpressionNode( parent, ExpressionFactory.CreateFirst( parent.Dimension, TimeLevels.Day ) ) );
					parent.Nodes.Add( new TimeExpressionNode( parent, ExpressionFactory.CreateLast( parent.Dimension, TimeLevels.Day ) ) );
					parent.Nodes.Add( new TimeExpressionNode( parent, ExpressionFactory.CreateLastAvailablePrevious( parent.Dimension, TimeLevels.Day ) ) );
					// Only the day level adds a "now" expression, so a day dimension ends up with
					// four time nodes and the others with three.
					parent.Nodes.Add( new TimeExpressionNode( parent, ExpressionFactory.CreateNow( parent.Dimension, TimeLevels.Day ) ) );
					break;
			}
		}

		#endregion

		#region Public Methods

		public override void CreateNodes()
		{
			// Clearing first means repeated calls rebuild the children instead of adding
			// duplicates.
			Nodes.Clear();
			CreateAggregationsNode();
			CreateSetsNode();
			CreateDefaultMemberNode();
			CreateAllMemberNode();
			// Time expressions come last and depend on the deepest level's type, not on the first
			// level's.
			CreateTimeExpressions( this, Dimension.LastLevel.LevelType );
		}

		#endregion

		// the short level names used above, on 026's SimpleTimeFilterMenu.TimeLevels that ExpressionFactory takes
		private static class TimeLevels
		{
			internal const SimpleTimeFilterMenu.TimeLevels Yr = SimpleTimeFilterMenu.TimeLevels.Years, Qtr = SimpleTimeFilterMenu.TimeLevels.Quarters, MTH = SimpleTimeFilterMenu.TimeLevels.Months, Day = SimpleTimeFilterMenu.TimeLevels.Days;
		}
	}
}
