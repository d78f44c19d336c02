namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;

    /// <summary>
    /// Provides menu functionality to create a total of the selected dimension.
    /// </summary>
    public class CreateDimTotal : Aggregate
    {
        #region public interface

        /// <summary>
        /// Gets the key used for menu customization.
        /// </summary>
        public const string _Key = "DX_Menu_CreateDimTotal";

        #endregion public interface
        #region internal interface

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateDimTotal"/> class.
        /// </summary>
        /// <param name="env">The <see cref="Prism.Runtime.AES.Host.Environment"/>.</param>
        /// <param name="dataExplorer">The <see cref="DataExplorer"/>.</param>
        internal CreateDimTotal(Prism.Runtime.AES.Host.Environment env, DataExplorer dataExplorer) :
            base(env, dataExplorer, _Key)
        {
            // This item does not open a new group in the context menu.
            IsFirstInGroup = false;
        }

        #endregion internal interface

        #region protected overrides

        /// <summary>
        /// Creates the <see cref="Aggregate"/>.
        /// </summary>
        /// <param name="type">The <see cref="AggregationTypes"/>.</param>
        /// <param name="captionPostfix">The postfix (added to the caption of the dimension).</param>
        /// <returns>The <see cref="Aggregate"/> or <c>null</c> if no Aggregate could be created.</returns>
        protected override CalculatedMember CreateAggregation(AggregationTypes type, string captionPostfix)
        {
            // Totals are built only for a plain dimension selection; multi-level dimension filters
            // fall through to null.
            if (!(_dataExplorer.Tree.SelectionFilter is DimensionSelectionFilter))
            {
                return null;
            }
            // With no generated selection there is nothing to total, so the command yields no
            // member.
            if (_dataExplorer.Tree.SelectionFilter.GeneratedSelection == null)
            {
                return null;
            }

            // The dimension's descendants slicer does the aggregation; the aggregation type and
            // caption postfix are passed through unchanged.
            DescendantsSlicer slicer = (_dataExplorer.Tree.SelectionFilter as DimensionSelectionFilter).DescendantsSlicer;
            string captionPostfix2 = captionPostfix;
            CalculatedMember member = slicer.Aggregate(type, captionPostfix2);

            return member;
        }

        #endregion protected overrides
    }
}
