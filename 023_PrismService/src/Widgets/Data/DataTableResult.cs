/*
 * Builds and holds a System.Data table for a widget's query result, with every column typed
 * DataTableValue so that each cell carries a raw value, a caption and a style. A loader calls
 * BeginLoadData, adds columns through AddColumn, feeds rows through AddRow, and finishes with
 * EndLoadData, which evaluates formats while the panel items are still attached. Metadata lists
 * kept in column order let user-defined data columns resolve display values from lookups keyed by
 * earlier parent-panel cells. The finished table answers set queries, serializes to XML, and can
 * be rewritten in place by the local aggregation operation at the end.
 */
using LanveRel.InformationSharing;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.Results;
using DataMarks = LanveRel.IntelliAppServices.Data.DataMarks;
using LanveRel.Visualization;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common;
using ValvaRo;
using Prism.Service.UDD;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Prism.Service.Widgets.Data
{
    /// <summary>
    /// Result backed by a DataTable; the per-column metadata lists exist only while loading and are
    /// released by EndLoadData, after which the table serves lookups, serialization and the
    /// light-result conversion.
    /// </summary>
    public class DataTableResult : Result, IConvertibleToLightResult<DataTable>, IDisposable
    {
        Dictionary<int, int> _columnsMap = new Dictionary<int, int>();
        /// <summary>
        /// One entry per added column, in column order, so _items[i] describes DataTable column i;
        /// AddRow indexes it by cell position.
        /// </summary>
        List<DataTableResultColumnMetadata> _items = new List<DataTableResultColumnMetadata>();
        /// <summary>
        /// Parallel to _items: for each column, the earlier parent-panel columns whose user-defined
        /// data lookup has an export, used as extra key parts in CreateCellValue.
        /// </summary>
        List<List<DataTableResultColumnMetadata>> _uddContext = new List<List<DataTableResultColumnMetadata>>();
        /// <summary>
        /// Cell values of the row being formatted, keyed by column id; set only inside
        /// EvaluateFormats so that ResolveExpressionValue can read the current row.
        /// </summary>
        Dictionary<string, DataTableValue> _rowValues;
        /// <summary>
        /// Sibling selection widgets keyed by lower-cased title, filled only while EvaluateFormats
        /// runs.
        /// </summary>
        Dictionary<string, ISelectionWidget> _cachedSelectors;

        public DataTableResult(WidgetData host)
            : base(host)
        {
        }

        public DataTableResult(WidgetData host, DataTable dtable)
            : this(host)
        {
            DataTable = dtable;
        }

        /// <summary>
        /// Names the column from the assignable's unique id with spaces replaced, attaches the
        /// panel item and metadata, and records the column's lookup and context; index must equal
        /// the current column count so that _items and _uddContext stay aligned with column
        /// positions.
        /// </summary>
        private void AddColumnCore(DataPanelItem item, IAssignable assignable, int ordinal, int index)
        {
            var name = ToValidFieldName(assignable.UniqueID);
            var column = new DataColumn(name, typeof(DataTableValue));

            column.Caption = item.Caption;
            column.SetDataPanelItem(item);
            column.SetIsHighLevel(QueryToolset.IsHighLevel(assignable));
            column.SetFieldMetadataData(DynamicMetadataFactory.CreateDynamic(item, assignable, index));

            var udd = UDDManager.Get(item.Host != null ? item.Host.ID : null, item.Dimensionality.Caption);
            var parentPanels = item.Host != null ? item.Host.GetParents() : null;
            // Context is the already-added columns whose panel host is among this item's parent
            // panels, so context cells always sit to the left and are converted first in AddRow.
            var contextFilter = new List<DataTableResultColumnMetadata>(_items.Where(c => parentPanels != null && parentPanels.Contains(c.Item.Host)));

            _items.Add(new DataTableResultColumnMetadata(index, item, udd, contextFilter));
            // Only context columns whose lookup has an export take part in the compound key built
            // for this column's cells.
            _uddContext.Add(contextFilter.Where(c => c.UDD != null && c.UDD.Header.Export != null).ToList());
            DataTable.Columns.Add(column);
        }

        /// <summary>
        /// Callback for format expressions. Placeholders take the value of the sibling selection
        /// widget with the matching lower-cased title, else the datasource default; dimension refs
        /// read the current row by name; other numeric refs read the measure cell whose id combines
        /// the name with the first measure dimension. Numeric results come back as double, and
        /// anything unresolved comes back as null.
        /// </summary>
        private object ResolveExpressionValue(UalRefBase ualRef)
        {
            if (ualRef == null)
            {
                return null;
            }

            object result = null;
            if (ualRef is PlaceholderRef)
            {
                var placeholder = (PlaceholderRef)ualRef;
                bool dontCare = false;
                ISelectionWidget widget;
                if (_cachedSelectors != null && _cachedSelectors.TryGetValue(ualRef.Name.ToLower(), out widget))
                {
                    result = DataMarks.DataMark.GetTargetValuesNative(Host.Datasource.DataSource, null, widget.CurrentValue, placeholder.RequestedType, out dontCare);
                }

                // Falls back when no widget matches or the widget yields no value.
                if (result == null)
                {
                    result = DataMarks.DataMark.GetDefaultValueNative(Host.Datasource.DataSource, placeholder.RequestedType, out dontCare);
                }
            }
            else if (_rowValues != null)
            {
                DataTableValue value;
                if (ualRef is DimensionRefBase)
                {
                    if (_rowValues.TryGetValue(ualRef.Name, out value))
                    {
                        result = value.Value;
                        if (ualRef.DataType.IsNumeric() && result != null && result != DBNull.Value)
                        {
                            result = Convert.ToDouble(value.Value);
                        }
                    }
                }
                else if (ualRef.DataType.IsNumeric() && _rowValues.TryGetValue(LanveRel.InformationSourceManager.Tools.CMTools.GetUniqueId(ualRef.Name, Host.Datasource.DataSource.MeasureDimensions[0]), out value) && value != null && value.Value != null && value.Value != DBNull.Value)
                {
                    result = Convert.ToDouble(value.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// Styles cells row by row. Formatters come only from low-level columns whose panel item
        /// has formats, and each is evaluated with _rowValues filled for the current row, so
        /// expressions can refer to other cells of that row.
        /// </summary>
        private void EvaluateFormats()
        {
            // precompile formats
            DataFormatter[] formats = new DataFormatter[DataTable.Columns.Count];
            DataPanelItem panelItem;
            for (int col = 0; col < DataTable.Columns.Count; col++)
            {
                // low-level column?
                if (DataTable.Columns[col].GetFieldMetadata(true).Get<bool?>("isHighLevel") != true)
                {
                    panelItem = DataTable.Columns[col].GetDataPanelItem();
                    if (panelItem.HasFormats)
                    {
                        formats[col] = panelItem.DataFormatter;
                    }
                }
            }
            var formatArgs = new FormatEvaluationArgs(ResolveExpressionValue);
            // Row keys: set-item columns use their dimensionality caption, others the assignableId
            // from metadata; these are the names ResolveExpressionValue looks up.
            string[] columnIds = new string[DataTable.Columns.Count];
            for (int col = 0; col < columnIds.Length; col++)
            {
                panelItem = DataTable.Columns[col].GetDataPanelItem();
                obj fmd = DataTable.Columns[col].GetFieldMetadata(false);
                if (panelItem != null && panelItem is SetItem)
                {
                    columnIds[col] = panelItem.Dimensionality.Caption;
                    continue;
                }
                columnIds[col] = fmd.Get<string>("assignableId");
            }
            _cachedSelectors = new Dictionary<string, ISelectionWidget>();
            // Titles are lower-cased here and so are placeholder names in ResolveExpressionValue,
            // making the match case-insensitive; a later widget with the same title replaces an
            // earlier one.
            Host.Siblings.OfType<ISelectionWidget>().ForEach(w => _cachedSelectors[w.Title.ToLower()] = w);
            var cells = new object[DataTable.Columns.Count];
            // One dictionary is reused across rows; every key is overwritten for each row before
            // any format of that row runs.
            _rowValues = new Dictionary<string, DataTableValue>(DataTable.Columns.Count);
            for (int row = 0; row < DataTable.Rows.Count; row++)
            {
                // ItemArray yields a copied array, but the cells are DataTableValue references, so
                // the style set below lands on the object the row still holds.
                DataTable.Rows[row].ItemArray.CopyTo(cells, 0);
                for (int col = 0; col < cells.Length; col++)
                {
                    _rowValues[columnIds[col]] = (DataTableValue)cells[col];
                }
                for (int col = 0; col < cells.Length; col++)
                {
                    if (formats[col] != null)
                    {
                        ((DataTableValue)DataTable.Rows[row][col]).SetStyle(formats[col].CreateStyle(formatArgs, null));
                    }
                }
            }
            // Formatters are disposed once all rows are styled, and the caches are dropped so the
            // callback no longer sees a row.
            foreach (var formatter in formats.Where(f => f != null))
            {
                formatter.Dispose();
            }
            _rowValues = null;
            _cachedSelectors = null;
        }

        /// <summary>
        /// Wraps a raw cell in a DataTableValue. For a column with a lookup, the trimmed raw text
        /// becomes the caption and the lookup result the value: first with a compound key of the
        /// context columns' export values plus the raw text, then with the raw text alone. Example:
        /// a context caption " A " whose export value is K and a raw value "X " give the key set
        /// {K, X}; if that finds nothing, X alone is tried.
        /// </summary>
        private DataTableValue CreateCellValue(object[] data, DataTableResultColumnMetadata column, object value)
        {
            object visualizationValue;
            string queryValue;
            List<DataTableResultColumnMetadata> uddFilter;
            if (column.UDD != null)
            {
                visualizationValue = null;
                queryValue = value == null ? null : value.ToString().Trim();
                uddFilter = _uddContext[column.ColumnIndex];
                if (uddFilter.Count > 0)
                {
                    // Reads earlier cells of the same data array, which AddRow has already
                    // converted to DataTableValue; context captions that map to no export value
                    // are dropped from the key.
                    var uddFilterValues = uddFilter
                        .Select(c => new { c, caption = ((DataTableValue)data[c.ColumnIndex]).Caption })
                        .Select(a => new { a, key = a.caption == null ? null : a.caption.Trim() })
                        .Select(a => new { a, v = a.a.c.UDD.GetValue(a.key, a.a.c.UDD.Header.Export.Name) })
                        .Where(a => a.v != null)
                        .Select(a => a.v.ToString());
                    // Union removes duplicates, so a raw value equal to a context value appears
                    // only once in the key.
                    visualizationValue = column.UDD.GetValue(uddFilterValues.Union(queryValue).ToArrayOptimized());
                }
                if (visualizationValue == null)
                {
                    visualizationValue = column.UDD.GetValue(queryValue);
                }
                return new DataTableValue(visualizationValue, queryValue, true);
            }
            return new DataTableValue(value);
        }

        /// <summary>
        /// Uses the same space-to-underscore rule as column creation; the DataColumnCollection name
        /// indexer returns null for an unknown name.
        /// </summary>
        public DataColumn GetColumn(string name)
        {
            return DataTable.Columns[ToValidFieldName(name)];
        }

        public DataColumn GetColumn(IAssignable iassignable)
        {
            return DataTable.Columns[ToValidFieldName(iassignable.UniqueID)];
        }

        #region IDataTableResult Members

        /// <summary>
        /// Set by the constructor, replaced by Deserialize, and cleared by DisconnectDataTable and
        /// Dispose; IsEmpty, GetEnumerator, GetData and Serialize treat null as no data.
        /// </summary>
        public DataTable DataTable { get; private set; }

        /// <summary>
        /// Attaches host metadata before loading starts; call this before any AddRow.
        /// </summary>
        public void BeginLoadData()
        {
            DataTable.SetMetadata(Host);
            DataTable.BeginLoadData();
        }

        /// <summary>
        /// Formats must be evaluated before panel items are detached, because EvaluateFormats reads
        /// them; afterwards _items is null, so AddRow can no longer be used.
        /// </summary>
        public void EndLoadData()
        {
            EvaluateFormats();
            foreach (var column in DataTable.Columns.OfType<DataColumn>())
            {                
                column.SetDataPanelItem(null);
            }
            DataTable.EndLoadData();
            _items = null;
        }

        /// <summary>
        /// Measures set items add no column, so the table is left unchanged for them.
        /// </summary>
        public void AddColumn(SetItem item, ISlicer processedSlicer)
        {
            PrismNullArgumentException.VerifyNotNull(item, "item");
            PrismNullArgumentException.VerifyNotNull(DataTable, "DataTable");

            if (item.IsMeasures)
            {
                return;
            }

            AddColumnCore(item, processedSlicer, item.Ordinal, DataTable.Columns.Count);
        }

        public void AddColumn(DataPanelItem item, IMemberExpression processedMeasure)
        {
            PrismNullArgumentException.VerifyNotNull(processedMeasure, "processedMeasure");
            PrismNullArgumentException.VerifyNotNull(DataTable, "DataTable");

            AddColumnCore(item, processedMeasure, item.Ordinal, DataTable.Columns.Count);
        }

        /// <summary>
        /// Converts each raw cell through CreateCellValue in column order, so lookup columns read
        /// earlier cells that are already converted; a short row is padded with DBNull cells.
        /// Example: two values for a four-column table give two converted cells followed by two
        /// DBNull cells.
        /// </summary>
        public void AddRow(object[] data)
        {
            if (data.Length < DataTable.Columns.Count)
            {
                var buffer = data;
                data = new object[DataTable.Columns.Count];
                for (int i = 0; i < buffer.Length; i++)
                {
                    // Cells are built into the new array, so context reads see the converted
                    // earlier cells rather than the raw buffer.
                    data[i] = CreateCellValue(data, _items[i], buffer[i]);
                }
                for (int i = buffer.Length; i < data.Length; i++)
                {
                    data[i] = new DataTableValue(DBNull.Value);
                }
            }
            else
            {

                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = CreateCellValue(data, _items[i], data[i]);
                }
            }
            DataTable.Rows.Add(data);
        }

        /// <summary>
        /// Drops the reference without disposing, so a table already handed out through
        /// GetLightResult stays usable.
        /// </summary>
        public void DisconnectDataTable()
        {
            DataTable = null;
        }

        /// <summary>
        /// Replaces only spaces, for example "Sales Amount" becomes "Sales_Amount"; null passes
        /// through.
        /// </summary>
        public static string ToValidFieldName(string fieldName)
        {
            if (fieldName == null)
            {
                return null;
            }
            return fieldName.Replace(' ', '_');
        }

        #endregion

        /// <summary>
        /// Empty when there is no table or it has no rows.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                return DataTable == null || DataTable.Rows.Count == 0;
            }
        }

        public override IEnumerator GetEnumerator()
        {
            return DataTable == null ? null : DataTable.Rows.GetEnumerator();
        }

        /// <summary>
        /// Compares string forms against the column's values; null inputs and unmatched inputs go
        /// to missing, and the result is true only when nothing is missing.
        /// </summary>
        public override bool IntersectWith(SetItem dataItem, IEnumerable<object> data, out IEnumerable<object> intersection, out IEnumerable<object> missing)
        {
            List<object> missing1 = new List<object>();
            List<object> intersection1 = new List<object>();

            missing = missing1;
            intersection = intersection1;

            IEnumerable<object> rdata = GetData(dataItem);

            Dictionary<string, bool> byData = new Dictionary<string, bool>();
            foreach (var o in rdata)
            {
                byData[o.ToString()] = true;
            }

            foreach (var o in data)
            {
                if (o != null && byData.ContainsKey(o.ToString()))
                {
                    intersection1.Add(o);
                }
                else
                {
                    missing1.Add(o);
                }
            }
            return missing1.Count == 0;
        }

        /// <summary>
        /// True when every input's string form is among the column's string forms; an empty input
        /// gives true.
        /// </summary>
        public override bool Contains(SetItem dataItem, IEnumerable<object> data)
        {
            IEnumerable<object> rData = GetData(dataItem);
            Dictionary<string, bool> byData = new Dictionary<string, bool>();
            foreach (var o in rData)
            {
                byData[o.ToString()] = true;
            }
            return data.All(o => byData.ContainsKey(o.ToString()));
        }

        /// <summary>
        /// Linear scan of the column comparing string forms.
        /// </summary>
        public override bool Contains(SetItem dataItem, object data)
        {
            string datas = data.ToString();
            return GetData(dataItem).FirstOrDefault(o => o.ToString() == datas) != null;
        }

        /// <summary>
        /// Finds the first column whose caption equals the item's caption and yields each row's
        /// ValueAsDataItemV2, so null cells appear as the string N\A; the sequence is lazy and
        /// reads the table only when enumerated.
        /// </summary>
        public override IEnumerable<object> GetData(SetItem dataItem)
        {
            if (dataItem == null || DataTable == null || DataTable.Rows.Count == 0)
            {
                return Enumerable.Empty<object>();
            }

            DataColumn theColumn = null;
            if ((theColumn = DataTable.Columns.OfType<DataColumn>().FirstOrDefault(c => c.Caption == dataItem.Caption)) == null)
            {
                return Enumerable.Empty<object>();
            }
            int dataIndex = DataTable.Columns.IndexOf(theColumn);

            // select a IDataValue and get original value
            return DataTable.Rows.OfType<DataRow>()
               .Select(r => new { row = r, val = r.ItemArray[dataIndex] as DataTableValue })
               .Where(a => a.val != null)
               .Select(a => a.val.ValueAsDataItemV2);
        }

        /// <summary>
        /// Returns the live table, not a copy; a later Dispose of this result disposes it too
        /// unless DisconnectDataTable ran first.
        /// </summary>
        public DataTable GetLightResult()
        {
            return DataTable;
        }

        /// <summary>
        /// Writes the base state, then, if a table exists, the table's XML wrapped in a
        /// DataTableResult.DataTable element.
        /// </summary>
        public override void Serialize(XmlTextWriter writer, string ssid)
        {
            base.Serialize(writer, ssid);
            if (DataTable != null)
            {
                writer.WriteStartElement("DataTableResult.DataTable");
                DataTable.WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads a table only when the reader sits on the wrapper element written by Serialize; the
        /// reads around ReadXml step into and out of that element.
        /// </summary>
        public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            base.Deserialize(reader, attributes, ssid);

            if (reader.Name.Equals("DataTableResult.DataTable"))
            {
                reader.Read();
                DataTable = new DataTable();
                DataTable.ReadXml(reader);
                reader.Read();
            }
        }

        public override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);
        }

        #region IDisposable Members

        /// <summary>
        /// A second call finds no table and returns.
        /// </summary>
        public void Dispose()
        {
            if (DataTable == null)
            {
                return;
            }

            DataTable.Dispose();
            DataTable = null;
        }

        #endregion
    }

    /// <summary>
    /// Cell value of a DataTableResult: raw value, lazily computed caption and formatting style.
    /// Only the user-defined flag and StyleXml survive binary serialization, so the style object is
    /// rebuilt from StyleXml on demand.
    /// </summary>
    [Serializable]
    public class DataTableValue : IComparable
    {
        [NonSerialized]
        private object _value;
        [NonSerialized]
        private string _caption;
        [NonSerialized]
        private DataBoundStyle _style;
        [NonSerialized]
        private Mask _mask;
        private bool _userDefinedData;

        public DataTableValue()
        {
        }

        public DataTableValue(object value)
        {
            this._value = value;
        }

        public DataTableValue(object value, string caption, bool userDefinedData)
        {
            this._value = value;
            this._caption = caption;
            this._userDefinedData = userDefinedData;
        }

        public bool IsUserDefinedData
        {
            get
            {
                return this._userDefinedData;
            }
        }

        public string StyleXml { get; set; }

        /// <summary>
        /// Stores the style and its XML; if the style carries a numeric or date mask, the caption
        /// is cleared so that Caption is recomputed through the mask.
        /// </summary>
        internal void SetStyle(DataBoundStyle style)
        {
            _style = style;
            if (style != null)
            {
                if (Style.TryGetValue(out _mask, StyleProperties.NumericMaskProperty, StyleProperties.DateTimeMaskProperty))
                {
                    _caption = null;
                }
            }

            if (style == null)
            {
                StyleXml = null;
            }
            else
            {
                StyleXml = style.GetXml().ToString();
            }
        }

        /// <summary>
        /// Rebuilds the style from StyleXml when the object field is empty, as after
        /// deserialization.
        /// </summary>
        public DataBoundStyle Style
        {
            get
            {
                if (_style == null && !string.IsNullOrEmpty(StyleXml))
                {
                    using (var sr = new StringReader(StyleXml))
                    {
                        _style = (DataBoundStyle)XmlAble.Create(XElement.Load(sr), false);
                    }
                }
                return _style;
            }
        }

        /// <summary>
        /// An empty caption is computed once and cached: through the mask when one is set, N\A for
        /// null or DBNull, else the value's ToString; setting Value clears the cache.
        /// </summary>
        public string Caption
        {
            get
            {
                if (string.IsNullOrEmpty(_caption))
                {
                    if (_mask != null)
                    {
                        _caption = _mask.ApplyOn(Value);
                    }
                    else if (_value == null || _value == DBNull.Value)
                    {
                        _caption = "N\\A";
                    }
                    else
                    {
                        _caption = _value.ToString();
                    }
                }
                return _caption;
            }
            set
            {
                _caption = value;
            }
        }

        public bool IsNull
        {
            get
            {
                return _value == null || _value == DBNull.Value;
            }
        }

        /// <summary>
        /// DateTime values are rendered as tick counts, so each instant gives one
        /// culture-independent key.
        /// </summary>
        public string ValueAsDataItem
        {
            get
            {
                if (_value == null || _value == DBNull.Value)
                {
                    return "N\\A";
                }

                if (_value is DateTime)
                {
                    return ((DateTime)_value).Ticks.ToString();
                }

                return _value.ToString();
            }
        }

        /// <summary>
        /// Same null handling as ValueAsDataItem, but keeps the raw object instead of a string.
        /// </summary>
        public object ValueAsDataItemV2
        {
            get
            {
                if (_value == null || _value == DBNull.Value)
                {
                    return "N\\A";
                }

                return _value;
            }
        }

        public object Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
                _caption = null;                
            }
        }
        #region IComparable Members

        /// <summary>
        /// Orders null and DBNull before any value and treats two of them as equal; other values go
        /// to Comparer.Default, which needs mutually comparable types. obj must be a non-null
        /// DataTableValue.
        /// </summary>
        public int CompareTo(object obj)
        {
            DataTableValue dtObj = (DataTableValue)obj;

            bool thisIsNull = this.Value == null || this.Value == DBNull.Value;
            bool otherIsNull = dtObj.Value == null || dtObj.Value == DBNull.Value;

            if (thisIsNull)
            {
                if (otherIsNull)
                {
                    return 0;
                }
            }

            if (thisIsNull)
            {
                return -1;
            }

            if (otherIsNull)
            {
                return 1;
            }

            return Comparer.Default.Compare(this.Value, dtObj.Value);
        }

        #endregion

        /// <summary>
        /// Equality is by Value only; caption, style and flag are ignored, matching GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            DataTableValue dtObj = obj as DataTableValue;

            return (
                        (dtObj != null)
                        && ((dtObj.Value == null && Value == null) || (dtObj.Value != null && Value != null && dtObj.Value.Equals(Value)))
                    );
        }

        public override int GetHashCode()
        {
            return Value == null ? 0 : Value.GetHashCode();
        }

        /// <summary>
        /// Null gives null, but DBNull gives the caption, which is N\A unless one was set.
        /// </summary>
        public override string ToString()
        {
            if (Value == null)
            {
                return null;
            }
            return Caption;
        }
    }

    
    public class DataTableLocalAggregationQueryOp : LanveRel.IntelliAppServices.Data.QueryOperations.LocalAggregationQueryOp
    {
        
    }

    /// <summary>
    /// Rewrites result columns from local aggregations computed over other columns of the same
    /// table.
    /// </summary>
    public class DataTableLocalAggregationResultOp : LanveRel.IntelliAppServices.Data.QueryOperations.LocalAggregationResultOp
    {
        /// <summary>
        /// For each aggregation, the non-null values of the aggregated-measure column are handed to
        /// ApplyAggregation, and d.AggregationResult is then written into the input-member column
        /// of every row.
        /// </summary>
        private void ApplyOnResult(
            DataTableResult qresult, 
            LanveRel.IntelliAppServices.Data.QueryOperations.LocalAggregationOpBase.sessionData[] data)
        {
            object[] row;
            // Rows are copied into arrays so that several aggregations can update them before one
            // write-back; an aggregation that reads a column written by an earlier one sees the
            // new values.
            List<object[]> targetRows = new List<object[]>(qresult.DataTable.Rows.Count);
            for (int i = 0; i < qresult.DataTable.Rows.Count; i++)
            {
                row = new object[qresult.DataTable.Columns.Count];
                qresult.DataTable.Rows[i].ItemArray.CopyTo(row, 0);
                targetRows.Add(row);
            }

            foreach (LanveRel.IntelliAppServices.Data.QueryOperations.LocalAggregationOpBase.sessionData d in data)
            {
                DataColumn sourceColumn = qresult.GetColumn(d.AggregatedMeasure);
                DataColumn targetColumn = qresult.GetColumn(d.InputMember);

                // Aggregations whose columns are not in the table are skipped, since GetColumn
                // returns null for them.
                if (sourceColumn != null && targetColumn != null)
                {
                    int sourceColumnIndex = qresult.DataTable.Columns.IndexOf(sourceColumn);
                    // Lazy sequence: cells are converted to double only when ApplyAggregation
                    // enumerates it.
                    var values = targetRows
                            .Select(r => new { v = (DataTableValue)r[sourceColumnIndex] })
                            .Where(a => a.v.Value != null && a.v.Value != DBNull.Value)
                            .Select(a => (double?)Convert.ToDouble(a.v.Value));

                    if (targetRows.Count > 0)
                    {
                        ApplyAggregation(values, d);
                    }

                    //apply result
                    int targetColumnIndex = qresult.DataTable.Columns.IndexOf(targetColumn);
                    foreach (object[] r in targetRows)
                    {
                        // A cell that is not a DataTableValue is replaced; an existing one is
                        // updated in place, which also clears its cached caption.
                        DataTableValue dt = r[targetColumnIndex] as DataTableValue;
                        if (dt == null)
                        {
                            r[targetColumnIndex] = new DataTableValue(d.AggregationResult);
                        }
                        else
                        {
                            dt.Value = d.AggregationResult;
                        }
                    }
                }
            }
            // Writes all arrays back inside one load-data block.
            qresult.DataTable.BeginLoadData();
            for (int i = 0; i < targetRows.Count; i++)
            {
                qresult.DataTable.Rows[i].ItemArray = targetRows[i];
            }
            qresult.DataTable.EndLoadData();
        }

        /// <summary>
        /// Runs only when the query has aggregation data and the argument is a DataTableResult.
        /// </summary>
        public override bool CanExecute(
            WidgetData data,
            LanveRel.IntelliAppServices.Query.IIntelliQuery query, 
            object args)
        {
            return GetAggData(query).Length > 0 && args is DataTableResult;
        }

        /// <summary>
        /// Modifies the table in place and returns null.
        /// </summary>
        public override object Execute(
            WidgetData data,
            LanveRel.IntelliAppServices.Query.IIntelliQuery query,
            object args)
        {
            ApplyOnResult(
                    (DataTableResult)args,
                    GetAggData(query));
            return null;
        }
    }
}
