using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.DragCommands
{
	/// <summary>
	/// The command that answer to the drag command
	/// </summary>
	public class DragFirstDimension : CommandBase
	{
		public const string _Key = "DX.DragCommands.DragFirstDimension";
		private Prism.Runtime.AES.Host.Environment _env;


		/// <summary>
		/// Initializes a new instance of the <see cref="DragFirstDimension"/> class.
		/// </summary>
		/// <param name="env">The env.</param>
		internal DragFirstDimension(Prism.Runtime.AES.Host.Environment env)
			: base(DragFirstDimension._Key)
		{
			if (env == null)
				throw Exceptions.NullReference("env");

			Caption = "Drag first Dimension";
			_env = env;
		}

		/// <summary>
		/// Executes the specified filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns></returns>
		public override object Execute(ISelectionFilter filter)
		{
			// Only multi-level dimension selections are handled.
			if (!(filter is MultiLevelDimensionSelectionFilter))
				return null;
			// The generated selection is only checked for null here; the dragged set comes from
			// the selected node, not from this value.
			if (filter.GeneratedSelection == null)
				return null;

			// Uses only the first dimension of the multi-level node; the other dimensions under it
			// are not dragged.
			Set allMembers = SetTools.CreateAllMembersSet(((MultiLevelDimensionSelectionFilter)filter).SelectedMLDimensionNode.FirstDimension);
			return allMembers;
		}
	}
}
