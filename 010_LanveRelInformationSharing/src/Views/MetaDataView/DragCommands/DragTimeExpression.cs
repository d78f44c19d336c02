using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.DragCommands
{
	/// <summary>
	/// The command that answer to the drag command
	/// </summary>
	public class DragTimeExpression : CommandBase
	{
        /// <summary>
        /// Command key
        /// </summary>
		public const string _Key = "DX.DragCommands.DragTimeExpression";
		/// <summary>
		/// Held from construction but not read by Execute.
		/// </summary>
		private Prism.Runtime.AES.Host.Environment _env;


		/// <summary>
		/// Initializes a new instance of the <see cref="DragTimeExpression"/> class.
		/// </summary>
		/// <param name="env">The env.</param>
		internal DragTimeExpression(Prism.Runtime.AES.Host.Environment env)
			: base(DragTimeExpression._Key)
		{
			if (env == null)
				throw Exceptions.NullReference("env");

			Caption = "Drag";
			_env = env;
		}

		/// <summary>
		/// Executes the specified filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns></returns>
		public override object Execute(ISelectionFilter filter)
		{
			// Only time expression selections are handled; any other filter gives nothing to drop.
			if (!(filter is TimeExpressionSelectionFilter))
				return null;

			Set set = filter.GeneratedSelection as Set;
			if (set == null)
				return null;

			// Dragging a deep clone keeps the dropped set separate from the one held by the
			// filter, so editing the drop target does not change the tree's selection.
			return ((IAssignable)set).DeepClone(false);
		}
	}
}
