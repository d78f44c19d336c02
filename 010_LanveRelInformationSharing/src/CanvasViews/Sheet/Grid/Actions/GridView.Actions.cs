/*
 * Turns the current grid selection into a column-span selection. The constructor walks every cell
 * of each selected range and records each distinct left edge of a cell's rectangle, in the order
 * first seen. It also keeps the grid. When the action runs, ExecutionBody reduces those column
 * indices to their smallest and largest value. It then adds one ColumnSpanSelection over that span
 * to the grid document's selector.
 */
using System.ComponentModel.Composition;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using LanveRel.GridServices;
using LanveRel.GridServices.Matrix;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.InformationSharing.Documents.Widgets.Grid;
using LanveRel.InformationSharing.Documents.Widgets.Grid.Selection;
using LanveRel.InformationSharing.Resources;
using LanveRel.InformationSharing.UICommands;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.Visualization;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements.Grid;
using LanveRel.Visualization.SIGrid;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Sorting;
using Prism.Dravovex;


namespace LanveRel.InformationSharing.CanvasViews.Sheet.Grid.Actions
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
    public class SelectColumns : SEItem
    {
        #region Private Fields

        private GridView _grid;
        /// <summary>
        /// Distinct column indices taken from the selected cells' left edges, in first-seen order;
        /// read only by ExecutionBody.
        /// </summary>
        private List<int> _indicies;

        #endregion
        #region Constructors, Initialization

        internal SelectColumns(GridView grid, MatrixRangeCollection selection)
            : base("Select Entire Column(s)", "Grid.SC")
        {
            Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(grid, "grid");
            Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(selection, "selection");

            //Collapse selection

            this._indicies = new List<int>();

            int index;
            ICell cell;
            // Used as a set so each column index is kept once; for example, cells with left edges
            // 3, 5 and 3 give the list [3, 5].
            Dictionary<int, bool> processedIndicies = new Dictionary<int, bool>();
            for (int i = 0; i < selection.Count; i++)
            {
                // A range whose Cells is null adds no columns.
                if (selection[i].Cells != null)
                {
                    IDictionaryEnumerator en = selection[i].Cells.GetEnumerator();
                    while (en.MoveNext())
                    {
                        cell = en.Value as ICell;
                        index = cell.GetRectangle().Left;
                        if (!processedIndicies.ContainsKey(index))
                        {
                            processedIndicies.Add(index, true);
                            this._indicies.Add(index);
                        }
                    }
                }
            }
            this._grid = grid;

            Tooltip = "Select matching Column(s)";
        }

        #endregion

        #region Base override

        protected override void ExecutionBody()
        {
            ColumnSpanSelection selection = new ColumnSpanSelection(this._grid.Report);
            // Example: indices [5, 2, 7] give min 2 and max 7, so the span runs from column 2 to
            // column 7 and also covers columns inside it that no selected cell touched.
            int min = int.MaxValue;
            int max = int.MinValue;
            for (int i = 0; i < this._indicies.Count; i++)
            {
                min = Math.Min(this._indicies[i], min);
                max = Math.Max(this._indicies[i], max);
            }

            // Start and End differ only in the column argument (min or max); the other arguments
            // stay 1.
            selection.Start = new Range(1, min, 1, min);
            selection.End = new Range(1, max, 1, max);
            this._grid.GridDocument.Selector.Add(selection, true, true);
        }

        #endregion
    }
}
