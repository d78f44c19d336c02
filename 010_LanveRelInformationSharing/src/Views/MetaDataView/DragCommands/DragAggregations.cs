namespace LanveRel.InformationSharing.Views.MetaDataView.DragCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager.Tools;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;
    using Sets = Prism.Libraries.QuestionComposition.Data.Sets;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Represents a drag command that will drag a member slicer.
    /// </summary>
    public class DragAggregations : CommandBase
    {

        /// <summary>
        /// Defines the command key
        /// </summary>
        public const string _Key = "DX.DragCommands.DragAggregations";

		#region Fields

		private Environment _env;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes the drag aggregations command
		/// </summary>
		/// <param name="env">The environment</param>
		/// <exception cref="NullReferenceException">
        /// If the <paramref name="env"/> is null.
        /// </exception>
        internal DragAggregations(Environment env)
            : base(_Key)
        {
            // Fails at construction so a null environment is never found later during a drag.
            if (env is null) throw Exceptions.NullReference("env");
            Caption = "Drag aggregations";
            _env = env;
        }

		#endregion

		#region Overrides

		/// <summary>
		/// Allows the creation of the drag content or any other action that handles the
		/// selection filter
		/// </summary>
		/// <param name="filter">The selection filter used in the context of
		/// the current selection</param>
		public override object Execute(ISelectionFilter filter)
        {
            AggregationsSelectionFilter f = filter as AggregationsSelectionFilter;
            IEnumerable<DimensionAggregationNode> selection = null;
            // A filter of another type, or an empty selection, produces no drag content at all.
            if (f is null || (selection = f.Selection).Count() == 0) return null; 
            // Each selected node contributes its aggregate member, and the members are merged into
            // one slicer.
            MemberSlicer ms = MSTools.Create(selection.Select(n => (IMember)n.Member));
            // The set is marked as a custom group so the drop target treats it as a user-defined
            // group and not a plain member set.
            return new Sets.Set(ms) { IsCustomGroup = true };
        }

		#endregion
	}
}
