using LanveRel.GridServices;
using LanveRel.GridServices.Matrix;
using LanveRel.Visualization.SIGrid;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Documents.Widgets.Grid.Selection
{
    /// <summary>
    /// Represents the selection of all range for the report.
    /// </summary>
    public class AllMatrixSelection : SelectionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the AllMatrixSelection class.
        /// </summary>
         public AllMatrixSelection(LanveRel.GridServices.Report host)
            : base(host, SelectionType.All)
        {
            // Whole-matrix selection is not grown range by range: IsSupported always refuses, so
            // nothing can be added to it.
            SelectionMode = RangeSelectionMode.None;
        }

        #endregion

        #region Methods


        public override bool IsSupported(IMatrixRange range, LanveRel.Visualization.SIGrid.Range position)
        {
            return false;
        }

        #endregion

    }
}
