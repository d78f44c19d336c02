using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using Prism.Runtime.Common.Collections;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.DragCommands
{
	/// <summary>
	/// The command that answer to the drag command
	/// </summary>
	public class DragAllMeasures : CommandBase
	{
		public const string _Key = "DX.DragCommands.DragAllMeasures";
		private Prism.Runtime.AES.Host.Environment _env;
		/// <summary>
		/// Not checked for null in the constructor; Execute reads its tree on every call.
		/// </summary>
		private DataExplorer _dexplorer;


		/// <summary>
		/// Initializes a new instance of the <see cref="DragAllMeasures"/> class.
		/// </summary>
		/// <param name="env">The env.</param>
		internal DragAllMeasures(Prism.Runtime.AES.Host.Environment env, DataExplorer dexplorer)
			: base(DragAllMeasures._Key)
		{
			if (env == null)
				throw Exceptions.NullReference("env");

			Caption = "Drag all measures";
			_env = env;
			_dexplorer = dexplorer;
		}

		/// <summary>
		/// Executes the specified filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns></returns>
		public override object Execute(ISelectionFilter filter)
		{
			if (!(filter is DimensionSelectionFilter))
				return null;

			if (filter.GeneratedSelection == null)
				return null;

            // Reads the tree directly, so exactly one node must be selected and it must be a
            // measure dimension node.
            if (_dexplorer.Tree.SelectedNodes.Count != 1)
                return null;

            if (!(_dexplorer.Tree.SelectedNodes[0] is MeasureDimensionNode))
                return null;

            MeasureDimensionNode mdnode = _dexplorer.Tree.SelectedNodes[0] as MeasureDimensionNode;

            if (!mdnode.HasNodes)
                return null;

            // A measure dimension with fewer than two child nodes gives nothing; one measure alone
            // is not dragged as a group.
            if (_dexplorer.Tree.SelectedNodes[0].Nodes.Count < 2)
                return null;


            MemberSlicer memberSlicer = new MemberSlicer();
            memberSlicer.Caption = mdnode.Caption;
            
            // Children that are not member nodes are skipped, so the slicer may hold fewer members
            // than the node count.
            for (int i = 0; i < mdnode.Nodes.Count; i++)
            {
                if (mdnode.Nodes[i] is IMemberNode)
                {
                    var member = (mdnode.Nodes[i] as IMemberNode).Member;
                    // Calculated members are deep cloned before the tag is cleared, so the member
                    // held by the tree keeps its own tag.
                    if (member is Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember)
                        member = (IMember)member.DeepClone(true);

                    // because we allow custom groups and we don't want to have
                    // multiple members at the same time, make sure that 
                    // custom components have still the default highlight hue assigned
                    member.Tag = string.Empty;

                    // Members are added in tree order to the slicer's first parameter.
                    memberSlicer.Parameters[0].Value.Append(member);
                }
            }

            // Marked as a custom group, which matches clearing each member's tag above.
            return new Set(memberSlicer) { IsCustomGroup = true };

		}
	}
}
