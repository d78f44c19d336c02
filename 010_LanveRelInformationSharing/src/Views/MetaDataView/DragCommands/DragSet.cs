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
	public class DragSet : CommandBase
	{
		public const string _Key = "DX.DragCommands.DragSet";
		private Prism.Runtime.AES.Host.Environment _env;


		/// <summary>
		/// Initializes a new instance of the <see cref="DragSet"/> class.
		/// </summary>
		/// <param name="env">The env.</param>
		internal DragSet(Prism.Runtime.AES.Host.Environment env)
			: base(DragSet._Key)
		{
			PrismNullArgumentException.VerifyNotNull(env, "env");

			Caption = "Drag set";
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
			if (filter.GeneratedSelection == null)
				return null;

			SetSelectionFilter tmpf = filter as SetSelectionFilter;
			// Exactly one set must be selected; several sets are handled by the set total drag
			// instead.
			if (tmpf.Sets.Count != 1)
				return null;

			// The clone is returned rather than the set itself, so the drop does not share state
			// with the tree.
			return tmpf.ClonedSets[0];
		}
	}
}
