/*
 * Shows a report as a single-column list grid. The constructor sets list-style flags, takes the
 * document's report, initializes the grid and attaches the report, whose matrix rows become grid
 * rows. The popup menu offers only the settings and data groups. After each report execution the
 * view forces a size change. OnSizeChanged then stretches the rows and the single column to fill
 * the control when the first panel range is empty and the report auto-sizes.
 */
using System;
using System.Drawing;

using LanveRel.GridServices;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.SIGrid;
using Prism.Libraries.QuestionComposition;
using LanveRel.Visualization.Canvas;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class ListBoxView : GridView
    {
        protected ListBoxView()
        {
        }

        public ListBoxView(GridDocument doc, LanveRel.Visualization.Canvas.Canvas c)
            :base()
        {
            // List behavior: one dimension, vertical resizing only, no field headers, and
            // selection kept across refreshes.
            hoverOverRange = true;
            resizeVertically = true;
            resizeHorizontally = false;
            singleDimensionality = true;
            resizeHorizontallyRowsRestricted = false;
            HasGlobalRowHeight = true;
            showVerticalFields = false;
            showHorizontalFields = false;
            KeepSelectionAfterRefresh = true;
            if (report == null)
            {
                report = doc.Report;
            }
            Initialize(doc, c);
            AttachReport(doc.Report);
            oOwner.UpdateAutoSize(doc.AutoSize, false);
        }

        /// <summary>
        /// Keeps a report that is already assigned, so the constructor's doc.Report stays in place.
        /// The grid gets one row per matrix row and a single column, and its cells take their look
        /// from the report's styles through MatrixVisualModel.
        /// </summary>
        protected override void AttachReport(Report report)
        {
            if (this.report == null)
            {
                this.report = report;
            }
            report.NewMemberRange += OnReportNewMemberRange;
            report.NewRange += OnReportNewRange;
            this.Name = "SIGrid";
            this.BackColor = Color.White;
            Redim(report.Matrix.RowCount, 1);
            report.ExecutionFinished += OnReportExecutionFinished;
            matrixCells = new VirtualMatrixCells(report.Matrix);
            matrixCells.VisualModel = new MatrixVisualModel(report.Styles, this);
            matrixCells.BindToGrid(this);
        }

        protected override ElementMenu CreateGridPopupMenu()
        {
            return new ElementMenu(GridDocument, ElementMenuGroups.Settings | ElementMenuGroups.Data);
        }

        public override void OnReportExecutionFinished(object sender, ReportExecutionFinishedEventArgs e)
        {
            base.OnReportExecutionFinished(sender, e);

            //trigger a resizing so the element adjust themeselves to the report's context size.
            OnSizeChanged(new EventArgs());

        }

        /// <summary>
        /// Acts only when the grid has rows and columns and the first panel range is empty;
        /// base.OnSizeChanged runs in every case.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            Report r = report;

            if (r != null)
            {
                if (Columns.Count > 0 && Rows.Count > 0 && ((r.Matrix.PanelRanges[0] as PanelRange).IsEmpty))
                {
                    if (r.VerticalAutoSize)
                    {
                        // Height is split evenly with integer division, so a 203-pixel control
                        // with 4 rows gives rows of 50 pixels and leaves 3 pixels unused.
                        // FreezeSizeRefresh is held during the loop.
                        int height = this.Height / Rows.Count;
                        if (Rows.Count > 0)
                        {
                            FreezeSizeRefresh = true;
                            for (int i = 0; i < Rows.Count; i++)
                            {
                                Rows[i].Height = height;
                            }
                            FreezeSizeRefresh = false;
                        }
                    }
                    else
                    {
                        // Without vertical auto-size, an empty matrix lets the first row take the
                        // whole height.
                        if (r.Matrix.IsEmpty)
                        {
                            Rows[0].Height = this.Height;
                        }
                    }
                    if (r.HorizontalAutoSize)
                    {
                        int width = this.Width;
                        if (Columns.Count == 1)
                        {
                            FreezeSizeRefresh = true;
                            Columns[0].Width = width;
                            FreezeSizeRefresh = false;
                        }
                    }
                }
            }
            base.OnSizeChanged(e);
        }
    }
}
