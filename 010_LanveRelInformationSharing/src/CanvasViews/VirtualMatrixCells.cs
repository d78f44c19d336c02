/*
 * Serves grid cell values straight from a ReportMatrix by row and column, as virtual cells with no
 * stored copy. A position with no matrix range reads as an empty string. Writing stores the value
 * as a string and then raises the value-changed event for that position. A default
 * MatrixVisualModel is made in the constructor and exposed through VisualStyles.
 */
using LanveRel.GridServices;
using LanveRel.Visualization.SIGrid;

namespace LanveRel.InformationSharing.CanvasViews
{
    using Common = LanveRel.Visualization.SIGrid.VisualModels.Common;

    public class VirtualMatrixCells : CellVirtual
    {
        ReportMatrix matrix;
        MatrixVisualModel matrixVisualModel;

        #region Constructors

        public VirtualMatrixCells(ReportMatrix matrix)
        {
            this.matrix = matrix;
            matrixVisualModel = new MatrixVisualModel();
        }

        #endregion

        #region Properties

        public MatrixVisualModel VisualStyles
        {
            get { return matrixVisualModel; }
        }

        public ReportMatrix ReportMatrix
        {
            get { return matrix; }
        }

        #endregion

        #region Methods

        public IMatrixRange GetMatrixRange(Position position)
        {
            return matrix[position.Row, position.Column];
        }

        internal Common GetActiveVisualStyle(Position p_Position)
        {
            // Always returns null.
            return null;
        }

        public override object GetValue(Position p_Position)
        {
            if (matrix[p_Position.Row, p_Position.Column] == null)
                return "";

            return matrix[p_Position.Row, p_Position.Column].Value;
        }

        public override void SetValue(Position p_Position, object p_Value)
        {
            // The as cast turns any non-string value into null, and the range at the position must
            // exist.
            matrix[p_Position.Row, p_Position.Column].Value = p_Value as string;
            // The change event is raised only after the matrix holds the new value.
            this.OnValueChanged(new PositionEventArgs(p_Position, this));
        }

        #endregion

    }


}
