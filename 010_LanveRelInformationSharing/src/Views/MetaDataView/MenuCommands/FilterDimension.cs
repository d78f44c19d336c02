/*
 * Supplies the filter input for the Filter menu command when a dimension is selected in the tree.
 * A multi-level dimension node becomes a slicer over all members of its first dimension. A plain
 * dimension selection contributes its own descendants slicer, and any other selection gives null.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager.Tools;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
    using Prism.Runtime.AES.Host;

    public class FilterDimension : Filter
    {
        /// <summary>
        /// The key of the command that filters by the selected dimension
        /// </summary>
        public const string _Key = "DX_Menu_FilterDimension";

        internal FilterDimension(Environment env, CustomTree tree)
            : base(env, tree, _Key)
        {
        }

        protected override object GetInput(ISelectionFilter filter)
        {
            DescendantsSlicer slicer = null;
                
            // Only the first dimension of a multi-level dimension node takes part in the filter.
            if (filter is MultiLevelDimensionSelectionFilter)
            {
                slicer = FilterTools.CreateAllDimensionSlicer((filter as MultiLevelDimensionSelectionFilter).SelectedMLDimensionNode.FirstDimension);
            }
            else if ((filter is DimensionSelectionFilter))
            {
                slicer = (filter as DimensionSelectionFilter).DescendantsSlicer;
            }

            return slicer;
        }
    }
}
