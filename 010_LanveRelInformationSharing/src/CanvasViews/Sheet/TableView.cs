/*
 * Shows a GridDocument's report as a grid table. The constructor sets its layout flags, then calls
 * Initialize, AttachReport and UpdateAutoSize in that order. AttachReport subscribes to the
 * report's events, sizes the grid to the matrix row count with one column, and binds virtual
 * matrix cells that read values straight from the report matrix. When the first panel range is
 * empty, OnSizeChanged stretches rows and the single column to fill the widget before the base
 * class handles the resize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.InformationSharing.Documents;
using LanveRel.GridServices;
using LanveRel.InformationSharing.Commands;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.SIGrid;


using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Menus;
using LanveRel.InformationSharing.CanvasViews;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    #region class TableView
    public class TableView : GridView
    {
        protected TableView()
        {

        }

        public TableView(GridDocument doc, LanveRel.Visualization.Canvas.Canvas c)
        {
            hoverOverRange = false;
            resizeVertically = true;
            resizeHorizontally = true;
            singleDimensionality = false;
            HasGlobalRowHeight = true;
            showVerticalFields = true;
            showHorizontalFields = false;
            keepSelectionAfterRefresh = false;

            // A report already present is kept; doc.Report is used only when the field is still
            // null.
            if (report == null)
                report = doc.Report;

            // oOwner is used below only after Initialize and AttachReport have run.
            Initialize(doc, c);

            AttachReport(doc.Report);

            oOwner.UpdateAutoSize(doc.AutoSize, false);
        }

        protected override void AttachReport(Report report)
        {
            // Only an empty field is replaced, but the subscriptions below always go to the report
            // passed in as the parameter.
            if (this.report == null)
                this.report = report;

            report.NewMemberRange += OnReportNewMemberRange;
            report.NewRange += OnReportNewRange;

            this.Name = "SIGrid";
            BackColor = Color.White;

            // The grid gets one row per matrix row and a single column.
            Redim(report.Matrix.RowCount, 1);
            report.ExecutionFinished += OnReportExecutionFinished;

            matrixCells = new VirtualMatrixCells(report.Matrix);
            matrixCells.VisualModel = new MatrixVisualModel(report.Styles, this);
            matrixCells.BindToGrid(this);
        }

        protected override ElementMenu CreateGridPopupMenu()
        {
            return new TableMenu(GridDocument);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Stretching applies only when the grid has rows and columns and the first panel range
            // is empty.
            if (report != null && Columns.Count > 0 && Rows.Count > 0 && (report.Matrix.PanelRanges[0] as PanelRange).IsEmpty)
            {
                if (report.VerticalAutoSize)
                {
                    // Integer division spreads the height evenly: a height of 100 over 3 rows
                    // gives 33 each, leaving 1 pixel unfilled.
                    int rowHeight = Height / Rows.Count;

                    if (Rows.Count > 0)
                    {
                        // FreezeSizeRefresh is held while row heights change and released once all
                        // rows are set.
                        FreezeSizeRefresh = true;

                        for (int i = 0; i < Rows.Count; i++)
                            Rows[i].Height = rowHeight;

                        FreezeSizeRefresh = false;
                    }
                }
                else
                {
                    // Without vertical auto-size, only an empty matrix makes the first row take
                    // the full height.
                    if (report.Matrix.IsEmpty)
                        Rows[0].Height = Height;
                }


                // The width is applied only when there is exactly one column, even if horizontal
                // auto-size is on.
                if (report.HorizontalAutoSize || (Columns.Count == 1 && report.Matrix.IsEmpty))
                {
                    int colWidth = Width;

                    if (Columns.Count == 1)
                    {
                        FreezeSizeRefresh = true;

                        Columns[0].Width = colWidth;

                        FreezeSizeRefresh = false;

                    }
                }
            }

            base.OnSizeChanged(e);
        }
    }
    #endregion
}
