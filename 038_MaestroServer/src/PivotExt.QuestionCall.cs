/*
 * Subclasses the DevExpress ASPxPivotGrid so that a pivot table renders on the server as plain
 * HTML with its own CSS, and without DevExpress scripts, callbacks, view state or loading panels.
 * CreatePivotField builds each field from a DataTable column and its metadata. It records the
 * field's panel in the row, column and measure lists, and stores the field's resolved static
 * formatting in ClientFormatting and ColumnWidths. SetupSortingRules must run after the fields
 * exist, because it reads those lists and the field attributes to choose at most one custom sort.
 * RenderControl reads paging from the DataTable, builds the main table once, adds metadata, width
 * and pager JSON attributes, and assigns CSS classes to each cell. It then writes the table,
 * followed by a style block generated from ClientFormatting, whose selectors use the same class
 * names. Measure summaries are computed in DetermineSummeryValue from an aggType attribute.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Data.PivotGrid;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxPager;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.Web.ASPxPivotGrid.Data;
using DevExpress.Web.ASPxPivotGrid.HtmlControls;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraPivotGrid.Data;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Service;
using Prism.Service.Widgets.Data;
// (namespace Prism.Service.Widgets.Reports is declared nowhere and nothing from it is used) using Prism.Service.Widgets.Reports;
// (namespace Prism.Service.Widgets.Utilities is declared nowhere and nothing from it is used) using Prism.Service.Widgets.Utilities;
// (namespace Prism.Service.Widgets.Widgets is declared nowhere and nothing from it is used) using Prism.Service.Widgets.Widgets;
using Maestro.Core;


namespace Maestro.Server
{
    /// <summary>
    /// Pivot grid that renders itself as a static table. Field setup, sorting, paging, cell classes
    /// and CSS generation are all driven from the attribute objects attached to each field.
    /// </summary>
    public class PivotExt : ASPxPivotGrid
    {
        /// <summary>
        /// Key used both in the formatting objects and in WriteCssAttribute, where it is translated
        /// to the CSS border-color property.
        /// </summary>
        private const string BORDER_COLOR = "borderColor";

        private const string CSS_CLASS_EVEN_ROW = "pivot-even-row";
        private const string CSS_CLASS_ODD_ROW = "pivot-odd-row";
        private const string CSS_CLASS_EVEN_COLUMN = "pivot-even-col";
        private const string CSS_CLASS_ODD_COLUMN = "pivot-odd-col";
        private const string CSS_CLASS_DATA = "pivot-data";
        private const string CSS_CLASS_TOTAL = "pivot-total";
        private const string CSS_CLASS_TOTAL_VALUE = "pivot-total-value";
        /// <summary>
        /// Holds the same text as CSS_CLASS_HEADER, so the header rules that WriteCssSection writes
        /// with this class match the cells that SetSectionContent tags with CSS_CLASS_HEADER.
        /// </summary>
        private const string CSS_CLASS_FIELD = "pivot-header";
        private const string CSS_CLASS_VALUE = "pivot-value";
        private const string CSS_CLASS_HEADER = "pivot-header";
        private const string CSS_CLASS_MEMBER = "pivot-member";
        private const string CSS_CLASS_MEASURE = "pivot-measure";
        private const string CSS_CLASS_FIRSTROW = "pivot-first-row";
        private const string CSS_CLASS_FIRSTCOL = "pivot-first-col";

        /// <summary>
        /// Maps a column index within a row to a total class name. SetSectionContent looks each
        /// cell's column index up here and adds the total-value classes on a hit.
        /// </summary>
        private Dictionary<int, string> _totalColumns = new Dictionary<int, string>();
        /// <summary>
        /// CreatePivotField appends each field's metadata object here by panel. SetupSortingRules
        /// uses only the counts of the row and column lists.
        /// </summary>
        private List<object> _rowItems = new List<object>();
        private List<object> _colItems = new List<object>();
        private List<object> _measureItems = new List<object>();
        /// <summary>
        /// Data object made by CreateData. This control owns it and disposes it in Dispose or when
        /// CreateData builds a replacement.
        /// </summary>
        private PivotDataExt _data;

        /// <summary>
        /// Turns off every interactive and state-keeping feature of the grid so that only a
        /// server-rendered table remains. The formatting object is kept as Formatting, and empty
        /// objects are prepared for the per-caption formatting and column widths that
        /// CreatePivotField fills.
        /// </summary>
        public PivotExt(dynamic formatting)
        {
            // Starts true. SetupSortingRules clears it when a sort request cannot keep the row
            // groups together.
            IsGrouped = true;
            Formatting = formatting;
            ClientFormatting = new obj();
            ColumnWidths = new obj();
            BackColor = System.Drawing.Color.Transparent;
            SaveStateToCookies = false;
            EnableViewState = false;
            EnableCallBacks = false;
            EnableTheming = false;
            ViewStateMode = ViewStateMode.Disabled;
            OptionsView.ShowDataHeaders = false;
            OptionsView.ShowFilterHeaders = false;
            OptionsView.DrawFocusedCellRect = false;
            OptionsView.RowTotalsLocation = PivotRowTotalsLocation.Far;
            OptionsView.ColumnTotalsLocation = PivotTotalsLocation.Far;
            OptionsCustomization.AllowExpand = false;
            CustomizationFieldsVisible = false;
            Prefilter.Enabled = false;
            OptionsCustomization.AllowFilter = false;
            OptionsCustomization.AllowPrefilter = false;
            OptionsView.ShowColumnGrandTotals = false;
            OptionsView.ShowRowGrandTotals = false;
            OptionsView.ShowGrandTotalsForSingleValues = true;
            OptionsView.ShowRowGrandTotalHeader = false;
            OptionsView.ShowColumnGrandTotalHeader = false;
            OptionsView.ShowGrandTotalsForSingleValues = false;
            // The custom templates supply the containers whose ids and texts SetSectionContent
            // later reads to build each cell's CSS classes and text.
            HeaderTemplate = new FieldHeaderValueTemplate(this);
            this.CellTemplate = new CellTemplate(this);
            FieldValueTemplate = new FieldTemplate(this);
            // These handlers format values and cells, compute the custom summaries of measure
            // fields and replace the total captions while the grid builds its HTML.
            this.HtmlFieldValuePrepared += ApplyFieldValueFormatting;
            this.HtmlCellPrepared += ApplyCellFormatting;
            this.CustomSummary += DetermineSummeryValue;
            this.FieldValueDisplayText += ApplyCustomMemberText;
        }

        /// <summary>
        /// When set, GetFieldsClientDataJson adds it under a fixed key beside the per-field
        /// attributes.
        /// </summary>
        public obj MeasureFieldHeaderData { get; internal set; }

        /// <summary>
        /// Must be assigned before RenderControl runs, because RenderControl writes
        /// measuresLocation into it and serializes it into the table's metadata attribute.
        /// </summary>
        public obj Metadata { get; internal set; }

        /// <summary>
        /// Filled per caption by CreatePivotField from each field's columnWidth, defaulting to
        /// "auto". It is emitted as JSON on the table's columnWidths attribute.
        /// </summary>
        public obj ColumnWidths { get; private set; }

        /// <summary>
        /// Caption-keyed static formatting objects from ResolveFieldStaticFormatting. RenderCss
        /// turns each entry into header and value CSS rules.
        /// </summary>
        public obj ClientFormatting { get; private set; }

        public obj Formatting { get; private set; }

        public bool IsSorting { get; private set; }

        public bool IsGrouped { get; private set; }

        /// <summary>
        /// CustomFieldSort handler, attached only by SetupSortingRules. It acts only when both
        /// values are DataTableValue. By default the two values themselves are compared. When the
        /// field sorts by a summary field, that field's list-source values for the two rows are
        /// compared instead. In ascending order with a non-null first value it returns
        /// v1.CompareTo(v2). Otherwise, if v2 is non-null, it returns v2.CompareTo(v1). When
        /// neither branch applies, e.Result is left untouched and the grid's own ordering stands.
        /// </summary>
        private void DetermineFieldSort(object sender, PivotGridCustomFieldSortEventArgs e)
        {
            Prism.Service.Widgets.Data.DataTableValue dtv1 = e.Value1 as Prism.Service.Widgets.Data.DataTableValue;
            Prism.Service.Widgets.Data.DataTableValue dtv2 = e.Value2 as Prism.Service.Widgets.Data.DataTableValue;

            if ((dtv1 != null) && (dtv2 != null))
            {
                IComparable v1 = dtv1;
                IComparable v2 = dtv2;

                // SetupSortingRules points SortBySummaryInfo.Field at the measure when a measure
                // sort is moved onto a row or column field.
                PivotGridField sortField = e.Field.SortBySummaryInfo.Field as PivotGridField;
                if (sortField != null)
                {
                    v1 = e.GetListSourceColumnValue(e.ListSourceRowIndex1, sortField.FieldName) as IComparable;
                    v2 = e.GetListSourceColumnValue(e.ListSourceRowIndex2, sortField.FieldName) as IComparable;
                }

                if ((e.SortOrder == PivotSortOrder.Ascending) && (v1 != null))
                {
                    e.Result = v1.CompareTo(v2);
                }
                else if (v2 != null)
                {
                    e.Result = v2.CompareTo(v1);
                }
            }
        }

        /// <summary>
        /// Walks the fields in order and acts on the first whose sort attribute is set and is not
        /// "nat". Fields without a usable sort are skipped. A request that cannot keep groups
        /// clears IsSorting and IsGrouped and moves on to the next field. Call it only after all
        /// fields are created, since it depends on _rowItems, _colItems and the field attributes.
        /// </summary>
        internal void SetupSortingRules()
        {
            var fields = Fields.OfType<PivotGridField>().ToArray();

            foreach (PivotGridField field in fields)
            {
                string ss = null;
                dynamic attr = PivotFactory.GetAttributes(field);
                if (attr != null)
                {
                    dynamic tdyn = attr.Get<dynamic>("sort");
                    if (tdyn != null)
                    {
                        ss = tdyn.Get<string>("sort");
                    }
                    // When the attribute has no sort object, ss stays null and this test fails, so
                    // tdyn is never read while null.
                    if ((!string.IsNullOrEmpty(ss)) && !ss.Equals("nat", StringComparison.OrdinalIgnoreCase))
                    {
                        bool isKeepingGroups = tdyn.Get<bool?>("isKeepingGroups") ?? false;
                        // The layout overrides the attribute. With exactly one row field and no
                        // column field, the group flag becomes false. Any column field forces it
                        // true, because that check comes second. For example, one row field plus
                        // one column field gives true even when isKeepingGroups is false.
                        if (_rowItems.Count == 1)
                        {
                            isKeepingGroups = false;
                        }
                        if (_colItems.Count > 0)
                        {
                            isKeepingGroups = true;
                        }

                        if (!isKeepingGroups)
                        {
                            IsSorting = false;
                            IsGrouped = false;
                            continue;
                        }

                        PivotGridField sff = field;

                        // A measure cannot be sorted directly, so the sort moves to the last
                        // column field when measures sit on rows, or otherwise to the last row
                        // field. That field then sorts by the measure's summary. If no such field
                        // exists, this field is dropped and the scan continues.
                        if (sff.Area == PivotArea.DataArea)
                        {
                            if ((isKeepingGroups || OptionsDataField.Area == PivotDataArea.RowArea || fields.Where(cf => { return cf.Area == PivotArea.ColumnArea; }).FirstOrDefault() != null))
                            {
                                if (OptionsDataField.Area == PivotDataArea.RowArea)
                                {
                                    sff = fields.LastOrDefault(ff => { return ff.Area == PivotArea.ColumnArea; });
                                }
                                else
                                {
                                    sff = fields.LastOrDefault(ff => { return ff.Area == PivotArea.RowArea; });
                                }

                                if (sff == null)
                                {
                                    continue;
                                }
                                sff.SortBySummaryInfo.Field = field;
                            }
                            else
                            {
                                IsSorting = false;
                                IsGrouped = false;
                                return;
                            }
                        }

                        // The chosen field switches to Custom sort mode so that DetermineFieldSort
                        // decides the order. A sort value matching neither SortHandler constant
                        // leaves the field's current SortOrder. The handler is attached and the
                        // method returns, so at most one field gets a custom sort.
                        sff.SortMode = PivotSortMode.Custom;
                        if (!(IsGrouped = isKeepingGroups))
                        {
                            break;
                        }
                        IsSorting = true;
                        if (ss == SortHandler.SortType_Accending)
                        {
                            sff.SortOrder = PivotSortOrder.Ascending;
                        }
                        else if (ss == SortHandler.SortType_Descending)
                        {
                            sff.SortOrder = PivotSortOrder.Descending;
                        }
                        this.CustomFieldSort += DetermineFieldSort;
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Maps a panel name to a pivot area with exact, case-sensitive matches. Any other name
        /// falls back to the filter area, and a null name throws.
        /// </summary>
        internal static PivotArea GetPivotArea(string sourcePanelName)
        {
            if (sourcePanelName.Equals("ROWS"))
            {
                return PivotArea.RowArea;
            }
            if (sourcePanelName.Equals("COLUMNS"))
            {
                return PivotArea.ColumnArea;
            }
            if (sourcePanelName.Equals("MEASURES"))
            {
                return PivotArea.DataArea;
            }
            return PivotArea.FilterArea;
        }

        /// <summary>
        /// Locks sorting, expanding, filtering and dragging on every field. Measures also get
        /// numeric cell formatting and the Custom summary type, which routes their totals through
        /// DetermineSummeryValue.
        /// </summary>
        internal static void SetAttribtes(PivotGridField field, bool isMeasure)
        {
            field.Options.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            field.Options.AllowExpand = DevExpress.Utils.DefaultBoolean.False;
            field.Options.AllowFilter = DevExpress.Utils.DefaultBoolean.False;
            field.Options.AllowDrag = DevExpress.Utils.DefaultBoolean.False;
            if (isMeasure)
            {
                field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                field.SummaryType = PivotSummaryType.Custom;
            }
        }

        /// <summary>
        /// A format string in the metadata replaces the cell format string. A culture number is
        /// applied only when present and non-negative, so -1 or a missing value keeps the current
        /// format provider.
        /// </summary>
        internal static void SetNumericMask(PivotGridField field, dynamic fieldData)
        {
            string format;
            if ((format = fieldData.Get<string>("format")) != null)
            {
                field.CellFormat.FormatString = format;
            }

            int? tc_num;
            int? culture_num = tc_num = fieldData.Get<int?>("culture");

            if (culture_num.HasValue && tc_num > -1)
            {
                field.CellFormat.Format = CultureCache.Get(tc_num.Value);
            }
        }

        /// <summary>
        /// Finds the static formatting for one field by trying sources in order, and each later
        /// stage runs only while s is still null. The sources are: the entry under the field's
        /// caption; entries named in availableUps, then in availableDowns; entries of host fields,
        /// last to first, that have header and values and share the target's area; any entry whose
        /// isMeasure flag matches; host fields again without the area test; the last field's
        /// staticFormatting attribute; and finally a default. An entry with fewer than two
        /// properties is set aside as a partial in sp rather than accepted.
        /// </summary>
        internal static dynamic ResolveFieldStaticFormatting(ASPxPivotGrid host, PivotGridField targetField, dynamic fieldmd, dynamic formattingAttributes, string fieldCaption, bool isMeasure)
        {
            dynamic s = null;
            dynamic sp = null;

            if (formattingAttributes != null)
            {
                dynamic a;
                // Example: a caption entry holding only columnWidth has a Count of 1, so it
                // becomes sp and the search goes on for a complete entry.
                if (((a = formattingAttributes.Get<dynamic>(fieldCaption))!=null))
                {
                    s = a;
                    if ((s!=null)&&(s.Count < 2))
                    {
                        sp = s;
                        s = null;
                    }
                }
            }
            if ((s == null) && (formattingAttributes != null))
            {
                dynamic up = fieldmd["availableUps"];
                if ((up != null) && (up is IEnumerable<object>))
                {
                    foreach (string f in (up as IEnumerable<object>).Cast<string>())
                    {
                        // A lookup with at least two properties ends the loop. A smaller one is
                        // remembered in sp only when no partial was found earlier.
                        if ((s = formattingAttributes.Get<dynamic>(f)) != null)
                        {
                            if (s.Count >= 2)
                            {
                                break;
                            }
                            if (sp == null)
                            {
                                sp = s;
                            }
                        }
                    }
                }
            }

            if ((s == null) && (formattingAttributes != null))
            {
                dynamic down = fieldmd["availableDowns"];
                if ((down != null) && (down is IEnumerable<object>))
                {
                    foreach (string f in (down as IEnumerable<object>).Cast<string>())
                    {
                        if ((s = formattingAttributes.Get<dynamic>(f)) != null)
                        {
                            if (s.Count >= 2)
                            {
                                break;
                            }
                            if (sp == null)
                            {
                                sp = s;
                            }
                        }
                    }
                }
            }

            if ((s == null) && (formattingAttributes != null))
            {
                dynamic attr = null;
                // Scans from the last host field back to the first, and only fields that carry
                // attributes are considered.
                for (int i = host.Fields.Count - 1; i > -1; i--)
                {
                    if (!dobject.IsNullObject(PivotFactory.GetAttributes(host.Fields[i])))
                    {
                        attr = formattingAttributes.Get<dynamic>(host.Fields[i].Caption);

                        if ((attr != null) && (attr.Get<dynamic>("header") != null) && (attr.Get<dynamic>("values") != null) && (targetField.Area == host.Fields[i].Area) && (attr.Count >= 2))
                        {
                            s = attr;
                            break;
                        }
                    }
                }
            }

            if ((s == null) && (formattingAttributes != null))
            {
                IEnumerable<string> attributeNames = formattingAttributes.AttributeNames;
                // Looks at every formatting entry that is an obj and takes the first full entry
                // whose isMeasure flag equals this field's kind. Entries without the flag are
                // ignored.
                foreach (dynamic item in attributeNames.Select(n => { return formattingAttributes[n]; }).OfType<obj>())
                {
                    bool? tmm = item.Get<bool?>("isMeasure");
                    if (tmm.HasValue)
                    {
                        if ( (isMeasure && tmm.Value) || (!isMeasure && !tmm.Value) )
                        {
                            if (item.Count >= 2)
                            {
                                s = item;
                                break;
                            }
                        }
                    }
                }
            }

            if ((s == null) && (host.Fields.Count > 0))
            {
                dynamic attr = null;
                dynamic tsm = null;
                for (int i = host.Fields.Count - 1; i > -1; i--)
                {
                    if ((attr = PivotFactory.GetAttributes(host.Fields[i])) != null)
                    {
                        tsm = formattingAttributes.Get<dynamic>(host.Fields[i].Caption);

                        if ((tsm != null) && (tsm["header"] != null) && (tsm["values"] != null) && (tsm.Count >= 2))
                        {
                            s = tsm;
                            break;
                        }
                    }
                }

                if (s == null)
                {
                    // When no caption-matched entry qualifies, the last host field's own
                    // staticFormatting attribute is used as it stands.
                    if ((attr = PivotFactory.GetAttributes(host.Fields[host.Fields.Count - 1])) != null)
                    {
                        if ((tsm = attr.Get<dynamic>("staticFormatting")) != null)
                        {
                            s = tsm;
                        }
                    }
                }
            }
            if (s == null)
            {
                // Reached when no source matched, including when formattingAttributes is null and
                // the host has no fields.
                s = PivotToolset.CreateDefaultStaticFormatting(isMeasure);
            }

            // Makes sure both sections exist. For example, an entry with only header gets values
            // set to that same header value, because RenderCss writes both sections for every
            // entry.
            if (!s.HasProperty("values") && s.HasProperty("header"))
            {
                s["values"] = s["header"];
            }
            if (!s.HasProperty("header") && s.HasProperty("values"))
            {
                s["header"] = s["values"];
            }

            // The partial entry set aside earlier is passed to Set on the chosen formatting, so
            // its properties are combined with the result.
            if ((s != null) && (sp != null))
            {
                s.Set(sp);
            }
            return s;
        }

        /// <summary>
        /// Starts by hiding totals on the new field. Totals are shown only when the field's
        /// metadata has aggregations. The new field is not yet in host.Fields when called from
        /// CreatePivotField, so areaFields holds only earlier fields in the same area.
        /// </summary>
        internal static void SetTotals(ASPxPivotGrid host, PivotGridField field, dynamic fieldData)
        {
            field.Options.ShowTotals = false;
            field.TotalsVisibility = PivotTotalsVisibility.None;

            if (fieldData["aggregations"] == null)
                return;

            // Determine whether to show totals
            PivotGridField[] areaFields = host.Fields.OfType<PivotGridField>().Where(f => f.Area == field.Area).ToArray();
            // For the first field in the row or column area, totals come from the grid-wide grand
            // totals instead of per-field totals.
            if (areaFields.Length == 0)
            {
                field.Options.ShowGrandTotal = false;
                if (field.Area == PivotArea.RowArea)
                {
                    host.OptionsView.ShowRowGrandTotals = true;
                }
                else if (field.Area == PivotArea.ColumnArea)
                {
                    host.OptionsView.ShowColumnGrandTotals = true;
                }
            }
            else
            {
                // For later fields, the previous last field of the area shows automatic totals.
                // For example, adding a second row field turns on subtotals for the first row
                // field.
                PivotGridField totalField = areaFields[areaFields.Length - 1];
                totalField.Options.ShowTotals = true;
                totalField.TotalsVisibility = PivotTotalsVisibility.AutomaticTotals;
            }
        }

        /// <summary>
        /// Builds one field from a column and its metadata. The metadata is recorded in this
        /// control's panel lists, and filter-area fields are not recorded. The column name binds
        /// the data, and the column caption becomes both the ID and the caption. The resolved
        /// formatting and width are stored on host under the caption, so a later field with the
        /// same caption replaces them. The attributes attached at the end are what GetAttributes
        /// reads for sorting, client data and summaries.
        /// </summary>
        internal PivotGridField CreatePivotField(PivotExt host, DataTable dtable, DataColumn dcolumn, dynamic fieldData, dynamic formattingAttributes, out bool isMeasure, out PivotArea fieldArea)
        {
            fieldArea = GetPivotArea(fieldData.Get<string>("panel"));
            switch (fieldArea)
            {
                case PivotArea.ColumnArea: _colItems.Add(fieldData); break;
                case PivotArea.DataArea: _measureItems.Add(fieldData); break;
                case PivotArea.RowArea: _rowItems.Add(fieldData); break;
            }

            isMeasure = fieldData.Get<bool>("isMeasure");
            
            PivotGridField field = new PivotGridField(dcolumn.ColumnName, fieldArea);

            field.ID = dcolumn.Caption;
            field.Caption = dcolumn.Caption;

            SetAttribtes(field, isMeasure);
            dynamic fstyle = ResolveFieldStaticFormatting(host, field, fieldData,formattingAttributes, dcolumn.Caption, isMeasure);

            host.ClientFormatting[dcolumn.Caption] = fstyle;
            host.ColumnWidths[dcolumn.Caption] = fstyle["columnWidth"] ?? "auto";

            // Measures get their number format. Other fields get totals only when the table has
            // rows.
            if (isMeasure)
            {
                SetNumericMask(field, fieldData);
            }
            else if (dtable.Rows.Count > 0)
            {
                SetTotals(host, field, fieldData);
            }

            PivotFactory.SetAttributes(field, fieldData);

            return field;
        }

        /// <summary>
        /// Builds the total class for a field, for example "pivot-total_Region". SetSectionContent
        /// adds it to total cells and the cells that follow them in the row.
        /// </summary>
        private static string GetTotalClassName(string validFieldName)
        {
            return CSS_CLASS_TOTAL + '_' + validFieldName;
        }

        /// <summary>
        /// Builds the per-field data class, for example "pivot-data_Sales". Cells receive it in
        /// SetSectionContent and CSS selectors use it in WriteCssSection, so both sides must build
        /// it the same way.
        /// </summary>
        private static string GetDataClassName(string validFieldName)
        {
            return CSS_CLASS_DATA + '_' + validFieldName;
        }

        /// <summary>
        /// Disposes the base control first, then the owned data object, and clears the reference so
        /// a repeated call does nothing more.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (_data != null)
            {
                _data.Dispose();
                _data = null;
            }
        }

        /// <summary>
        /// Replaces any earlier data object, disposing it first, so only one PivotDataExt is ever
        /// held.
        /// </summary>
        protected override PivotGridWebData CreateData()
        {
            if (_data != null)
            {
                _data.Dispose();
                _data = null;
            }
            _data = new PivotDataExt(this);
            return _data;
        }

        /// <summary>
        /// Walks the header rows at the top of the main table. It stops at an empty row or at the
        /// first row of field-value cells, and returns at once if it meets a row-field cell row. In
        /// each header container it keeps only the caption control, which sits two nested tables
        /// deep, and tags the cell with a field attribute holding the field caption. Each processed
        /// row is moved into the table header section, which SetTableContent later uses to split
        /// head from body.
        /// </summary>
        private void PrepareHeaders()
        {
            if (base.MainTable == null)
            {
                return;
            }
            int rowIndex = 0;
            while (rowIndex < this.MainTable.Rows.Count)
            {
                TableRow row = this.MainTable.Rows[rowIndex];
                if ((this.MainTable.Rows[rowIndex].Cells.Count == 0) || (row.Cells[0] is PivotGridFieldValueHtmlCell))
                {
                    break;
                }
                if (row.Cells[0] is PivotGridHtmlRowFieldCell)
                {
                    return;
                }
                foreach (PivotGridHtmlRowHeaderContainer cell in row.Cells.OfType<PivotGridHtmlRowHeaderContainer>())
                {
                    Table fieldHeaderTable = cell.Controls[0] as Table;
                    Table outerTable = fieldHeaderTable.Rows[0].Cells[0].Controls[0] as Table;
                    Control fieldCaption = outerTable.Rows[0].Cells[0].Controls[0];
                    cell.Controls.Clear();
                    cell.Controls.Add(fieldCaption);
                    cell.Attributes["field"] = cell.Field.Caption;
                }
                row.TableSection = TableRowSection.TableHeader;
                rowIndex++;
            }
        }

        /// <summary>
        /// Builds the table at most once, since it returns when MainTable already exists. The
        /// static client ID makes the rendered table's id equal ID, which the "#"+ID selectors in
        /// the generated CSS rely on.
        /// </summary>
        private void PrepareForRender()
        {
            if (this.MainTable != null)
            {
                return;
            }
            this.BeforeRender();
            this.PrepareHeaders();
            MainTable.ID = ID;
            MainTable.ClientIDMode = ClientIDMode.Static;
        }

        /// <summary>
        /// Collects every field's attribute object keyed by caption, plus the measure header data
        /// under its own fixed key when that data is set.
        /// </summary>
        private obj GetFieldsClientDataJson()
        {
            obj fieldsData = new obj();
            obj attr;
            foreach (PivotGridField field in Fields.OfType<PivotGridField>())
            {
                if ((attr = PivotFactory.GetAttributes(field)) != null)
                {
                    fieldsData[field.Caption] = attr;
                }
            }
            if (MeasureFieldHeaderData != null)
            {
                fieldsData["measures_xgaziuaz_header"] = MeasureFieldHeaderData;
            }
            return fieldsData;
        }

        /// <summary>
        /// Reads page and pagerRowCount from the DataTable's extended properties, so both must be
        /// present as boxed ints or the casts throw. Without a DataTable both outputs stay -1 and
        /// the pager options are left unchanged.
        /// </summary>
        private void InitPager(DataTable dtable, out int pageIndex, out int pageRowCount)
        {
            pageIndex = -1;
            pageRowCount = -1;
            if (dtable == null)
            {
                return;
            }

            pageIndex = (int)dtable.ExtendedProperties["page"];
            pageRowCount = (int)dtable.ExtendedProperties["pagerRowCount"];

            OptionsPager.PageIndex = pageIndex;
            OptionsPager.RowsPerPage = pageRowCount;
            OptionsPager.Visible = true;
        }

        /// <summary>
        /// The grid's pager rows at the top and bottom are removed from the table, and their
        /// presence is what marks the result as paged. Paging is then described to the client
        /// through a JSON pager attribute instead. totalPages uses integer division, so 45 rows at
        /// 20 per page give 2. A page size of 0 throws here when pager rows were found.
        /// </summary>
        private void FinalizePager(PivotGridHtmlTable mainTable, int pageIndex, int pageRowCount)
        {
            bool hasRows = false;

            int rcount = mainTable.Rows.Count;
            if ((rcount > 0) && (mainTable.Rows[0].Cells.Count > 0) && (mainTable.Rows[0].Cells[0] is PivotGridPagerContainer))
            {
                hasRows = true;
                this.MainTable.Rows.RemoveAt(0);
            }
            rcount = mainTable.Rows.Count;
            if ((rcount > 0) && (mainTable.Rows[rcount - 1].Cells.Count > 0) && (mainTable.Rows[rcount - 1].Cells[0] is PivotGridPagerContainer))
            {
                hasRows = true;
                this.MainTable.Rows.RemoveAt(rcount - 1);
            }
            OptionsPager.Visible = false;
            obj attr = new obj();
                        
            attr["visibleRows"] = VisibleRowsOnPage;
            if (hasRows)
            {
                attr["rowsPerPage"] = pageRowCount;
                attr["page"] = pageIndex;
                attr["totalPages"] = RowCount / pageRowCount;
                attr["totalRows"] = RowCount;
                attr["enabled"] = true;
            }
            else
            {
                attr["enabled"] = false;
            }
            mainTable.Attributes["pager"] = attr.ToJson();
        }

        /// <summary>
        /// Order matters here. Paging is set before the table is built. The metadata attributes and
        /// the pager JSON are added before classes are assigned, so that the removal of the pager
        /// rows does not shift the row indexes SetTableContent uses. The style block is written
        /// after the table.
        /// </summary>
        public override void RenderControl(HtmlTextWriter writer)
        {
            int pageIndex;
            int pageRowCount;
            
            InitPager(DataSource as DataTable, out pageIndex, out pageRowCount);

            PrepareForRender();

            PivotGridHtmlTable table = base.MainTable;

            // A data source that is neither null nor a DataTable makes this cast throw.
            if ((DataSource == null)||(((DataTable)DataSource).Rows.Count == 0))
            {
                table.Attributes["isEmpty"] = "1";
            }
            
            // Any other data-field area leaves measuresLocation unchanged.
            switch(OptionsDataField.Area)
            {
                case PivotDataArea.ColumnArea: Metadata["measuresLocation"] = "columns"; break;
                case PivotDataArea.RowArea: Metadata["measuresLocation"] = "rows"; break;
                case PivotDataArea.None: Metadata["measuresLocation"] = "n/a"; break;
            }
            
            table.Attributes["metadata"] = Metadata.ToJson();
            table.Attributes["columnWidths"] = ColumnWidths.ToJson();
            

            FinalizePager(table, pageIndex, pageRowCount);

            SetTableContent();

            table.RenderControl(writer);
            
            RenderCss(writer, ClientFormatting);
        }

        /// <summary>
        /// For each row in the range, assigns every cell a class list built from its template
        /// container. The list can include the field's data class, the header, measure, member or
        /// value roles, and the total classes. Position classes for the first table row and the
        /// first column of a row are added too. Once a total field-value cell is seen,
        /// totalClassName stays set for the rest of that row. For example, after a "Region" total
        /// cell, every later cell in the row also gets pivot-total-value and pivot-total_Region.
        /// The container's text replaces the cell text only when non-empty.
        /// </summary>
        private void SetSectionContent(PivotGridHtmlTable t, string tableId, string name, int startidx, int endidx, bool isheaders)
        {            
            for (int rowIdx = startidx; rowIdx <= endidx; rowIdx++)
            {
                TableRow row = t.Rows[rowIdx];

                int colIdx = 0;
                string totalClassName = null;
                string fCssClassName = null;

                foreach (TableCell cell in row.Cells.OfType<TableCell>())
                {
                    List<string> classes = new List<string>(15);
                    if ((cell.Controls.Count > 0) && (cell.Controls[0] is TemplateContainerBase))
                    {
                        TemplateContainerBase container = cell.Controls[0] as TemplateContainerBase;
                        string id = container.GetId();
                        string text = container.GetText();
                        // The id is cleaned with the same RemoveNonCharOrDigit call that
                        // WriteCssAttributes applies to formatting keys, so class names and
                        // selectors line up.
                        string validKeyName = id.RemoveNonCharOrDigit();

                        if (id != "")
                        {
                            classes.Add(GetDataClassName(validKeyName));
                        }

                        if (container is PivotGridHeaderTemplateContainer)
                        {
                            classes.Add(CSS_CLASS_HEADER);
                        }
                        else if (container is PivotGridFieldValueTemplateContainer)
                        {
                            PivotGridFieldValueTemplateItem item = (PivotGridFieldValueTemplateItem)((PivotGridFieldValueTemplateContainer)container).DataItem;
                            if (((PivotGridHtmlFieldValueCellBase)cell).IsTotal())
                            {
                                totalClassName = GetTotalClassName(validKeyName);
                                classes.Add(CSS_CLASS_TOTAL);
                                classes.Add(totalClassName);
                            }

                            if ((item != null) && (item.Field != null))
                            {
                                if (item.Field.Area == PivotArea.DataArea)
                                {
                                    classes.Add(CSS_CLASS_HEADER);
                                    classes.Add(CSS_CLASS_MEASURE);
                                }
                                else
                                {
                                    classes.Add(CSS_CLASS_MEMBER);
                                    classes.Add(CSS_CLASS_VALUE);
                                }
                            }
                        }
                        else if (container is PivotGridCellTemplateContainer)
                        {
                            classes.Add(CSS_CLASS_VALUE);
                        }

                        if (totalClassName != null)
                        {
                            classes.Add(CSS_CLASS_TOTAL_VALUE);
                            classes.Add(totalClassName);
                        }
                        if (_totalColumns.TryGetValue(colIdx, out fCssClassName))
                        {
                            classes.Add(CSS_CLASS_TOTAL_VALUE);
                            classes.Add(fCssClassName);
                        }
                        if (text != "")
                        {
                            cell.Text = text;
                        }
                    }
                    if (rowIdx == 0)
                    {
                        classes.Add(CSS_CLASS_FIRSTROW);
                    }

                    if (colIdx == 0)
                    {
                        classes.Add(CSS_CLASS_FIRSTCOL);
                    }
                    // Every table cell has its CssClass overwritten, including cells without a
                    // template container, which keep only the position classes or none at all.
                    cell.CssClass = string.Join(" ", classes);
                    colIdx++;
                }
            }
        }

        /// <summary>
        /// Treats every row before the first table body row as header, since PrepareHeaders marked
        /// those rows. If no body row exists, all rows go to the head and the body range is empty.
        /// If the first row is already body, the head range 0..-1 is empty.
        /// </summary>
        private void SetTableContent()
        {
            PivotGridHtmlTable mainTable = base.MainTable;

            int rasInd = 0;
            for (; rasInd < mainTable.Rows.Count; rasInd++)
            {
                if (mainTable.Rows[rasInd].TableSection == TableRowSection.TableBody)
                {
                    break;
                }
            }

            string tableId = ID;
            SetSectionContent(mainTable, tableId, "thead", 0, rasInd - 1, true);
            SetSectionContent(mainTable, tableId, "tbody", rasInd, mainTable.Rows.Count - 1, false);
            
        }

        /// <summary>
        /// Attributes of the style element written by RenderCss.
        /// </summary>
        private static readonly Pair[] StyleHtmlNodeAttributes = new Pair[] 
        { 
            new Pair("type", "text/css"),
            new Pair("media", "screen"),
            new Pair("id", "client_formatting")
        };

        /// <summary>
        /// Translates one formatting property into a CSS declaration. fontSize is written in points
        /// using invariant culture, so 10 becomes "font-size:10pt;". textAlignment must arrive as a
        /// boxed long, which is cast to HAlign and written as a lowercase horizontal alignment.
        /// wrapText must be a bool and writes its own declarations. rowHeight writes nothing.
        /// </summary>
        private static void WriteCssAttribute(TextWriter writer, string attributeName, dynamic attributeValue)
        {
            switch (attributeName)
            {
                case "fontSize": 
                    attributeName = "font-size"; 
                    attributeValue = Convert.ToString(attributeValue, Culture.Invariant) + "pt"; 
                    break;
                case "fontFamily": 
                    attributeName = "font-family"; 
                    break;
                case "foregroundColor": 
                    attributeName = "color"; 
                    break;
                case "backgroundColor": 
                    attributeName = "background-color"; 
                    break;
                case BORDER_COLOR:
                    attributeName = "border-color";
                    break;
                case "textAlignment":
                    attributeValue = ((LanveRel.InformationSourceManager.DataFormatting.HAlign)(int)(long)attributeValue).ToHorizontalAlign().ToString().ToLower();
                    attributeName = "text-align";
                    break;
                case "wrapText":
                    if ((bool)attributeValue)
                    {
                        writer.Write("word-break:break-all;");
                        writer.Write("overflow:visible;");
                    }
                    else
                    {
                        writer.Write("white-space:nowrap;");
                        writer.Write("overflow:hidden;");
                    }
                    return;
                case "rowHeight":
                    return;
                default :
                    writer.Write(attributeName);
                    break;
            }
            writer.Write(attributeName);
            writer.Write(':');
            writer.Write(attributeValue);
            writer.Write(';');
        }

        /// <summary>
        /// Writes one declaration for each style flag set in the code. When both strikeout and
        /// underline are set, two text-decoration declarations are written and CSS applies the
        /// later one, underline.
        /// </summary>
        private static void WriteCssFontType(TextWriter writer, long fontStyleCode)
        {
            TextStyle fontStyle = (TextStyle)fontStyleCode;

            if ((fontStyle & TextStyle.Bold) != 0)
            {
                writer.Write("font-weight:bold;");
            }
            if ((fontStyle & TextStyle.Italic) != 0)
            {
                writer.Write("font-style:italic;");
            }
            if ((fontStyle & TextStyle.Strikeout) != 0)
            {
                writer.Write("text-decoration:line-through;");
            }
            if ((fontStyle & TextStyle.Underline) != 0)
            {
                writer.Write("text-decoration:underline;");
            }
        }

        /// <summary>
        /// Adds a hover rule whose background is the section's color shifted per channel. A channel
        /// below 35 gains 20 and any other loses 30, and alpha is dropped. For example, #FF8040
        /// becomes #E16222. The value must parse as a color string, or the converter throws.
        /// </summary>
        private static void WriteCssHover(TextWriter writer, string className, dynamic attributeValue)
        {
            if (attributeValue != null)
            {
                writer.Write(className);
                writer.Write(":hover{");

                System.Windows.Media.Color color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(attributeValue.ToString());
                byte[] cbytes = { color.R, color.G, color.B };
                for (int i=0;i<cbytes.Count();i++)
                {
                    if (cbytes[i] < 35)
                    {
                        cbytes[i] += 20;
                    }
                    else
                    {
                        cbytes[i] -= 30;
                    }
                }

                // BitConverter joins the bytes with dashes, such as "E1-62-22", so the dashes are
                // removed to form the hex color.
                writer.Write("background-color:#"+BitConverter.ToString(cbytes).Replace("-", string.Empty));
                writer.Write(";}");
            }
        }

        /// <summary>
        /// Writes one rule scoped to this table and field. For example, ID "grid1", field "Sales"
        /// and type pivot-header give "#grid1 td.pivot-data_Sales.pivot-header". A missing wrapText
        /// is stored as false on the section object itself, so every section produces a wrap
        /// declaration. A hover rule follows only when the section has a background color.
        /// </summary>
        private static void WriteCssSection(TextWriter writer, string tableId, dynamic cssSection, string type, string field)
        {
            string tableSelectorPrefix = '#' + tableId + " td." + GetDataClassName(field) + '.' + type;

            writer.Write(tableSelectorPrefix);
            writer.Write('{');

            if (!cssSection.HasProperty("wrapText"))
            {
                cssSection["wrapText"] = false;
            }

            foreach (KeyValuePair<string, dynamic> property in cssSection)
            {
                if (property.Key == "fontStyle")
                {
                    WriteCssFontType(writer, property.Value);
                    continue;
                }
                WriteCssAttribute(writer, property.Key, property.Value);
            }
            writer.Write('}');

            dynamic bg;
            if ((bg = cssSection["backgroundColor"])!=null)
            {
                WriteCssHover(writer, tableSelectorPrefix, bg);
            }
        }

        /// <summary>
        /// Writes the table-wide "#id td" rule from the given properties, using the same
        /// translation as the per-field sections.
        /// </summary>
        private static void WriteCssDefaultSection(TextWriter writer, string tableId, dynamic cssSection)
        {
            writer.Write('#');
            writer.Write(tableId);
            writer.Write(" td{");

            foreach (KeyValuePair<string, dynamic> property in cssSection)
            {
                if (property.Key == "fontStyle")
                {
                    WriteCssFontType(writer, property.Value);
                    continue;
                }
                WriteCssAttribute(writer, property.Key, property.Value);
            }
            writer.Write('}');
        }

        /// <summary>
        /// Writes the table-wide td rule with the border color of the first formatting entry. After
        /// that, borderColor is no longer "" unless that entry's value was the empty string, so the
        /// default rule is not repeated. Each entry's own border color is copied into both its
        /// header and values sections before they are written, so every entry needs both sections,
        /// as ResolveFieldStaticFormatting ensures.
        /// </summary>
        private static void WriteCssAttributes(TextWriter writer, string tableId, dynamic jsonObj)
        {
            string borderColor = "";
            dynamic df = new obj();

            foreach (KeyValuePair<string, dynamic> attribute in jsonObj.Attributes)
            {
                dynamic cssAttributes = (dynamic)attribute.Value;
                dynamic headerAttributes = cssAttributes["header"];
                dynamic valuesAttributes = cssAttributes["values"];

                dynamic tbc = cssAttributes[BORDER_COLOR];
                if (borderColor == "")
                {
                    borderColor = cssAttributes[BORDER_COLOR];
                    df[BORDER_COLOR] = borderColor;
                    WriteCssDefaultSection(writer, tableId, df);
                }

                headerAttributes[BORDER_COLOR] = tbc;
                valuesAttributes[BORDER_COLOR] = tbc;

                WriteCssSection(writer, tableId, headerAttributes, CSS_CLASS_FIELD, attribute.Key.RemoveNonCharOrDigit());
                WriteCssSection(writer, tableId, valuesAttributes, CSS_CLASS_VALUE, attribute.Key.RemoveNonCharOrDigit());
            }
        }

        /// <summary>
        /// Wraps all generated rules in one style element. Every selector is prefixed with this
        /// control's ID, so the rules affect only this table.
        /// </summary>
        private void RenderCss(TextWriter writer, dynamic cssAttributes)
        {
            writer.WriteOpenTag("style", StyleHtmlNodeAttributes);
            WriteCssAttributes(writer, ID, cssAttributes);
            writer.WriteCloseTag("style");
        }

        /// <summary>
        /// Header menus use the nested subclass, whose styles are a bare StylesBase.
        /// </summary>
        protected override ASPxPivotGridPopupMenu CreateHeaderMenu()
        {
            return new ASPxPivotGridPopupMenuExt(this, PivotGridPopupMenuType.HeaderMenu);
        }

        /// <summary>
        /// A data-area header whose text already equals its caption is left alone. Grand totals
        /// show the measure caption for data-area fields and "Total" for anything else. Ordinary
        /// subtotals always show "Total".
        /// </summary>
        private void ApplyCustomMemberText(object sender, PivotFieldDisplayTextEventArgs e)
        {
            if (e.Field != null)
            {
                if (e.Field.Area == PivotArea.DataArea)
                {
                    if (e.Field.Caption == e.DisplayText)
                    {
                        return;
                    }
                }
            }

            if (e.ValueType == PivotGridValueType.GrandTotal)
            {
                if ((e.Field!=null)&&(e.Field.Area == PivotArea.DataArea))
                {
                    e.DisplayText = e.Field.Caption;
                }
                else
                {
                    e.DisplayText = "Total";
                }
            }
            else if (e.ValueType == PivotGridValueType.Total)
            {
                e.DisplayText = "Total";
            }
        }

        /// <summary>
        /// Cells without a data field are skipped. A column grand total takes precedence, so its
        /// value type is passed. Otherwise the row value type decides the formatting.
        /// </summary>
        private void ApplyCellFormatting(object sender, PivotHtmlCellPreparedEventArgs e)
        {
            if (e.DataField == null)
            {
                return;
            }

            if (e.ColumnValueType == PivotGridValueType.GrandTotal)
            {
                e.Cell.ApplyCellFormatting((PivotExt)sender, e.DataField, (e.Value as Prism.Service.Widgets.Data.DataTableValue), e.ColumnValueType);
            }
            else
            {
                e.Cell.ApplyCellFormatting((PivotExt)sender, e.DataField, (e.Value as Prism.Service.Widgets.Data.DataTableValue), e.RowValueType);
            }
        }

        /// <summary>
        /// Field values without a field, such as some total cells, are left unformatted.
        /// </summary>
        private void ApplyFieldValueFormatting(object sender, PivotHtmlFieldValuePreparedEventArgs e)
        {
            if (e.Field == null)
            {
                return;
            }
            e.Cell.ApplyFieldValueFormatting((PivotExt)sender, e.Field, (e.Value as Prism.Service.Widgets.Data.DataTableValue), e.ValueType);
        }

        /// <summary>
        /// Computes a measure's summary from the underlying drill-down rows. No rows leaves the
        /// summary untouched. One row returns that row's raw value unformatted. Otherwise the
        /// aggregation comes from the field's aggType attribute, and None is treated as Default.
        /// Only non-null DataTableValues that are not IsNull take part. The chosen aggregate is
        /// turned into display text by the field's cell format, so the summary becomes a string.
        /// </summary>
        private void DetermineSummeryValue(object sender, PivotGridCustomSummaryEventArgs e)
        {
            using (PivotDrillDownDataSource source = e.CreateDrillDownDataSource())
            {
                if (source.RowCount == 0)
                {
                    return;
                }

                if (source.RowCount == 1)
                {
                    e.CustomValue = source[0][e.DataField];
                    return;
                }
                
                AggregationTypes aggType = AggregationTypes.None;
                dynamic attr = PivotFactory.GetAttributes(e.DataField);
                
                if (attr != null)
                {
                    if (attr["aggType"] != null)
                    {
                        aggType = (AggregationTypes)attr.Get<int>("aggType");
                    }
                }

                if (aggType == AggregationTypes.None)
                {
                    aggType = AggregationTypes.Default;
                }

                // The query is lazy, so every later call such as ElementAtOrDefault, Average or
                // Max enumerates the drill-down rows again.
                IEnumerable<object> o = source.OfType<PivotDrillDownDataRow>().Select(r => { return new { r, dtv = r[e.DataField] as Prism.Service.Widgets.Data.DataTableValue }; }).Where(a => (a.dtv != null && !a.dtv.IsNull)).Select(a => { return a.dtv.Value; });
                object val = null;

                // With no usable value, val stays null and the summary is left unchanged.
                if (o.ElementAtOrDefault(0) != null)
                {
                    switch (aggType)
                    {
                        // Average converts each value to double, and a failed conversion counts as
                        // NaN. For example, 2, 4 and 9 average to 5 before formatting.
                        case AggregationTypes.Avg:
                            val = o.Average(x => { try { return Convert.ToDouble(x); } catch { return double.NaN; } }); 
                            break;
                        case AggregationTypes.Sum:
                        case AggregationTypes.Default:
                            // Sum and Default both sum. For example, the values 2,
                            // 3.5 and "x" sum to NaN because of the "x", so the fallback below
                            // applies.
                            val = o.Sum(x => { try { return Convert.ToDouble(x); } catch { return double.NaN; } }); 
                            break;
                        // Max and Min compare the raw objects with the default comparer, so the
                        // values must be mutually comparable.
                        case AggregationTypes.Max:
                            val = o.Max(); 
                            break;
                        case AggregationTypes.Min:
                            val = o.Min(); 
                            break;
                    }

                    // A NaN from Avg or Sum falls back to the first usable value. Aggregation
                    // types without a case leave val null and set nothing.
                    if ((val is double) && double.IsNaN((double)val))
                    {
                        val = o.ElementAtOrDefault(0);
                    }
                }

                if (val != null)
                {
                    e.SummaryValue.CustomValue = e.DataField.CellFormat.GetDisplayText(val);
                }
            }
        }

        /// <summary>
        /// The empty Register and Render overrides from here on do nothing, so none of these hooks
        /// registers or writes DevExpress script includes, startup scripts, style links or
        /// stylesheets.
        /// </summary>
        protected override void RegisterPressedIncludeScripts()
        {
        }

        protected override void RegisterDefaultRenderCssFile()
        {
        }

        protected override void RegisterDefaultSpriteCssFile()
        {
        }

        protected override void RegisterDragAndDropUtilsScripts()
        {
        }

        protected override void RegisterHoverIncludeScripts()
        {
        }

        protected override void RegisterHoverStartupScripts()
        {
        }

        protected override void RegisterIncludeScripts()
        {
        }

        protected override void RegisterLinkStyles()
        {
        }

        protected override void RegisterDialogUtilsScripts()
        {
        }

        protected override void RegisterPopupFilterWindowScripts()
        {
        }

        protected override void RegisterPostBackScripts()
        {
        }

        protected override void RegisterPopupUtilsScripts()
        {
        }

        protected override void RegisterPressedStartupScripts()
        {
        }

        protected override void RegisterRelatedControlManagerScripts()
        {
        }

        protected override void RegisterScriptBlocks()
        {
        }

        public override void RegisterStyleSheets()
        {
        }

        protected override void RegisterStandaloneScriptBlocks()
        {
        }

        protected override void RegisterSystemCssFile()
        {
        }

        protected override void RenderStyleSheet(HtmlTextWriter writer)
        {
        }

        protected override void RenderIncludeScripts(HtmlTextWriter writer)
        {
        }

        protected override void RenderScriptBlocks(HtmlTextWriter writer)
        {
        }

        protected override void RaiseBeforeGetCallbackResult()
        {
        }

        public override void ApplyStyleSheetSkin(Page page)
        {
        }

        /// <summary>
        /// No client-side properties are produced, matching the disabled client API.
        /// </summary>
        protected override IDictionary<string, object> GetCustomJSProperties()
        {
            return new Dictionary<string, object>(0);
        }

        /// <summary>
        /// Disabled styles are never merged, because the control keeps no appearance of its own.
        /// </summary>
        protected override void MergeDisableStyle(AppearanceStyleBase style, bool enabled, AppearanceStyleBase disabledStyle, bool mergeWithoutBorders)
        {
        }

        /// <summary>
        /// Callbacks and postbacks are ignored, so the rendered table cannot be changed through
        /// server round trips.
        /// </summary>
        protected override void PerformCallbackOrPostBack(string eventArgument)
        {
        }

        /// <summary>
        /// No disabled, hover or pressed state items are added for client-side state scripts.
        /// </summary>
        protected override void AddDisabledItems(DevExpress.Web.ASPxClasses.Internal.StateScriptRenderHelper helper)
        {
        }

        protected override void AddHoverItems(DevExpress.Web.ASPxClasses.Internal.StateScriptRenderHelper helper)
        {
        }

        protected override void AddPressedItems(DevExpress.Web.ASPxClasses.Internal.StateScriptRenderHelper helper)
        {
        }

        /// <summary>
        /// The chart data view is still built over this grid, so chart consumers keep working.
        /// </summary>
        protected override PivotChartDataSourceView CreateChartDataSourceView()
        {
            return new PivotChartDataSourceView((ASPxPivotGrid)this);
        }

        /// <summary>
        /// A plain Style replaces DevExpress appearance handling, leaving the look to the generated
        /// CSS.
        /// </summary>
        protected override Style CreateControlStyle()
        {
            return new Style();
        }

        protected override void CreateCrossAreaMenuItems(ASPxPivotGridPopupMenu menu, PivotArea area)
        {
        }

        /// <summary>
        /// Popup menu whose styles are a bare StylesBase owned by the menu, used for header menus
        /// by CreateHeaderMenu.
        /// </summary>
        public class ASPxPivotGridPopupMenuExt : ASPxPivotGridPopupMenu
        {
            public ASPxPivotGridPopupMenuExt(ASPxPivotGrid pivotGrid, PivotGridPopupMenuType menuType)
                : base(pivotGrid, menuType)
            {
            }

            protected override DevExpress.Web.ASPxClasses.StylesBase CreateStyles()
            {
                return new DevExpress.Web.ASPxClasses.StylesBase((DevExpress.Web.ASPxClasses.Internal.ISkinOwner)this);
            }
        }

        /// <summary>
        /// The loading-panel and loading-div factories return null, and HasLoadingPanel and
        /// HasLoadingDiv return false, so no loading UI is created.
        /// </summary>
        protected override TableCell CreateLoadingPanelTemplateCell(TableRow parent)
        {
            return null;
        }

        protected override WebControl CreateLoadingDiv(WebControl parent)
        {
            return null;
        }

        protected override DevExpress.Web.ASPxClasses.Internal.LoadingPanelControl CreateLoadingPanelInternal(WebControl parent, bool isStandAloneControl)
        {
            return null;
        }

        protected override DevExpress.Web.ASPxClasses.Internal.LoadingPanelControl CreateLoadingPanelInternal(WebControl parent, bool isStandAloneControl, bool generateTextCellID)
        {
            return null;
        }

        protected override void CreatePrefilterPopup()
        {
        }

        /// <summary>
        /// A fresh settings object owned by this control is still supplied for code that reads
        /// loading-panel settings.
        /// </summary>
        protected override DevExpress.Web.ASPxClasses.SettingsLoadingPanel CreateSettingsLoadingPanel()
        {
            return new DevExpress.Web.ASPxClasses.SettingsLoadingPanel((DevExpress.Web.ASPxClasses.IPropertiesOwner)this);
        }

        /// <summary>
        /// Each of these false flags turns off a client-side or state feature, such as scripts,
        /// hover, client initialization, callbacks, accessibility markup and view-state storage of
        /// styles or images.
        /// </summary>
        protected override bool HasPressedScripts()
        {
            return false;
        }

        protected override bool HasClientInitialization()
        {
            return false;
        }

        protected override bool HasFunctionalityScripts()
        {
            return false;
        }

        protected override bool HasHoverScripts()
        {
            return false;
        }

        protected override bool HasDataInViewState()
        {
            return false;
        }

        protected override bool HasLoadingDiv()
        {
            return false;
        }

        protected override bool HasLoadingPanel()
        {
            return false;
        }

        protected override bool HasRenderCssFile()
        {
            return false;
        }

        protected override bool HasSpriteCssFile()
        {
            return false;
        }

        protected override bool IsCallBacksEnabled()
        {
            return false;
        }

        public override bool IsClientSideAPIEnabled()
        {
            return false;
        }

        protected override bool IsClientSideEventsStoreToViewState()
        {
            return false;
        }

        protected override bool IsAccessibilityCompliant()
        {
            return false;
        }

        protected override bool IsScriptEnabled()
        {
            return false;
        }

        protected override bool IsServerSideEventsAssigned()
        {
            return false;
        }

        protected override bool IsStylesStoreToViewState()
        {
            return false;
        }

        protected override bool IsImagesStoreToViewState()
        {
            return false;
        }

        protected override bool IsSettingsLoadingPanelStoreToViewState()
        {
            return false;
        }

        /// <summary>
        /// Base hierarchy preparation is skipped, so cell classes and CSS come only from
        /// SetSectionContent and RenderCss.
        /// </summary>
        protected override void PrepareControlHierarchy()
        {
        }

        /// <summary>
        /// Nothing is saved to or restored from client state, control state or view state. Fields,
        /// formatting and metadata must therefore be rebuilt on every request.
        /// </summary>
        protected override void SetCallbackStateFieldValue(string value)
        {
        }

        protected override object SaveViewState()
        {
            return null;
        }

        protected override object SaveControlState()
        {
            return null;
        }

        protected override System.Web.UI.IStateManager[] GetStateManagedObjects()
        {
            return new System.Web.UI.IStateManager[0];
        }

        protected override void LoadClientState(string state)
        {
        }

        protected override void LoadControlState(object savedState)
        {
        }

        protected override void LoadViewState(object savedState)
        {
        }

        protected override string SaveClientState()
        {
            return "";
        }

        protected override bool NeedLoadClientState()
        {
            return false;
        }

        /// <summary>
        /// Returning false lets the control render outside a server form.
        /// </summary>
        protected override bool NeedVerifyRenderingInServerForm()
        {
            return false;
        }

        /// <summary>
        /// No iframe is rendered behind popup elements.
        /// </summary>
        protected override bool NeedRenderIFrameBehindPopupElement()
        {
            return false;
        }

        /// <summary>
        /// The loading div and the loading panel are never prepared, consistent with both being
        /// created as null.
        /// </summary>
        protected override void PrepareLoadingDiv(WebControl loadingDiv)
        {
        }

        protected override void PrepareLoadingPanel(DevExpress.Web.ASPxClasses.Internal.LoadingPanelControl loadingPanel)
        {
        }

    }
}
