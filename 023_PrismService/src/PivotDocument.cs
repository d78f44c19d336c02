/*
 * Declares a pivot-table widget document with rows, columns, measures and filter panels and a
 * data-table query builder. GetQueryResult stamps paging details from the query builder onto a
 * returned DataTable. GetAdditionalInfo adds the measures location to the style, and
 * ReleaseQueryResult disconnects a DataTableResult's table before the base release.
 */
using System;
using System.Security;
using System.Dynamic;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Results;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Documents;
using Prism.Service.Widgets.Data;
using DynamicUal = Prism.Libraries.QuestionComposition.Data.DynamicUal;

namespace Prism.Service
{
	[DataPanel(typeof(ColumnsPanel), Index = 2, Group = "axes", ID="COLUMNS", UalType = DynamicUal.types.LEVEL, DataType = DynamicUal.datatypes.NUMERIC)]
	[DataPanel(typeof(BgPanel), Index = 4, Group = "filters", ID="BG", DataType = DynamicUal.datatypes.NUMERIC)]
	[SelectionPanel(typeof(MDTSelectionPanel))]
	[DataPanel(typeof(RowsPanel), Index = 1, Group = "axes", ID="ROWS", UalType = DynamicUal.types.LEVEL, DataType = DynamicUal.datatypes.NUMERIC)]
	[MeasuresDataPanel(typeof(MeasuresPanel), Index = 3, Group="axes", ID = "MEASURES", UalType = DynamicUal.types.MEASURESE)]
	[QueryBuilder(typeof(PivotDataTableQueryBuilder))]
	public class PivotDocument : WidgetDocumentX
	{
        /// <summary>
        /// These are the keys under which GetQueryResult stores the paged row count and the page
        /// index in ExtendedProperties.
        /// </summary>
        public const string RowCountProperty = "pagerRowCount";
        public const string PageProperty = "page";

		public PivotDocument(string title, IContext parent)	: base(title, parent) { }

		public PivotDocument(IContext parent) : this(String.Empty, parent) { }

        public PivotDocument(IContext parent, string did)
			: base(parent, did) { }

        protected override object GetQueryResult()
        {
            object queryResult = base.GetQueryResult();
            if (queryResult is System.Data.DataTable)
            {
                var table = (System.Data.DataTable)queryResult;
                // ExtendedProperties is a Hashtable, so Add throws ArgumentException if the table
                // already carries these keys.
                table.ExtendedProperties.Add(RowCountProperty, Data.QueryBuilder.PagedResultRowCount);
                table.ExtendedProperties.Add(PageProperty, Data.QueryBuilder.PagedResultPageIndex);
            }
            return queryResult;
        }

        protected override object GetAdditionalInfo()
        {
            if (this.Style == null)
            {
                return null;
            }

            obj style = obj.FromJson(this.Style);
            // Measures are reported on COLUMNS only when the columns panel holds them. Otherwise
            // ROWS is used, even if the rows panel has none.
            if (((SetsPanel)this.Data.Panels.Get<ColumnsPanel>()).HasMeasures)
            {
                style["measuresLocation"] = "COLUMNS";
            }
            else
            {
                style["measuresLocation"] = "ROWS";
            }

            return style;
        }

        protected override void ReleaseQueryResult()
        {
            DataTableResult result = this.Data.QueryResult as DataTableResult;
            if (result != null)
            {
                // Only a DataTableResult is disconnected; results of other types go straight to
                // the base release.
                result.DisconnectDataTable();
            }

            base.ReleaseQueryResult();
        }
	}
}
