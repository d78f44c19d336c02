using System;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.DragCommands
{
	/// <summary>
	/// The command that answer to the drag command
	/// </summary>
	public class DragMembers : CommandBase
	{
		public const string _Key = "DX.DragCommands.DragMembers";
		private Prism.Runtime.AES.Host.Environment _env;


		/// <summary>
		/// Initializes a new instance of the <see cref="DragMembers"/> class.
		/// </summary>
		/// <param name="env">The env.</param>
		internal DragMembers(Prism.Runtime.AES.Host.Environment env)
			: base(DragMembers._Key)
		{
			if (env == null)
				throw Exceptions.NullReference("env");

			Caption = "Drag members";
			_env = env;
		}

		/// <summary>
		/// Executes the specified filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns></returns>
		public override object Execute(ISelectionFilter filter)
		{
			if (!(filter is MemberSelectionFilter))
				return null;

			if (filter.GeneratedSelection == null)
				return null;

			// ClonedMembers is used so the drop does not share members with the tree; null gives
			// nothing to drop.
			object mem = (filter as MemberSelectionFilter).ClonedMembers;

			if( mem != null )
			{
				// The cloned members are wrapped as a custom group set; if they are not a
				// MemberSlicer, the as-cast passes null to the Set.
				mem = new Set(mem as Prism.Libraries.QuestionComposition.Data.Slicers.MemberSlicer);
				(mem as Set).IsCustomGroup = true;
			}

			return mem;
			
		}
	}
}
