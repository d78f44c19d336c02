using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Host;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Common.Collections;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Views.MetaDataView.DragCommands
{
	/// <summary>
	/// The command that answer to the drag widget command
	/// </summary>
	public class DragWidget : CommandBase
	{
		/// <summary>
		/// Key under which this command is registered; the base command takes it in the
		/// constructor, so renaming it changes how the command is looked up.
		/// </summary>
		public const string _Key = "DX.DragCommands.DragWidget";
		private Prism.Runtime.AES.Host.Environment _env;


		/// <summary>
		/// Initializes a new instance of the <see cref="DragWidget"/> class.
		/// </summary>
		/// <param name="env">The env.</param>
		internal DragWidget(Prism.Runtime.AES.Host.Environment env)
			: base(DragWidget._Key)
		{
			PrismNullArgumentException.VerifyNotNull(env, "env");

			Caption = "Drag Widget";
			_env = env;
		}

		/// <summary>
		/// Executes the specified filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns></returns>
		public override object Execute(ISelectionFilter filter)
		{
			WidgetSelectionFilter tmpf = filter as WidgetSelectionFilter;
			if (tmpf == null)
				return null;
			// A filter with no generated selection counts as nothing to drag, even if it still
			// lists widgets.
			if (tmpf.GeneratedSelection == null)
				return null;
			if (tmpf.Widgets.IsEmpty)
				return null;

			// Only the first widget is dragged; any further widgets in the selection are ignored.
			return tmpf.Widgets[0];
		}
	}
}
