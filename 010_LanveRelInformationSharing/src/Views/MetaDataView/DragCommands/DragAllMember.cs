using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Common.Collections;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.DragCommands
{
	/// <summary>
	/// The command that answer to the drag command
	/// </summary>
	public class DragAllMember : CommandBase
	{
		public const string _Key = "DX.DragCommands.DragAllMember";
		private Prism.Runtime.AES.Host.Environment _env;


		/// <summary>
		/// Initializes a new instance of the <see cref="DragAllMember"/> class.
		/// </summary>
		/// <param name="env">The env.</param>
		internal DragAllMember(Prism.Runtime.AES.Host.Environment env)
			: base(DragAllMember._Key)
		{
			if (env == null)
				throw Exceptions.NullReference("env");

			Caption = "Drag All Members";
			_env = env;
		}

		/// <summary>
		/// Executes the specified filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns></returns>
		public override object Execute(ISelectionFilter filter)
		{
			MemberSelectionFilter tmpf = filter as MemberSelectionFilter;
			if (tmpf == null)
				return null;

			if (tmpf.Members == null)
				return null;
			// Exactly one member must be selected; a multiple selection is left to other drag
			// commands.
			if (tmpf.Members.Members.Count != 1)
				return null;

			// The single member must be the All member; any other member gives nothing, so the
			// drop is the whole dimension.
			AllMember allMember = tmpf.Member as AllMember;
			if (allMember == null)
				return null;

			// Builds a set holding every member of the All member's own dimension.
			Set allMembers = SetTools.CreateAllMembersSet(allMember.ParentDimension);
			return allMembers;
		}
	}
}
