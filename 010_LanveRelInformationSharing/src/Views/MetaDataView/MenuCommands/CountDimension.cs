namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;

    /// <summary>
    /// Provides menu functionality to count the selected dimension as a measure.
    /// </summary>
    public class CountDimension : CountAsMeasure
    {
        #region public interface

        /// <summary>
        /// Gets the key used for menu customization.
        /// </summary>
        public const string _Key = "DX_Menu_CountDimension";

        #endregion public interface
        #region internal interface

        /// <summary>
        /// Initializes a new instance of the <see cref="CountDimension"/> class.
        /// </summary>
        /// <param name="env">The <see cref="Prism.Runtime.AES.Host.Environment"/>.</param>
        /// <param name="dataExplorer">The <see cref="DataExplorer"/>.</param>
        internal CountDimension(Prism.Runtime.AES.Host.Environment env, DataExplorer dataExplorer) :
            base(env, dataExplorer, _Key)
        {
            // Make sure this menuitem is the first in the group
            IsFirstInGroup = true;
        }

        #endregion internal interface

        #region protected overrides

        /// <summary>
        /// Creates the <see cref="Aggregate"/>.
        /// </summary>
        /// <param name="tree">The <see cref="CustomTree"/>.</param>
        /// <param name="filter">The <see cref="ISelectionFilter"/>.</param>
        /// <param name="selection">The <see cref="CustomSelectedNodes"/>.</param>
        /// <returns>The <see cref="Aggregate"/> or <c>null</c> if no Aggregate could be created.</returns>
        protected override CalculatedMember CreateAggregation(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            // Stays null unless the filter is one of the two dimension filters below, so any other
            // selection yields no measure.
            IDimension dim = null;
            // Support MlDimensions
            if (filter is MultiLevelDimensionSelectionFilter)
            {
                // The multi-level filter is tested first; for a multi-level node only its first
                // dimension is counted.
                dim = (filter as MultiLevelDimensionSelectionFilter).SelectedMLDimensionNode.FirstDimension;
            }
            else if (filter is DimensionSelectionFilter)
            {
                dim = (filter as DimensionSelectionFilter).Dimension;
            }
            // Returning null tells the caller that no count measure can be built for this
            // selection.
            if (dim == null)
            {
                return null;
            }

            CountFunction func = new CountFunction();
            // The Count function receives the dimension itself as its "Of" argument, not its
            // caption.
            func.Parameters["Of"].Assign(new IAssignable[] { dim });

            // The caption is wrapped in brackets so that captions with spaces still read as one
            // name in the formula text, e.g. "Region" gives "Count([Region])".
            string countVariableName = "[" + dim.Caption + "]";
            // The formula is bound to the first measure dimension of the source; a source with no
            // measure dimensions fails at this index.
            CalculationFormula formula = new CalculationFormula(
                dim.ParentDataSource.MeasureDimensions[0],
                "Count(" + countVariableName + ")",
                func);
            // The caption maps back to the dimension object, so the bracketed name in the formula
            // text resolves to this dimension.
            formula.BoundObjects.Add(dim.Caption, dim);

            // Initialize the new member
            CalculatedMember newMember = new CalculatedMember(
                dim.ParentDataSource.MeasureDimensions[0].LastLevel, "Count " + dim.Caption)
            {
                Formula = formula
            };

            // The new member sits in the last level of the first measure dimension and is
            // captioned "Count " plus the dimension caption.
            return newMember;
        }

        #endregion protected overrides
    }
}
