namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager.Tools;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Runtime.AES.Host;
    /// <summary>
    /// Provides menu functionality to create a new filter on the dimension of the selected sets.
    /// </summary>
    public class FilterSets : Filter
    {
        #region public interface

        /// <summary>
        /// Gets the key used for menu customization.
        /// </summary>
        public const string _Key = "DX_Menu_FilterSets";

        #endregion public interface

        #region internal interface

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterSets"/> class.
        /// </summary>
        /// <param name="env">The <see cref="Environment"/>.</param>
        /// <param name="tree">The <see cref="CustomTree"/>.</param>
        internal FilterSets(Environment env, CustomTree tree) :
            base(env, tree, _Key, "&New...")
        {
        }

        #endregion internal interface

        #region protected overrides

        /// <summary>
        /// Gets the input object, which is going to be filtered (based on <see cref="ISelectionFilter"/>.
        /// </summary>
        /// <param name="filter">The <see cref="ISelectionFilter"/>.</param>
        /// <returns>The input object or <c>null</c> if no object could be created.</returns>
        protected override object GetInput(ISelectionFilter filter)
        {
            // Only multi-set selections are handled; other selections yield no input.
            if (!(filter is SetsSelectionFilter))
            {
                return null;
            }

            SetsSelectionFilter setsFilter = filter as SetsSelectionFilter;

            // At least one set must be selected; its parent node tells which dimension to filter.
            if ((setsFilter.LastSelection == null) || (setsFilter.LastSelection.IsEmpty))
            {
                return null;
            }

            // Only the first selected set's parent is used; a non-dimension parent yields no
            // input.
            DimensionNode node = setsFilter.LastSelection[0].Parent as DimensionNode;
            if (node == null)
            {
                return null;
            }

            // The slicer covers the whole dimension, not the selected sets' members.
            return FilterTools.CreateAllDimensionSlicer(node.Dimension);
        }
        #endregion protected overrides
    }
}
