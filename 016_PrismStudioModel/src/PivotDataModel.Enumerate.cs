using System;
using LanveRel.GridServices;
using LanveRel.InformationSharing.Documents;

namespace Prism.StudioModel
{
    public partial class PivotDataModel
    {
        /// <summary>
        /// Walks the pivot's report matrix: the first matrix row gives the headers, every further row
        /// is announced by <paramref name="onRow"/> before its values; a last <paramref name="onRow"/>
        /// call closes the final row. Values are the displayed (masked) text or, unmasked, the raw value.
        /// </summary>
        protected void Enumerate(bool maskedValues, Action<string, bool> onHeader, Action<object, bool> onValue, Action onRow)
        {
            GridDocument pivot = GetUnderlyingPivot();
            var matrix = pivot.Report.Matrix;
            int cols = matrix.ColCount;

            for (int row = 0; row < matrix.RowCount; row++)
            {
                if (row > 0)
                    onRow();

                for (int col = 0; col < cols; col++)
                {
                    IMatrixRange range = matrix[row, col];
                    bool isLast = col == cols - 1;

                    if (row == 0)
                    {
                        onHeader(range == null ? null : range.Value, isLast);
                        continue;
                    }

                    object value = null;
                    if (range != null)
                        value = (!maskedValues && range is ValueRange) ? ((ValueRange)range).UnMaskedValue : range.Value;
                    onValue(value, isLast);
                }
            }
            onRow();
        }
    }
}
