/*
 * Exports report documents into a SpreadsheetGear workbook, which can then be saved as an .xls
 * file, opened in the shell or copied to the clipboard. CreateWorkBook or
 * CreateWorkBookWithWorkset must run first, because every other member uses the workbook field and
 * it starts as null. Each public CreateExcelFile overload turns its input into a
 * DocumentsCollection plus a sheet index and passes it to the collection overload. That overload
 * picks or adds the worksheet, may rename it, and sends each document to an AddDocToSheet overload
 * by its type. It carries a running row offset through those calls so that documents are stacked
 * one below another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanveRel.GridServices;
using LanveRel.GridServices.Matrix;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.ValueMasks;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;

namespace LanveRel.InformationSharing.Commands
{
    public class ExportToExcel
    {
        /// <summary>
        /// Null until one of the CreateWorkBook methods runs. After SaveAndCloseWorkbook it still
        /// points at the closed workbook, so a new export needs a new CreateWorkBook call.
        /// </summary>
        private IWorkbook oWorkbook = null;
        /// <summary>
        /// Set only when the workbook is created. AddDocToSheet tests it for the Merged and
        /// AllCells bits when a grid cell spans more than one cell.
        /// </summary>
        private ExportStyle oExportStyle;
        /// <summary>
        /// One generator for the whole exporter, so each fallback sheet name draws a new number
        /// instead of reseeding on every call.
        /// </summary>
        private Random oSheetNameRandom = new Random();

        /// <summary>
        /// Each value is a separate bit, so styles can be combined with | and are tested with &amp;
        /// in AddDocToSheet.
        /// </summary>
        public enum ExportStyle
        {
            Merged = 0x0002,
            Grouped = 0x0004,
            AllCells = 0x0008,
            Formating = 0x0010

        }

        public void CreateWorkBook(ExportStyle style)
        {
            // The workbook comes straight from the factory, not from a set created here; compare
            // CreateWorkBookWithWorkset.
            oWorkbook = Factory.GetWorkbook();
            oExportStyle = style;
        }

        /// <summary>
        /// Creates the workbook in a new workbook set; CopyDateToClipBoard locks the workbook's
        /// own set.
        /// </summary>
        public void CreateWorkBookWithWorkset(ExportStyle style)
        {
            oExportStyle = style;
            oWorkbook = Factory.GetWorkbookSet().Workbooks.Add();
        }

        public void CreateExcelFile(SheetDocument sheet)
        {
            // A single sheet is written to the worksheet at index 0.
            CreateExcelFile(((Document)sheet).Children, 0);
        }

        public void CreateExcelFile(GridDocument doc)
        {
            // The grid is wrapped as the only member of a new collection, so it lands on the first
            // worksheet starting at row 0.
            DocumentsCollection docsCol = new DocumentsCollection((Prism.Runtime.Base.ObjectModel.BindableObject)doc);
            docsCol.Add((IDocument)doc);
            CreateExcelFile(docsCol, 0);
        }

        /// <summary>
        /// Write-only switch, true by default; when false the collection overload leaves worksheet
        /// names as they are.
        /// </summary>
        public bool ChangeWorksheetName
        {
            set
            {
                oChangeWorksheetName = value;
            }
        }
        private bool oChangeWorksheetName = true;

        public void CreateExcelFile(PrismDocument doc)
        {
            // Counts only SheetDocument children, so other children leave no gaps: for children
            // [Sheet, Chart, Sheet] the two sheets go to worksheets 0 and 1.
            int docNo = 0;
            for (int i = 0; i < ((Document)doc).Children.Count; i++)
            {
                if ((((Document)doc).Children)[i] is SheetDocument)
                {
                    CreateExcelFile(
                        ((Document)(((((Document)doc).Children)[i]) as SheetDocument)).Children,
                        docNo++);
                }
            }
        }

        public void SaveAndCloseWorkbook(string fileName)
        {
            // Excel8 is the Excel 97-2003 binary (.xls) format. The workbook is closed right after
            // the save, so this must be the last step of an export.
            oWorkbook.SaveAs(fileName, SpreadsheetGear.FileFormat.Excel8);
            oWorkbook.Close();
        }

        public void OpenWorkbook(string fileName)
        {
            // Opens the file with the shell's associated program. It does not touch the workbook,
            // so the file has to be saved first.
            System.Diagnostics.Process.Start(fileName);
        }

        public void CreateExcelFile(DocumentsCollection docs, int sheetPos)
        {
            // A sheetPos past the last worksheet adds one; documents are stacked downward on it,
            // each starting at the row returned by the previous one.
            IWorksheet worksheet = sheetPos < oWorkbook.Worksheets.Count ? oWorkbook.Worksheets[sheetPos] : oWorkbook.Worksheets.Add();
            // The title is read from the first document's Parent as a SheetDocument, so renaming
            // needs a non-empty collection.
            if (oChangeWorksheetName)
            {
                // Strips the characters Excel does not allow in sheet names.
                string sheetTitle = ((Document)(docs[0].Parent as SheetDocument)).Title.RemoveAll("'", "[", "]", "*", "/", ":", "?", @"\");
                // A shared generator yields a new number on each call, and the 1 is appended as
                // text rather than added.
                if (sheetTitle.Length == 0)
                    sheetTitle = "Sheet" + oSheetNameRandom.Next() + 1;

                // Excel limits sheet names to 31 characters, so longer titles are cut to their
                // first 31.
                if (sheetTitle.Length > 31)
                    sheetTitle = sheetTitle.Substring(0, 31);

                worksheet.Name = sheetTitle;
            }
            // Running row offset. Each AddDocToSheet call writes from this row and returns the
            // first row after its output.
            int verticalPos = 0;
            for (int i = 0; i < docs.Count; i++)
            {
                // The branches are tested in order and the first type that matches wins, so the
                // order matters for a document that matches more than one.
                if (docs[i] is GridDocument)
                {
                    verticalPos = AddDocToSheet(worksheet, docs[i] as GridDocument, verticalPos);
                }
                else if (docs[i] is ChartDocument)
                {
                    // A chart is exported as the data of the grid it is linked to, not as a
                    // picture.
                    verticalPos = AddDocToSheet(worksheet, (docs[i] as ChartDocument).LinkedGridDocument, verticalPos);
                }
                else if (docs[i] is DateTimeDocument)
                {
                    //Time/dates/years etc
                    DateTimeDocument dtDoc = docs[i] as DateTimeDocument;
                    var dates = new List<string>();
                    var values = new List<string>();
                    // All time-value collections are flattened into one two-column list in
                    // enumeration order. Dates become current-culture short date strings, so both
                    // columns are written as text.
                    foreach (var atvc in dtDoc.AllTimeValueCollection)
                    {
                        foreach (TimeValue atv in atvc.Value)
                        {
                            dates.Add(atv.DateTime.ToShortDateString());
                            values.Add(atv.Value.ToString());
                        }
                    }

                    verticalPos = AddDocToSheet(worksheet, dates, values, verticalPos);
                }
                else if (docs[i] is IndicatorDocument)
                {
                    double[] vals = (docs[i] as IndicatorDocument).IndicatorElement.Values;
                    List<String> col1 = new List<string>(vals.Length);
                    List<String> col2 = new List<string>(vals.Length);
                    // The title is repeated once per value so that each row is labelled. For
                    // example, three values give three rows, each holding the title in column A
                    // and one value in column B.
                    for (int j = 0; j < vals.Length; j++)
                    {
                        col1.Add(docs[i].Title);
                    }
                    for (int j = 0; j < vals.Length; j++)
                    {
                        col2.Add(vals[j].ToString());
                    }
                    verticalPos = AddDocToSheet(worksheet, col1, col2, verticalPos);
                }
                else if (docs[i] is ISetConsumer)
                {
                    if ((docs[i] as ISetConsumer).Set != null)
                    {
                        MemberSlicer slicer = (docs[i] as ISetConsumer).Set.Members;
                        if (slicer != null)
                        {
                            List<String> members = new List<string>(slicer.Members.Count);
                            for (int j = 0; j < slicer.Members.Count; j++)
                            {
                                members.Add(slicer.Members[j].Caption);
                            }
                            // Only member captions are written, one per row in column A; a null
                            // Set or a null member slicer adds nothing and leaves the row
                            // unchanged.
                            verticalPos = AddDocToSheet(worksheet, members, null, verticalPos);
                        }
                    }
                    continue;
                }
                else if (docs[i] is TextSearchDocument)
                {
                    TextSearchDocument txtDoc = docs[i] as TextSearchDocument;

                    if (txtDoc.Set != null)
                    {
                        List<String> contentRep = new List<string>(1);
                        // The list is created with capacity 1 but holds no items, so nothing is
                        // written and verticalPos comes back unchanged.
                        verticalPos = AddDocToSheet(worksheet, contentRep, null, verticalPos);

                    }
                    continue;
                }
                else
                {
                    // Any other document type stops the export. Documents handled earlier in the
                    // loop are already on the sheet.
                    throw new System.NotImplementedException();
                }
            }
        }



        public void CopyDateToClipBoard(GridDocument grid)
        {
            // The view wraps the workbook only so that its Copy command can place the selected
            // cells on the clipboard.
            WorkbookView worksheetView = new SpreadsheetGear.Windows.Forms.WorkbookView(oWorkbook);
            // Always reads the first worksheet, so the grid must have been exported to sheet 0.
            IRange range = oWorkbook.Worksheets[0].Range[0, 0, grid.Report.Matrix.RowCount, grid.Report.Matrix.ColCount];

            // The workbook set is locked while the selection is made and copied. Releasing in
            // finally keeps a failed copy from leaving the set locked.
            oWorkbook.WorkbookSet.GetLock();
            try
            {
                range.Select();
                worksheetView.Copy();
            }
            finally
            {
                oWorkbook.WorkbookSet.ReleaseLock();
            }

        }

        /// <summary>
        /// Writes col1 down column A and, when col2 is not null, the matching item down column B.
        /// col2 must therefore have at least as many items as col1. Returns verticalPos plus
        /// col1.Count, so an empty col1 leaves the position unchanged.
        /// </summary>
        private int AddDocToSheet(IWorksheet worksheet, List<string> col1, List<string> col2, int verticalPos)
        {
            for (int i = 0; i < col1.Count; i++)
            {
                IRange rangeCol1 = worksheet.Range[verticalPos + i, 0, verticalPos + i, 0];
                rangeCol1.Value = col1[i];
                if (col2 != null)
                {
                    IRange rangeCol2 = worksheet.Range[verticalPos + i, 1, verticalPos + i, 1];
                    rangeCol2.Value = col2[i];
                }
            }
            return verticalPos + col1.Count;
        }

        private int AddDocToSheet(IWorksheet worksheet, GridDocument doc, int verticalPos)
        {
            // A report still being filled (progress not 100) is executed with its pages-per-call
            // setting set to -1 and then restored, so the caller's setting is unchanged. A
            // finished or worker-less report is refreshed through its RefreshGrid command instead.
            if (doc.Report.WorkerState != null && doc.Report.WorkerState.Progress != 100)
            {
                int callpages = doc.Report.WorkerState.NumberOfPopulatedPagesPerCall;
                doc.Report.WorkerState.NumberOfPopulatedPagesPerCall = -1;
                doc.Report.Execute(false);
                doc.Report.WorkerState.NumberOfPopulatedPagesPerCall = callpages;
            }
            else
            {
                ((RefreshGridCommand)doc.CreateContextCommand("RefreshGrid")).Execute(false);
            }
            

            // search for non filled ReportPanels
            Point[] merges = new Point[doc.Report.Layout.Body.Panels.Count];
            // The array is used only for its length, so the loop runs once per body panel.
            for (int i = 0; i < merges.Length; i++)
            {
                ReportPanel panel = (ReportPanel)doc.Report.Layout.Body.Panels[i];
                // An empty panel still gets a labelled block in place of its data: 8 merged rows
                // in one column for vertical panels, or 4 merged columns in one row for horizontal
                // ones. For example, a vertical panel at X=2, Y=5 with verticalPos 10 merges rows
                // 15 to 22 of column 2.
                if (panel.IsEmpty)
                {
                    if (panel.Direction == LayoutDirection.vertical)
                    {
                        IRange columnrange =
                                worksheet.Range[panel.Location.Y + verticalPos, panel.Location.X, 
                                panel.Location.Y + verticalPos + 7, panel.Location.X ];
                        columnrange.Merge();
                        columnrange.Value = ((IReportElement)doc.Report.Layout.Body.Panels[i]).Name;
                    }
                    else if (panel.Direction == LayoutDirection.horizontal)
                    {
                        IRange rowrange =
                            worksheet.Range[panel.Location.Y + verticalPos, panel.Location.X, 
                            panel.Location.Y + verticalPos, panel.Location.X + 3];
                        rowrange.Merge();
                        rowrange.Value = ((IReportElement)doc.Report.Layout.Body.Panels[i]).Name;
                    }
                }
            }

            IRange cellsRange = worksheet.Cells;
            // The user is warned, and then the counts below are clamped to the worksheet's size,
            // so the cells outside it are dropped.
            if ((doc.Report.Matrix.RowCount > cellsRange.Rows.Count)
                || (doc.Report.Matrix.ColCount > cellsRange.Columns.Count))
            {
                System.Windows.Forms.MessageBox.Show(
                        "Number of cells is larger then the worksheet cells. \n Data will be truncated",
                        "To many cells",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            int rowCount = doc.Report.Matrix.RowCount > cellsRange.Rows.Count ?
                    cellsRange.Rows.Count : doc.Report.Matrix.RowCount;
            int colCount = doc.Report.Matrix.ColCount > cellsRange.Columns.Count ?
                    cellsRange.Columns.Count : doc.Report.Matrix.ColCount;

            for (int j = 0; j < rowCount; j++)
            {
                for (int i = 0; i < colCount; i++)
                {
                    IMatrixRange range = doc.Report.Matrix[j, i];
                    if (range != null)
                    {
                        IFormattedCell formattedCell;

                        // A matrix range holds a line of cells. Horizontal ranges are indexed by
                        // column (i) and vertical ones by row (j); a range with any other
                        // direction is skipped.
                        if (range.Direction == LayoutDirection.horizontal)
                        {
                            formattedCell = (IFormattedCell)range.Cells[i];
                        }
                        else if (range.Direction == LayoutDirection.vertical)
                        {
                            formattedCell = (IFormattedCell)range.Cells[j];
                        }
                        else
                        {
                            continue;
                        }

                        if (range != null)
                        {
                            // With no formatted cell the rectangle stays empty (0 by 0), so the
                            // cell takes the single-cell path below.
                            Rectangle rectangle = Rectangle.Empty;

                            if (formattedCell != null)
                            {
                                rectangle = formattedCell.GetRectangle();
                            }


                            // The cell spans more than one worksheet cell. Merged takes priority
                            // over AllCells. If neither bit is set, only the top-left cell is
                            // written below.
                            if (rectangle.Width > 1 || rectangle.Height > 1)
                            {
                                if ((oExportStyle & ExportStyle.Merged) > 0)
                                {
                                    // The corners are inclusive. For example, Width 3 and Height 2
                                    // at j=4, i=1 with verticalPos 0 merge rows 4 to 5 and columns
                                    // 1 to 3.
                                    IRange range1
                                        = worksheet.Range[verticalPos + j, i, 
                                        verticalPos + j + rectangle.Height - 1, i + rectangle.Width - 1];

                                    range1.Merge();

                                    if (range is ValueRange)
                                    {
                                        range1.Value = ((ValueRange)range).UnMaskedValue;
                                        range1.NumberFormat = "0.00";
                                    }
                                    else
                                    {
                                        range1.Value = range.Value;
                                    }
                                    continue;
                                }
                                // Every covered cell gets the displayed text (range.Value), not
                                // the unmasked value used by the Merged path.
                                if ((oExportStyle & ExportStyle.AllCells) > 0)
                                {
                                    for (int width = 0; width < rectangle.Width; width++)
                                    {
                                        for (int height = 0; height < rectangle.Height; height++)
                                        {
                                            cellsRange[verticalPos + j + height, i + width].Value = range.Value;
                                        }
                                    }
                                    continue;
                                }
                            }
                            // Single-cell write at the matrix position, offset by the rows already
                            // used on this sheet.
                            var valueCell = cellsRange[verticalPos + j, i];

                            if (range is ValueRange)
                            {
                                valueCell.Value = ((ValueRange)range).UnMaskedValue;

                                // Value ranges store the unmasked value, and the mask category
                                // then chooses an Excel number format; Text masks and null styles
                                // keep the default format.
                                if (((ValueRange)range).CurrentStyle != null && ((ValueRange)range).CurrentStyle.Mask.Category != MaskCategory.Text)
                                {
                                    if (((ValueRange)range).CurrentStyle.Mask.Category == MaskCategory.Currency)
                                    {
                                        // This "c" is always replaced by the mask-built format
                                        // below.
                                        valueCell.NumberFormat = "c";
                                        CurrencyMask mask = ((ValueRange)range).CurrentStyle.Mask as CurrencyMask;

                                        char[] format = new char[mask.DecimalPlaces];
                                        for (int i1 = 0; i1 < format.Length; i1++)
                                        {
                                            format[i1] = '0';
                                        }

                                        string groupSeparator = mask.NumberFormatInfo.NumberGroupSeparator;
                                        string decimalSeparator = mask.NumberFormatInfo.NumberDecimalSeparator;

                                        // The format is built from the mask's symbol and
                                        // separators. For example, symbol "$", "," and "." with 2
                                        // decimal places gives "$#,##0.00", and 0 places gives
                                        // "$#,##".
                                        if (mask.DecimalPlaces == 0)
                                            valueCell.NumberFormat = String.Format("{0}#{1}##", mask.Symbol, groupSeparator);
                                        else
                                            valueCell.NumberFormat = String.Format(
                                                "{0}#{1}##0{2}{3}",
                                                mask.Symbol,
                                                groupSeparator,
                                                decimalSeparator,
                                                new string(format));
                                    }
                                    else if (((ValueRange)range).CurrentStyle.Mask.Category == MaskCategory.Number)
                                    {
                                        // Number masks always get two decimals with grouping,
                                        // whatever their own settings.
                                        valueCell.NumberFormat = "#,##0.00";
                                    }
                                    else if (((ValueRange)range).CurrentStyle.Mask.Category == MaskCategory.Decimal)
                                    {
                                        ((ValueRange)range).CurrentStyle.Mask.GetValue(((ValueRange)range).UnMaskedValue);

                                        NumberMask mask = ((ValueRange)range).CurrentStyle.Mask as NumberMask;

                                        char[] format = new char[mask.DecimalPlaces];
                                        for (int i1 = 0; i1 < format.Length; i1++)
                                        {
                                            format[i1] = '0';
                                        }

                                        string groupSeparator = mask.NumberFormatInfo.NumberGroupSeparator;
                                        string decimalSeparator = mask.NumberFormatInfo.NumberDecimalSeparator;

                                        bool trimZeros = false;

                                        // With auto-trim, the displayed text is parsed with the
                                        // current culture. A whole number such as "12" (12 -
                                        // Round(12) = 0) drops the decimals, while "12.5" keeps
                                        // them; text that does not parse keeps the decimals.
                                        if (mask.AutoTrimZeroDecimals)
                                        {
                                            double dvalue = 0;
                                            if (double.TryParse(range.Value, out dvalue))
                                            {
                                                double valueWhole = Math.Round(dvalue);

                                                double valueDecimal = dvalue - valueWhole;
                                                trimZeros = valueDecimal == 0;
                                            }
                                        }

                                        if (mask.DecimalPlaces == 0 || trimZeros)
                                            valueCell.NumberFormat = String.Format("#{0}##", groupSeparator);
                                        else
                                            valueCell.NumberFormat = String.Format("#{0}##0{1}{2}", groupSeparator, decimalSeparator, new string(format));
                                    }
                                    else if (((ValueRange)range).CurrentStyle.Mask.Category == MaskCategory.Date)
                                    { }
                                    else if (((ValueRange)range).CurrentStyle.Mask.Category == MaskCategory.Percentage)
                                    {
                                        ((ValueRange)range).CurrentStyle.Mask.GetValue(((ValueRange)range).UnMaskedValue);

                                        NumberMask mask = ((ValueRange)range).CurrentStyle.Mask as NumberMask;

                                        char[] format = new char[mask.DecimalPlaces];
                                        for (int i1 = 0; i1 < format.Length; i1++)
                                        {
                                            format[i1] = '0';
                                        }

                                        string groupSeparator = mask.NumberFormatInfo.NumberGroupSeparator;
                                        string decimalSeparator = mask.NumberFormatInfo.NumberDecimalSeparator;

                                        // The trailing % makes Excel show the value times 100. For
                                        // example, with 2 places "#,##0.00%" shows 0.125 as
                                        // 12.50%.
                                        if (mask.DecimalPlaces == 0)
                                            valueCell.NumberFormat = String.Format("#{0}##%", groupSeparator);
                                        else
                                            valueCell.NumberFormat = String.Format(
                                                "#{0}##0{1}{2}%",
                                                groupSeparator,
                                                decimalSeparator,
                                                new string(format));
                                    }
                                }
                            }
                            else
                            {
                                // Text longer than 32000 characters is cut to its first 32000
                                // before it is written.
                                if (!string.IsNullOrEmpty(range.Value) && range.Value.Length > 32000)
                                {
                                    valueCell.Value = range.Value.Substring(0, 32000);
                                }
                                else
                                {
                                    valueCell.Value = range.Value;
                                }
                            }
                        }
                    }
                }
            }


            // Columns are first set very wide and then auto-fitted, so AutoFit sizes them to the
            // content. The range starts at row 0, not at verticalPos.
            worksheet.Range[0, 0, rowCount, colCount - 1].Columns.ColumnWidth = 200D;
            worksheet.Range[0, 0, rowCount, colCount - 1].Columns.AutoFit();

            IRange usedRange = worksheet.Range[0, 0, rowCount, colCount - 1];

            for (int i = 0; i < usedRange.Columns.ColumnCount; i++)
            {
                // Adds 2 units of padding to each column, but only where the result stays at most
                // 255, Excel's column width limit (253 + 2 = 255).
                if (usedRange.Columns[1, i].ColumnWidth <= 253D)
                {
                    usedRange.Columns[1, i].ColumnWidth += 2;
                }
            }
            // Uses the full matrix row count, not the clamped rowCount, so the next document
            // starts directly below this grid's rows with no gap.
            return doc.Report.Matrix.RowCount + verticalPos;
        }

        #region SpreadSheetGear Position parsers

        /// <summary>
        /// Maps 0 to 3 to Hairline, Thin, Medium and Thick; any other number falls back to Thin.
        /// </summary>
        private BorderWeight GetWidthFromInt(int width)
        {
            switch (width)
            {
                case 0:
                    return BorderWeight.Hairline;
                case 1:
                    return BorderWeight.Thin;
                case 2:
                    return BorderWeight.Medium;
                case 3:
                    return BorderWeight.Thick;
                default:
                    return BorderWeight.Thin;
            }
        }

        /// <summary>
        /// Solid and any style not listed here, such as Custom, map to Continuous.
        /// </summary>
        private LineStyle GetStyleFromDrawing2D(System.Drawing.Drawing2D.DashStyle style)
        {
            switch (style)
            {
                case System.Drawing.Drawing2D.DashStyle.Dash:
                    return LineStyle.Dash;
                case System.Drawing.Drawing2D.DashStyle.DashDot:
                    return LineStyle.DashDot;
                case System.Drawing.Drawing2D.DashStyle.DashDotDot:
                    return LineStyle.DashDotDot;
                case System.Drawing.Drawing2D.DashStyle.Dot:
                    return LineStyle.Dot;
                case System.Drawing.Drawing2D.DashStyle.Solid:
                    return LineStyle.Continuous;
                default:
                    return LineStyle.Continuous;

            }
        }


        #endregion
    }
}
