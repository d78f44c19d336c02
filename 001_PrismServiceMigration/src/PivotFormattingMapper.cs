/*
 * Translates the formatting of a desktop pivot grid into a dynamic per-column formatting object
 * for a service pivot document. GetServiceFormatting walks the grid's header rows, its first value
 * row and any rows holding measure members, and hands each cell's matrix range to ConvertRange.
 * ConvertRange resolves the data panel item behind the cell, records sort and mask information on
 * that item, and stores a converted style under a formatting type ("header", "values", "smembers"
 * or "svalues") in an entry keyed by caption. The entry dictionary is shared across all calls, so
 * a later cell replaces an earlier style of the same type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using System.Linq;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.GridServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES;

namespace Prism.Service.Migration
{

    public static class PivotFormattingMapper
    {
        /// <summary>
        /// Appends a data-formatting mask built from the source mask to the item's Formats; number
        /// masks apply only to measure items, date-time masks to any item, and other mask kinds add
        /// nothing.
        /// </summary>
        private static void TryConvertMask(Prism.Runtime.Common.ValueMasks.IValueMask source, LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem item)
        {
            // An item that already carries a mask format string keeps it and gets no extra format.
            if (!string.IsNullOrEmpty(item.MaskFormatString))
            {
                return;
            }

            if (source is Prism.Runtime.Common.ValueMasks.NumberMask && item is LanveRel.IntelliAppServices.Data.Panels.Items.MeasureItem)
            {
                var mask = (Prism.Runtime.Common.ValueMasks.NumberMask)source;
                var dataMask = new LanveRel.InformationSourceManager.DataFormatting.NumericMask();
                dataMask.DecimalPlaces = mask.DecimalPlaces;
                dataMask.ShowCommaSeparators = mask.UseTousandSeperators;
                if (mask.CultureInfo != null)
                {
                    dataMask.LCID = mask.CultureInfo.LCID;
                }
                else
                {
                    // A number mask without a culture falls back to the current culture's LCID.
                    dataMask.LCID = Culture.Current.LCID;
                }

                item.Formats.Add(new LanveRel.InformationSourceManager.DataFormatting.NumericMaskFormat(dataMask));
            }

            if (source is Prism.Runtime.Common.ValueMasks.DateTimeMask)
            {
                var mask = (Prism.Runtime.Common.ValueMasks.DateTimeMask)source;
                var dataMask = new LanveRel.InformationSourceManager.DataFormatting.DateTimeMask();
                // An empty pattern leaves the data mask's own default mask string in place.
                if (!string.IsNullOrEmpty(mask.Pattern))
                {
                    dataMask.MaskString = mask.Pattern;
                }

                // Unlike the number branch, a missing culture leaves the LCID at the data mask's
                // default.
                if (mask.CultureInfo != null)
                {
                    dataMask.LCID = mask.CultureInfo.LCID;
                }

                item.Formats.Add(new LanveRel.InformationSourceManager.DataFormatting.DateTimeMaskFormat(dataMask));
            }
        }

        /// <summary>
        /// Builds a dynamic style with font family, size, style and horizontal alignment, then adds
        /// colors and visibility; a null style yields null.
        /// </summary>
        private static dynamic ConvertStyle(LanveRel.GridServices.Style style)
        {
            if (style == null) return null;
            dynamic s = newd.Activate().style(new
            {
                fontFamily = style.TextFont.FontFamily.Name,
                fontSize = style.TextFont.Size,
                fontStyle = LanveRel.InformationSourceManager.DataFormatting.TextStyles.ToTextStyle(style.TextFont.Style),
                alignmentHorizontal = LanveRel.InformationSourceManager.DataFormatting.HAligns.ToHorizontalAlignment(style.TextAlignment)
            });
            string tmpColor;
            // Each color is written only when ToWebColor returns a value, so otherwise the
            // property stays unset.
            tmpColor = style.BackColor.ToWebColor();
            if (tmpColor != null) s.backgroundColor = tmpColor;
            tmpColor = style.ForeColor.ToWebColor();
            if (tmpColor != null) s.foregroundColor = tmpColor;
            // Text is hidden when the foreground is fully transparent or the style hides values.
            if (style.ForeColor.A == 0 || !style.ShowValues) s.isTextVisible = false;
            return s;
        }
        /// <summary>
        /// Resolves the panel item for one grid cell and merges the cell's style, mask and sort
        /// into columnFormattingData. formattingType is the slot the caller asks for, and this
        /// method may switch it to "header", "smembers" or "svalues". Returns with no effect when
        /// the range, its style or a matching item cannot be found.
        /// </summary>
        private static void ConvertRange(
            LanveRel.InformationSharing.Documents.GridDocument desktopDoc,
            PivotDocument serviceDoc,
            LanveRel.GridServices.Report r,
            LanveRel.GridServices.IMatrixRange range,
            LanveRel.Visualization.SIGrid.Position pos,
            Dictionary<string, DataPanelItem> metadata,
            Dictionary<string, dynamic> columnFormattingData,
            string formattingType,
            int columnWidth,
            int rowHeight,
            bool backgroundMeasure)
        {
            if (range == null) return;

            var style = r.Matrix.GetStyleByRangeAndPosition(range, pos.ToPoint());
            if (style == null) return;

            DataPanelItem item = null;
            TupleSortType sortType = TupleSortType.NoSort;

            if (range is DimensionFieldRange)
            {
                var drange = (DimensionFieldRange)range;
                sortType = drange.GetSortType(r);
                if (drange.Dimensionality.DimensionType != DimensionTypes.Measure)
                {
                    // A non-measure field matches the first item outside the background panel with
                    // the same dimensionality id.
                    item = metadata.Values.Where(v => !(v.Host is LanveRel.IntelliAppServices.Data.Panels.BgPanel)
                            && v.Dimensionality.UniqueID.Equals(drange.Dimensionality.UniqueID) ).FirstOrDefault();
                }
                else
                {
                    // The measures field itself maps to the measures set in the rows or columns
                    // panel and is always stored as a header style.
                    item = metadata.Values.Where(v => v.Host is LanveRel.IntelliAppServices.Data.Panels.RowsPanel ||
                    v.Host is LanveRel.IntelliAppServices.Data.Panels.ColumnsPanel).OfType<SetItem>().Where(s => s.IsMeasures).FirstOrDefault();
                    formattingType = "header";
                }
            }
            else if (range is MemberRange)
            {
                var mrange = range as MemberRange;
                if (formattingType == "header")
                {
                    // A measure member is looked up by its own unique id, the same key the
                    // metadata dictionary uses; other members match by their parent dimension.
                    if (mrange.Member.ParentDimension.DimensionType == DimensionTypes.Measure)
                    {
                        sortType = mrange.GetSortType(r, pos.Row, pos.Column);
                        DataPanelItem tmp;
                        if (metadata.TryGetValue(mrange.Member.UniqueID, out tmp)) item = tmp;
                    }
                    else
                    {
                        formattingType = "header";
                        item = metadata.Values.Where(v => !(v.Host is LanveRel.IntelliAppServices.Data.Panels.BgPanel) && 
                            v.Dimensionality.UniqueID.Equals(mrange.Member.ParentDimension.UniqueID)).FirstOrDefault();
                    }
                    // Subtotal members override the slot to "smembers", whatever branch chose the
                    // item.
                    if (mrange.IsSubTotal)
                    {
                        formattingType = "smembers";
                    }
                }
                else if (formattingType == "values")
                {
                    // Value-slot members take no sort type, so no sort info is written for them.
                    item = metadata.Values.Where(v => !(v.Host is LanveRel.IntelliAppServices.Data.Panels.BgPanel) && 
                            v.Dimensionality.UniqueID.Equals(mrange.Member.ParentDimension.UniqueID)).FirstOrDefault();
                }
            }
            else if (range is ValueRange)
            {
                // Search for the corresponding  MemberRange in the row and header for this ValueRange
                MemberRange vrange = null;
                // Scans the same column top-down and stops at the first measure member;
                // non-measure members are discarded. For a value cell at row 5, column 3 with
                // measures across row 1, this finds the measure at row 1, column 3.
                for (int i = 0; i < pos.Row; i++)
                {
                    vrange = GridView.GetMatrixRangeFromPosition(r, i, pos.Column) as MemberRange;
                    if (vrange != null)
                    {
                        if (vrange.Member.ParentDimension.DimensionType == DimensionTypes.Measure)
                            break;
                        vrange = null;
                    }

                    vrange = null;
                }

                if (vrange == null)
                {
                    // If the column gave nothing, the same row is scanned left to right for a
                    // measure member.
                    for (int i = 0; i < pos.Column; i++)
                    {
                        vrange = GridView.GetMatrixRangeFromPosition(r, pos.Row, i) as MemberRange;
                        if (vrange != null)
                        {
                            if (vrange.Member.ParentDimension.DimensionType == DimensionTypes.Measure)
                                break;
                            vrange = null;
                        }
                    }
                }

                if (vrange == null)
                {
                    // Last resort: the nearest member at or above the cell in this column, of any
                    // dimension; the next check drops it unless it is a measure.
                    for (int i = pos.Row; i >= 0; i--)
                    {
                        vrange = GridView.GetMatrixRangeFromPosition(r, i, pos.Column) as MemberRange;
                        if (vrange != null) break;
                    }
                }

                if (vrange != null && !vrange.IsMeasure) vrange = null;

                if (vrange != null)
                {
                    if (vrange.IsSubTotal)
                    {
                        // Values under a subtotal measure go to the "svalues" slot.
                        formattingType = "svalues";
                    }

                    DataPanelItem tmp;
                    if (metadata.TryGetValue(vrange.Member.UniqueID, out tmp)) item = tmp;
                }
                else if(backgroundMeasure)
                {
                    // QPB-3060: Background measures are not present in the Document MEASURE panel, use the Matrix Measure Panel
                    item = serviceDoc.Data.Panels.Get<MeasuresPanel>().OfType<MeasureItem>().FirstOrDefault();
                }
                else
                {
                    //We have a hidden measure. Look in the background panel for the measures set
                    var measure = desktopDoc.GetWidgetData().Panels.Get<BgPanel>().Items.OfType<SetItem>().FirstOrDefault(item2 => item2.IsMeasures);
                    if (measure != null)
                    {
                        // The first value assigned to the slicer's first parameter becomes the
                        // item, wrapped in a new detached measures panel; it is not added to
                        // metadata.
                        var savedMeasure = ((IEnumerable<IAssignable>)measure.Set.Slicer.Parameters[0].Value).FirstOrDefault();
                        if(savedMeasure != null) item = new DataPanelItem(new MeasuresPanel(new WidgetData()), savedMeasure);
                    }
                }
            }

            // Cells whose item stays unresolved contribute nothing.
            if (item == null) return;

            if (style.Mask != null)
            {
                TryConvertMask(style.Mask, item);
            }
            // Don't attempt to treat formatting as trimmed unless there's actually sorting
            if (sortType != TupleSortType.NoSort)
            {
                // Only the ascending and descending variants are mapped; any other sorted value
                // keeps the ascending default.
                SortTypes temp = SortTypes.asc;
                switch (sortType)
                {
                    case TupleSortType.Ascending:
                    case TupleSortType.AscendingTemporal:
                        temp = SortTypes.asc;
                        break;
                    case TupleSortType.Descending:
                    case TupleSortType.DescendingTemporal:
                        temp = SortTypes.desc;
                        break;
                }
                item.SortInfo = new SortInformation(temp);

                // Groups are kept together unless the matrix sorts numeric rows.
                item.SortInfo.IsKeepingGroups = !r.Matrix.ApplyNumericRowSorting;
            }

            // Hack to make measures column/row header work: assign it with the item.Caption 
            string formattingCaption = item.Caption;
            if (formattingType == "header" && (item is SetItem && ((SetItem)item).IsMeasures))
            {
                // The measures set's header is stored under this fixed key so it does not share an
                // entry with a column of the same caption.
                formattingCaption = "measures_xgaziuaz_header";
            }
            // Lookup uses item.Caption while a new entry is stored under formattingCaption, so
            // items with the same caption share one entry.
            if (!columnFormattingData.TryGetValue(item.Caption, out dynamic data))
            {
                data = newd.Activate().column();
                columnFormattingData[formattingCaption] = data;
            }
            if (formattingCaption == "measures_xgaziuaz_header")
            {
                // Entries under the fixed key carry the real caption separately.
                data.caption = item.Caption;
            }
            // Rewritten on each call, so the last cell resolved for an entry decides it.
            data.isMeasure = item is MeasureItem;
            dynamic sourceStyle = ConvertStyle(style);
            // A zero or negative row height leaves the style's row height unset.
            if (rowHeight > 0)
            {
                sourceStyle.rowHeight = rowHeight;
            }

            if (formattingType == "values" && range is MemberRange)
            {
                bool wrapText;
                // A column absent from TextWrappedColumns leaves wrapText false.
                desktopDoc.TextWrappedColumns.TryGetValue(item.Dimensionality.UniqueID, out wrapText);
                sourceStyle.wrapText = wrapText;
            }

            if (formattingType != "values")
            {
                // && binds tighter than ||: width is set for measure members and for any dimension
                // field range.
                if (range is MemberRange && ((MemberRange)range).IsMeasure || range is DimensionFieldRange)
                {
                    data.columnWidth = columnWidth;
                }
            }

            // Replaces any style stored earlier for this slot in the same entry.
            data[formattingType] = sourceStyle;
        }

        /// <summary>
        /// Returns the formatting object keyed by caption. headersHeight is the summed height of
        /// the fixed header rows; valueRowHeight is the height of the first row after them, or 22
        /// when no such row exists.
        /// </summary>
        public static dobject GetServiceFormatting(LanveRel.InformationSharing.Documents.PivotDocument desktopDoc, PivotDocument serviceDoc, out int headersHeight, out int valueRowHeight)
        {
            headersHeight = 0;
            valueRowHeight = 22;
            dynamic formatting = newd.Activate().formatting();
            // Taken from the theme's bottom/right border and applied to each entry at the end if
            // not fully transparent.
            var borderColor = desktopDoc.Theme[Prism.Runtime.AES.IntelliTheme.ThemeBorderDefs.Bottom, Prism.Runtime.AES.IntelliTheme.ThemeBorderDefs.Right].Color;
            bool disposeView = false;
            var view = desktopDoc.View as GridView ;
            bool ignored = false;
            try
            {
                // A document without a grid view gets a temporary one, created here and disposed
                // in the finally block.
                if (view == null)
                {
                    view = new GridView(desktopDoc, null);
                    view.HandlePostCreation();
                    disposeView = true;
                }
                var metadata = new Dictionary<string, DataPanelItem>();
                // Where is evaluated lazily during enumeration, so the first item seen for each
                // key wins.
                foreach (var item in serviceDoc.Data.Panels.EnumerateAll().Where(d => !metadata.ContainsKey(d.Key)))
                {
                    metadata[item.Key] = item;
                }
                // True when the desktop document's measures panel is empty but the service
                // document's is not; ConvertRange then takes measures from the service panel.
                var backgroundMeasure = (desktopDoc.Data.Panels["MEASURES"].IsEmpty && !serviceDoc.Data.Panels["MEASURES"].IsEmpty);

                var columnFormattingData = new Dictionary<string, dynamic>();
                // With 3 fixed rows and 10 rows, rows 0 to 2 add to headersHeight and row 3 sets
                // valueRowHeight; with only 2 rows, headers is 2 and the loop breaks at row 2
                // keeping 22.
                var headers = Math.Min(view.Rows.Count, view.FixedRows);
                for (int row = 0; row <= headers; row++)
                {
                    if (row == headers)
                    {
                        if (view.Rows.Count <= row) break;
                        valueRowHeight = view.Rows[row].Height;
                        break;
                    }
                    headersHeight += view.Rows[row].Height;
                }

                // Index of the first column after the row-header columns, clamped to 0..Columns-1;
                // two row-panel items in a five-column grid give 2.
                var rowstart = Math.Max(0, Math.Min(desktopDoc.Data.Panels.Get<LanveRel.IntelliAppServices.Data.Panels.RowsPanel>().Count, view.Columns.Count - 1));
                for (int column = 0; column < view.Columns.Count; column++)
                {
                    // Row 0 is never read here; header formatting starts at row 1.
                    for (int row = 1; row < headers; row++)
                    {
                        var pivotPos = new LanveRel.Visualization.SIGrid.Position(row, column);
                        // Header rows below row 1 skip the row-header columns left of rowstart.
                        if (row > 1 && column < rowstart)
                        {
                            continue;
                        }
                        // pivotPos is passed by ref, so ConvertRange gets whatever position
                        // GetMatrixRangeFromPosition leaves in it.
                        ConvertRange(desktopDoc, serviceDoc, desktopDoc.Report, GridView.GetMatrixRangeFromPosition(desktopDoc.Report, ref pivotPos, out ignored), pivotPos,
                            metadata, columnFormattingData, "header", view.Columns[column].Width, view.Rows[row].Height, backgroundMeasure);
                    }
                }

                var headersEnd = headers;

                // Value formatting is read only when at least one row exists below the headers.
                if (headersEnd < view.Rows.Count)
                {
                    // The first data row supplies each column's "values" style.
                    for (int column = 0; column < view.Columns.Count; column++)
                    {
                        var pivotPos = new LanveRel.Visualization.SIGrid.Position(headersEnd, column);
                        ConvertRange(desktopDoc, serviceDoc, desktopDoc.Report, GridView.GetMatrixRangeFromPosition(desktopDoc.Report, ref pivotPos, out ignored), pivotPos,
                            metadata, columnFormattingData, "values", view.Columns[column].Width, view.Rows[headersEnd].Height, backgroundMeasure);
                    }

                    // Every data row is scanned for measure members, covering measures laid out
                    // down the rows.
                    for (int row = headersEnd; row < view.Rows.Count; row++)
                        for (int column = 0; column < view.Columns.Count; column++)
                        {
                            var pivotPos = new LanveRel.Visualization.SIGrid.Position(row, column);
                            var range = GridView.GetMatrixRangeFromPosition(desktopDoc.Report, ref pivotPos, out ignored) as MemberRange;

                            if (range != null)
                            {
                                if (range.Member.ParentDimension.DimensionType == DimensionTypes.Measure)
                                {
                                    ConvertRange(desktopDoc, serviceDoc, desktopDoc.Report, range, pivotPos,
                                        metadata, columnFormattingData, "header", view.Columns[column].Width, view.Rows[row].Height, backgroundMeasure);
                                    // For a measure member in a row, its values style is read from
                                    // column rowstart of that row.
                                    pivotPos = new LanveRel.Visualization.SIGrid.Position(row, rowstart);
                                    ConvertRange(desktopDoc, serviceDoc, desktopDoc.Report, GridView.GetMatrixRangeFromPosition(desktopDoc.Report, ref pivotPos, out ignored), pivotPos,
                                        metadata, columnFormattingData, "values", view.Columns[rowstart].Width, view.Rows[row].Height, backgroundMeasure);
                                }
                            }
                        }
                }

                // Copies each accumulated entry into the formatting object under its key, adding
                // the border color first.
                foreach (var item in columnFormattingData)
                {
                    
                    if (borderColor.A > 0) item.Value.borderColor = borderColor;
                    
                    formatting[item.Key] = item.Value;
                }
            }
            finally
            {

                // Only a view created by this method is disposed; the document's own view is left
                // alone.
                if (disposeView && view != null) view.Dispose();
            }
            //Note: we merge columns with same caption found in different panels
            return (dobject)formatting;
        }
    }
}
