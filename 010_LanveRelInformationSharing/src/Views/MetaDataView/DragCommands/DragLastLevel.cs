using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.DragCommands
{
	/// <summary>
	/// The command that answer to the drag command
	/// </summary>
	public class DragLastLevel : CommandBase
	{
		public const string _Key = "DX.DragCommands.DragLastLevel";
		private Prism.Runtime.AES.Host.Environment _env;


		/// <summary>
		/// Initializes a new instance of the <see cref="DragLastLevel"/> class.
		/// </summary>
		/// <param name="env">The env.</param>
		internal DragLastLevel(Prism.Runtime.AES.Host.Environment env)
			: base(DragLastLevel._Key)
		{
			if (env == null)
				throw Exceptions.NullReference("env");

			Caption = "Drag Last level";
			_env = env;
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

			// The dimension filter's selection is expected to be an IDimension; anything else
			// makes the as-cast give null and the next line throw.
			IDimension dim = filter.GeneratedSelection as IDimension;
			// A dimension with no levels gives nothing to drop.
			if (dim.Levels.Count == 0)
				return null;

			// All members of the dimension are dragged, whatever the command's name says.
			Set allMembers = SetTools.CreateAllMembersSet(dim);
			return allMembers;
		}
	}
}
