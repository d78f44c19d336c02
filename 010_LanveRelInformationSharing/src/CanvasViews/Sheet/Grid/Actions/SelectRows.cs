/*
 * A menu action that widens a grid selection to whole rows. The constructor collects, once each
 * and in first-seen order, the top row index of every cell in the given selection ranges.
 * ExecutionBody turns the smallest and largest of these into a single RowSpanSelection and adds it
 * to the grid document's selector.
 */
using LanveRel.GridServices;
using LanveRel.GridServices.Matrix;
using LanveRel.InformationSharing.Documents.Widgets.Grid.Selection;
using rg = LanveRel.Visualization.SIGrid;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;

namespace LanveRel.InformationSharing.CanvasViews.Sheet.Grid.Actions
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
    /// <summary>
    /// Represents select entire rows action
    /// </summary>
    public class SelectRows : SEItem
    {
        GridView _grid;
        /// <summary>
        /// Row indexes gathered from the selection at construction time; the selection is not read
        /// again when the action runs.
        /// </summary>
        System.Collections.Generic.List<int> _indicies;

        internal SelectRows(GridView grid, MatrixRangeCollection selection)
            : base("Select Entire Row(s)", "Grid.SR")
        {	
            PrismNullArgumentException.VerifyNotNull(grid,"grid");
			PrismNullArgumentException.VerifyNotNull(selection,"selection");

            _indicies = new System.Collections.Generic.List<int>();

            int col;
            ICell cell;
            // The dictionary is used only to skip rows already recorded, so each row index appears
            // once in the list.
            System.Collections.Generic.Dictionary<int, bool> hash = new System.Collections.Generic.Dictionary<int, bool>();
            for (int i = 0; i < selection.Count; i++)
            {
                if (selection[i].Cells != null)
                {
                    System.Collections.IDictionaryEnumerator it2 = selection[i].Cells.GetEnumerator();
                    while (it2.MoveNext())
                    {
                        cell = it2.Value as ICell;
                        // The top edge of each cell's rectangle is taken as its row; ranges with
                        // no cell table are skipped.
                        col = cell.GetRectangle().Top;
                        if (!hash.ContainsKey(col))
                        {
                            hash.Add(col, true);
                            _indicies.Add(col);
                        }
                    }
                }
            }

            _grid = grid;
            Tooltip = "Select matching Row(s)";
        }

        protected override void ExecutionBody()
        {
            RowSpanSelection newSelection = new RowSpanSelection(_grid.Report);
			// Only the extremes are kept, so rows 3, 7 and 5 give a span from 3 to 7 that also
			// covers rows 4 and 6. With no rows collected, the span runs from int.MaxValue to
			// int.MinValue.
			int minIndex = int.MaxValue;
			int maxIndex = int.MinValue;
			for (int i = 0; i < _indicies.Count; i++)
			{
				minIndex = System.Math.Min(_indicies[i], minIndex);
				maxIndex = System.Math.Max(_indicies[i], maxIndex);
			}
            // Start and end are single-cell ranges at column 0 on the first and last rows, which
            // RowSpanSelection widens to the full row span.
            newSelection.Start = new rg.Range(minIndex, 0, minIndex, 0);
            newSelection.End = new rg.Range(maxIndex, 0, maxIndex, 0);
            _grid.GridDocument.Selector.Add(newSelection, true, true);
        }
    }
}
