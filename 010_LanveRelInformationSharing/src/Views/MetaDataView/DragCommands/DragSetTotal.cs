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
	/// The command that answer to the drag set command
	/// </summary>
	public class DragSetTotal : CommandBase
	{
		public const string _Key = "DX.DragCommands.DragSetTotal";
		private Prism.Runtime.AES.Host.Environment _env;


		/// <summary>
		/// Initializes a new instance of the <see cref="DragSetTotal"/> class.
		/// </summary>
		/// <param name="env">The env.</param>
		internal DragSetTotal(Prism.Runtime.AES.Host.Environment env)
			: base(DragSetTotal._Key)
		{
			PrismNullArgumentException.VerifyNotNull(env, "env");

			Caption = "Drag set total";
			_env = env;
		}

		/// <summary>
		/// Executes the specified filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns></returns>
		public override object Execute(ISelectionFilter filter)
		{
			if (!(filter is SetSelectionFilter))
				return null;
			// Any number of sets is passed to the union; the count is not checked.
			if (filter.GeneratedSelection == null)
				return null;


			// Every selected set is cloned and then combined into one custom union set, giving
			// their total.
			SetCollection sets = (filter as SetSelectionFilter).ClonedSets;
			return Set.CreateCustomUnionSet(sets);

		}
	}
}
