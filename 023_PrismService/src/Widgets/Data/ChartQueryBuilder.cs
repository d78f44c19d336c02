/*
 * Builds a chart widget's query from its panels, loads the returned rows into a table, and turns
 * that table into a chart object of axes and series. BuildNextQueryCore creates a Session holding
 * an empty DataTableResult, then adds the panel items' slicers and measures to the query, each
 * with a matching result column. SetResultCore reads every reader row into that table and sets
 * Completed, which IsResultFullyBuilt checks. BuildResultCore or BuildErrorResult maps each column
 * to its panel item and calls BuildResultDataObject. That method sorts the columns into x, y,
 * measure and dynamic-series lists, builds axis objects of distinct values, and picks one series
 * layout. The column index kept with each item is what ties a series to its cells in each row.
 */
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.QueryOperations;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.Exceptions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Dynamic;

namespace Prism.Service.Widgets.Data
{
    /// <summary>
    /// Data builder used when building data for data-bound widgets.
    /// </summary>
    [QueryOperation(typeof(DataTableLocalAggregationResultOp), OperationType.PostIterationResult, 2)]
    [QueryOperation(typeof(DataTableLocalAggregationQueryOp), OperationType.PreIteration, 0)]
    [QueryOperation(typeof(ResolveDataMarksOp), OperationType.PreIteration, 1)]
    public partial class ChartQueryBuilder : QueryBuilder, IDataTableBuilder
    {
        /// <summary>
        /// Joins the captions of several x fields into one axis value. For example, the captions
        /// "2020" and "Q1" become "2020\Q1", a single backslash, since the string is verbatim.
        /// </summary>
        public const string JoinedAxisMembersSeparator = @"\";

        /// <summary>
        /// Above and beyond the Data Types already defined as part of the infrastructions
        /// </summary>
        public const string MixedAxisDataType = "mixed";

        /// <summary>
        /// Maps three style properties to the keys ApplyDataFormatting writes into each data point.
        /// Style properties not in this map are ignored when points are formatted.
        /// </summary>
        static readonly Dictionary<StyleProperty, string> DataFormattingPropertyNames = 
            new[]
            {
                new
                {
                    Property = StyleProperties.BackgroundColorProperty,
                    Name = "background"
                },
                new
                {
                    Property = StyleProperties.ForegroundColorProperty,
                    Name = "foreground"
                },
                new
                {
                    Property = StyleProperties.NumericMaskProperty,
                    Name = "maskedValue"
                }
            }.
            ToDictionary(
                a => a.Property,
                a => a.Name);

        /// <summary>Initializes a new instance of the ChartQueryBuilder class.</summary>
        ///
        /// <param name="host">Host of the query.</param>
        public ChartQueryBuilder(WidgetData host)
            : base(host)
        {
        }

        #region Query

        /// <summary>
        /// Adds an item's slicer to the query and recurses into its child set items, so a parent's
        /// column comes before its children's, depth first. The return value is the preprocessed
        /// set slicer, or the raw set slicer if the item is drilled.
        /// </summary>
        ISlicer AppendSlicer(IIntelliQuery iquery, SetItem item, Query q, QuerySectionCollection affectedSection)
        {
            // An expanded or drilled item replaces every scope slicer of its dimensionality with
            // its own drilled slicer, if it has one.
            if (item.IsExpanded || item.IsDrilled)
            {
                var dscopeSlicers =
                    from s in q.Scope.OfType<ISlicer>()
                    where s.Dimensionality == item.Dimensionality
                    select s;
                // The matching slicers are copied to an array first, so removing them from q.Scope
                // does not change the sequence being enumerated.
                foreach (var s in dscopeSlicers.ToArray())
                {
                    q.Scope.Remove(s);
                }

                var drilledSlicer = item.DrilledSlicer;
                if (drilledSlicer != null)
                {
                    var preProcess = (ISlicer) PreProcess(iquery, item, drilledSlicer);
                    q.Scope.Add(preProcess);
                }
            }

            var slicer = item.Set.Slicer;
            // A drilled item adds no section or column here. It restricts the query only through
            // the scope slicer added above.
            if (!item.IsDrilled)
            {
                slicer = (ISlicer) this.PreProcess(iquery, item, slicer);
                var session = (Session) iquery.Session;
                // The check uses the valid field name of the item key. An item whose column
                // already exists adds neither a second section nor a duplicate column.
                if (!session.Result.DataTable.Columns.Contains(DataTableResult.ToValidFieldName(item.Key)))
                {
                    // affectedSection is query.Rows or query.Columns, depending on which panel the
                    // caller is applying.
                    affectedSection.Add(new QuerySection(slicer));
                    session.Result.AddColumn(item, slicer);
                }
            }

            if (!item.IsLeaf)
            {
                foreach (var setItem in item.Children.OfType<SetItem>())
                {
                    this.AppendSlicer(iquery, setItem, q, affectedSection);
                }
            }

            // Each item with a non-natural sort overwrites SQLSortInfo, so the last such item
            // visited in the recursion decides the query's sort.
            if ((item.SortInfo != null) && (item.SortInfo.Type != SortTypes.nat))
            {
                q.SQLSortInfo = new
                    SortInfo(item.Dimensionality, false, item.SortInfo.Type.ToSortingType());
            }

            return slicer;
        }

        /// <summary>
        /// Hands the session's DataTableResult, not the raw query result, to the base class as the
        /// post-iteration argument.
        /// </summary>
        protected override object GetResultPostIterationArgument(IIntelliQuery iquery, QueryResult queryResult)
        {
            Session session = (Session) iquery.Session;
            return session.Result;
        }

        protected override bool IsValidPanelsConfig
        {
            get { return true; }
        }

        protected override bool IsValidPanelsState
        {
            // The state is valid only when at least one DataPanel among the host's panels is
            // non-empty. If every panel is empty, there is nothing to query.
            get { return (this.Host.Panels.OfType<DataPanel>().FirstOrDefault(p => !p.IsEmpty) != null); }
        }

        protected override bool IsValidResult(QueryResult result)
        {
            // Accepts only errors and data-reader results. This matches the DataReader reader type
            // set in BuildNextQueryCore and the cast in SetResultCore.
            return result.ResultObj is QueryError || result.ResultObj is DataReaderResult;
        }

        protected override bool IsResultFullyBuilt(IIntelliQuery q)
        {
            // An error counts as fully built, so the builder does not wait for rows that will not
            // come.
            if (base.IsError)
            {
                return true;
            }
            // The result is ready once the session's rows have been loaded.
            var session = q.Session as Session;
            return session != null && session.Completed;
        }

        /// <summary>
        /// Appends only non-measure set items; measures are added separately in BuildNextQueryCore.
        /// A null panel adds nothing, so a chart without that panel still builds.
        /// </summary>
        protected virtual void ApplyVisiblePanel(IIntelliQuery q, Query ualQuery, QuerySectionCollection targetQueryPanel,
            DataPanel panel)
        {
            if (panel == null)
            {
                return;
            }

            foreach (var setItem in from t in panel.Items.OfType<SetItem>()
                where (t.Dimensionality.DimensionType != DimensionTypes.Measure)
                select t)
            {
                this.AppendSlicer(q, setItem, ualQuery, targetQueryPanel);
            }
        }

        protected override QueryMetadata BuildQueryMetadataCore()
        {
            return new ChartQueryMetadata(Host);
        }

        /// <summary>
        /// The x and y fields go on rows, the series field and then the measures on columns, the
        /// filters into the scope; the result columns follow in that order. The session comes
        /// first, because AppendSlicer adds the columns to its result.
        /// </summary>
        protected override IQuery BuildNextQueryCore(IIntelliQuery q)
        {
            // The query reads through a data reader, which SetResultCore expects, and asks for
            // neither time-level columns nor measure filtering.
            var query = new Query(Host.Datasource.DataSource) { ReturnTimeLevelColumns = false, IsFilteringMeasures = false, QueryReaderType = QueryReaderType.DataReader };
            var session = new Session(new DataTableResult(Host, new DataTable(Host.Host.DID)));
            // The session must be attached before any panel is applied, because AppendSlicer reads
            // it back from q.Session.
            q.Session = session;
            this.ApplyVisiblePanel(q, query, query.Rows, this.GetXPanel());
            this.ApplyVisiblePanel(q, query, query.Rows, this.GetYPanel());
            this.ApplyVisiblePanel(q, query, query.Columns, this.GetColorPanel());
            var filters = this.GetFiltersPanel();
            if (filters != null)
            {
                // Filter items only restrict the scope. They get no query section and no result
                // column, so they never appear as chart data.
                foreach (var item in filters.Items.OfType<SetItem>())
                {
                    query.Scope.Add((ISlicer) this.PreProcess(q, item, item.Set.Slicer));
                }
            }
            // Each measure gets a result column in panel order. Its column follows the set columns
            // because the panels are applied first.
            var measures = new List<IAssignable>();
            foreach (var item in this.GetMeasures())
            {
                var measure = this.PreProcess(q, item, item.Assignable);
                measures.Add(measure);
                session.Result.AddColumn(item, (Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression) measure);
            }
            // Without measures, no measure section is added, and the columns come only from the
            // color panel.
            if (measures.Count > 0)
            {
                query.Columns.Add(new QuerySection(MemberSlicer.CreateFromMemberEnumerator(measures)));
            }
            return query;
        }

        #endregion
        #region Results

        /// <summary>
        /// The checks run in a fixed order: datetime, then number, then measures, then text. An
        /// item that matches more than one takes the first match.
        /// </summary>
        private static string GetAxisDataType(SetItem s)
        {
            return s.IsDateTime ? "datetime" : s.IsNumeric ? "number" : s.IsMeasures ? "measures" : "text";
        }

        private static string GetAxisLevelType(SetItem s)
        {
            // Returns the enum name of the dimensionality's last level type, in lower case.
            return s.Dimensionality.LastLevel.LevelType.ToString().ToLower();
        }

        /// <summary>
        /// Builds an axis object for one field. It collects the distinct values of that column in
        /// first-seen row order, with uniqueness decided by ValueAsDataItemV2 and not by caption.
        /// Rows holding A, B, A give values [A, B]. axisValues returns the caption list, or null
        /// when there is no table, and later sizes the series arrays.
        /// </summary>
        private obj BuildResultPanelObject_singleItem(DataTableResult qresult, Tuple<int, SetItem> panelData,
            out ICollection<string> axisValues)
        {
            axisValues = null;
            var obj = new obj();
            obj["id"] = panelData.Item2.Host.ID;
            obj["title"] = panelData.Item2.Caption;
            obj["dimensionality"] = panelData.Item2.Dimensionality.Caption;
            obj["fields"] = new arr(panelData.Item2.Caption);
            if ((qresult != null) && (qresult.DataTable != null))
            {
                var index = panelData.Item1;
                // with distinct
                var values = new List<string>();
                var dataitems = new List<object>();
                // Used only as a set; the empty-string values are never read.
                var uniqueItems = new Dictionary<object, string>();
                var rowValues =
                    from r in qresult.DataTable.Rows.OfType<DataRow>()
                    select ((DataTableValue) r.ItemArray[index]);
                foreach (var distinctValue in rowValues)
                {
                    if (!uniqueItems.ContainsKey(distinctValue.ValueAsDataItemV2))
                    {
                        uniqueItems.Add(distinctValue.ValueAsDataItemV2, string.Empty);
                        values.Add(distinctValue.Caption);
                        dataitems.Add(distinctValue.ValueAsDataItemV2);
                    }
                }
                obj["values"] = new arr(values);
                obj["dataItems"] = new arr(dataitems);
                obj["dataType"] = GetAxisDataType(panelData.Item2);
                obj["levelType"] = GetAxisLevelType(panelData.Item2);
                axisValues = values;
            }
            return obj;
        }

        /// <summary>
        /// Builds one axis object for several x fields. Each row's captions are joined with the
        /// separator, and uniqueness is decided by that joined string. Rows (2020,Q1), (2020,Q2),
        /// (2020,Q1) give "2020\Q1" and "2020\Q2". dataItems holds, for each joined value, the list
        /// of raw values from the first row that produced it.
        /// </summary>
        private obj BuildResultPanelObject_multiItems(DataTableResult qresult,
            List<Tuple<int, SetItem>> panelData, out ICollection<string> axisValues)
        {
            axisValues = null;
            var obj = new obj();
            // The id comes from the first field's panel. The title joins all field captions, for
            // example "Year\Quarter".
            obj["id"] = panelData.Select(t => t.Item2.Host.ID).FirstOrDefault();
            obj["title"] = string.Join(JoinedAxisMembersSeparator, panelData.Select(t => t.Item2.Caption));
            obj["dimensionality"] = new arr(panelData.Select(t => t.Item2.Dimensionality.Caption));
            obj["fields"] = new arr(panelData.Select(t => t.Item2.Caption));
            if ((qresult != null) && (qresult.DataTable != null))
            {
                // with distinct
                var values = new List<string>();
                var dataitems = new List<object>();
                var uniqueItems = new Dictionary<string, string>();
                var indicies = panelData.Select(k => k.Item1).ToArray();
                int indiciesmax = indicies.Length - 1;
                for (int r = 0; r < qresult.DataTable.Rows.Count; r++)
                {
                    var row = qresult.DataTable.Rows[r];
                    var valueBuilder = new StringBuilder();
                    var rawvalues = new List<object>();
                    for (int i = 0; i < indicies.Length; i++)
                    {
                        var value = (DataTableValue)row.ItemArray[indicies[i]];
                        valueBuilder.Append(value.Caption);
                        rawvalues.Add(value.ValueAsDataItemV2);
                        // The separator goes only between parts, so two fields give one separator
                        // and no trailing one.
                        if (i < indiciesmax)
                        {
                            valueBuilder.Append(JoinedAxisMembersSeparator);
                        }
                    }
                    var joinedvalue = valueBuilder.ToString();
                    if (!uniqueItems.ContainsKey(joinedvalue))
                    {
                        uniqueItems.Add(joinedvalue, string.Empty);
                        values.Add(joinedvalue);
                        // dataType and levelType are both "mixed", because the joined value may
                        // combine fields of different types.
                        dataitems.Add(rawvalues);
                    }
                }
                obj["values"] = new arr(values);
                obj["dataItems"] = new arr(dataitems);
                obj["dataType"] = MixedAxisDataType;
                obj["levelType"] = MixedAxisDataType;
                axisValues = values;
            }
            return obj;
        }

        /// <summary>
        /// When there are no x fields, the x axis lists the measure captions instead, titled "X"
        /// and using the x panel's id. If the measures panel has no items, only id and title are
        /// set.
        /// </summary>
        private obj BuildResultPanelObjectFromMeasures(DataTableResult qresult,
            DataPanelItem[] measurespanel, DataPanel xpanel,
            List<Tuple<int, MeasureItem>> panelData, out ICollection<string> axisValues)
        {
            axisValues = null;
            var obj = new obj();
            obj["id"] = xpanel.ID;
            obj["title"] = "X";
            if (measurespanel == null || measurespanel.Length == 0)
            {
                return obj;
            }
            obj["dimensionality"] = measurespanel[0].Caption;
            if ((qresult != null) && (qresult.DataTable != null))
            {
                // with distinct
                var values = new List<string>();
                var dataitems = new List<string>();
                var uniqueItems = new Dictionary<string, string>();
                // panelData holds the measure columns. Two measures with the same caption show as
                // one axis value.
                foreach (var distinctValue in panelData)
                {
                    if (!uniqueItems.ContainsKey(distinctValue.Item2.Caption))
                    {
                        uniqueItems.Add(distinctValue.Item2.Caption, string.Empty);
                        values.Add(distinctValue.Item2.Caption);
                        dataitems.Add(distinctValue.Item2.Caption);
                    }
                }
                obj["values"] = new arr(values);
                obj["dataItems"] = new arr(dataitems);
                obj["dataType"] = "measures";
                obj["levelType"] = "measures";
                axisValues = values;
            }
            return obj;
        }

        /// <summary>
        /// Returns null for no fields, the single-field layout for one field, and the joined layout
        /// for several.
        /// </summary>
        private obj BuildResultPanelObject(DataTableResult qresult,
            List<Tuple<int, SetItem>> panelData, out ICollection<string> distinctValues)
        {
            distinctValues = null;
            if (panelData == null || panelData.Count == 0)
            {
                return null;
            }
            if (panelData.Count == 1)
            {
                return this.BuildResultPanelObject_singleItem(qresult, panelData[0], out distinctValues);
            }

            return this.BuildResultPanelObject_multiItems(qresult, panelData, out distinctValues);
        }

        /// <summary>
        /// Copies the value's style into a data point. Colors are copied as they are. The numeric
        /// mask is applied to the raw value and stored under "maskedValue". A property that yields
        /// null leaves its key absent.
        /// </summary>
        private void ApplyDataFormatting(obj resultValue, DataTableValue value)
        {
            if (value.Style == null)
            {
                return;
            }

            foreach (var attachedStylePropertyValue in value.Style)
            {
                object v = null;
                string n;
                if (DataFormattingPropertyNames.TryGetValue(attachedStylePropertyValue.Property, out n))
                {
                    // Masking is special
                    if (attachedStylePropertyValue.Property == StyleProperties.NumericMaskProperty)
                    {
                        var mask = attachedStylePropertyValue.Value as Mask;
                        if (mask != null)
                        {
                            v = mask.ApplyOn(value.Value);
                        }
                    }
                    else
                    {
                        v = attachedStylePropertyValue.Value;
                    }

                    if (v != null)
                    {
                        resultValue[n] = v;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one series titled title, with one formatted point per value in data. data must
        /// hold at most rowCount items, because the point array has exactly that length.
        /// </summary>
        private obj BuildResultSeriesObject(string title, IEnumerable<DataTableValue> data, int rowCount)
        {
            // Add values
            var serieData = new obj[rowCount];
            Mask df = null;
            var firstValue = data.FirstOrDefault();
            if (firstValue != null
                && firstValue.Style != null)
            {
                firstValue.Style.TryGetValue(StyleProperties.NumericMaskProperty, out df);
            }
            int l = 0;
            foreach (var dataItem in data)
            {
                var current = new obj();
                current["value"] = dataItem.Value;
                this.ApplyDataFormatting(current, dataItem);
                serieData[l++] = current;
            }
            // generate
            return new obj()
                .Set("title", title)
                .Set("data", serieData);
        }

        /// <summary>
        /// Builds one series per measure, each with one point per table row in row order. Point r
        /// of every series comes from row r.
        /// </summary>
        private IEnumerable<obj> BuildResultSeriesObjects(List<Tuple<int, MeasureItem>> measures, DataTable table)
        {
            var dataZipped = measures.Select(t => new Tuple<int, MeasureItem, obj[]>(t.Item1, t.Item2, new obj[table.Rows.Count]));
            // The Select creates new arrays on every enumeration. The list keeps the arrays filled
            // in the loop below the same ones that are yielded later.
            var series = new List<Tuple<int, MeasureItem, obj[]>>(dataZipped); // (!) need to be materialized!
            for (int r = 0; r < table.Rows.Count; r++)
            {
                var row = table.Rows[r];
                object[] rowArray = row.ItemArray;
                foreach (var s in series)
                {
                    var value = (DataTableValue)rowArray[s.Item1];
                    var current = new obj();
                    current["value"] = value.Value;
                    this.ApplyDataFormatting(current, value);
                    s.Item3[r] = current;
                }
            }

            // The series are yielded lazily. The caller's AddRange enumerates them after every row
            // has been filled.
            foreach (var s in series)
            {
                yield return new obj()
                    .Set("title", s.Item2.Caption)
                    .Set("data", s.Item3);
            }

        }

        /// <summary>
        /// Used when the x axis shows measure captions. Each row becomes its own series, titled by
        /// its dynamic-series member, with one point per measure in measure order. Two rows with
        /// the same member give two series with the same title.
        /// </summary>
        private IEnumerable<obj> BuildResultDynamicSeriesObjectsWithMeasuresOnX(List<Tuple<int, MeasureItem>> measures, ICollection<string> xAxisItems, ICollection<string> yAxisItems, Tuple<int, SetItem> dynamicSeries, DataTable table)
        {
            var rowCount = table.Rows.Count;
            for (int r = 0; r < rowCount; r++)
            {
                var rowArray = table.Rows[r].ItemArray;
                var currentGroup = (DataTableValue)rowArray[dynamicSeries.Item1];
                var seriesData = new obj[measures.Count];
                for (int m = 0; m < measures.Count; m++)
                {
                    var value = (DataTableValue)rowArray[measures[m].Item1];
                    var current = new obj();
                    current["value"] = value.Value;
                    this.ApplyDataFormatting(current, value);
                    seriesData[m] = current;
                }
                yield return new obj()
                    .Set("title", currentGroup.Caption)
                    .Set("data", seriesData);
            }
        }

        /// <summary>
        /// For example, member "North" and measure "Sales" give "Sales, North".
        /// </summary>
        public static string GetDynamicSeriesTitle(string memberName, string measureName)
        {
            return measureName + ", " + memberName;
        }

        /// <summary>
        /// Builds one series per member-and-measure pair, each with a slot for every x axis value.
        /// The x index advances whenever a row's x values differ from the previous row's. Rows must
        /// therefore arrive grouped by x in the order xAxisItems was built. Rows (A,red), (A,blue),
        /// (B,red) with measure Sales give "Sales, red" [p0,p1] and "Sales, blue" [p0,null].
        /// </summary>
        private IEnumerable<obj> BuildResultDynamicSeriesObjects(List<Tuple<int, MeasureItem>> measures, List<Tuple<int, SetItem>> xAxis, ICollection<string> xAxisItems, ICollection<string> yAxisItems, Tuple<int, SetItem> dynamicSeries, DataTable table)
        {
            var itemCount = xAxisItems.Count;
            var series = new List<Tuple<string, string, string, obj[]>>(); // (!) need to be materialized!
            var seriesMap = new Dictionary<string, Tuple<string, string, string, obj[]>>();
            // Caches titles by member, then by measure, so each title string is built only once.
            var cachedSeriesNames = new Dictionary<string, Dictionary<string, string>>();
            var xindicies = xAxis.Select(k => k.Item1).ToArray();
            List<object> prevXAxisItems = null;
            // Starts at -1 so that the first increment gives slot 0.
            var currentXAxisIndex = -1;
            var rowCount = table.Rows.Count;
            for (int r = 0; r < rowCount; r++)
            {
                var row = table.Rows[r];
                object[] rowArray = row.ItemArray;
                var currXAxisValues = rowArray.SelectIndicies(xindicies).Cast<DataTableValue>();
                var currXAxisItems = currXAxisValues.Select(item => item.Value).ToPreparedList();
                // Compares raw values, while the x axis was deduplicated by caption or joined
                // caption.
                if (!currXAxisItems.IsEqual(prevXAxisItems))
                {
                    currentXAxisIndex++;
                }

                var currentGroup = (DataTableValue)rowArray[dynamicSeries.Item1];
                var currentMemberTitle = currentGroup.Caption;
                Dictionary<string, string> cachedSeriesNamesInnerMap;
                if (!cachedSeriesNames.TryGetValue(currentMemberTitle, out cachedSeriesNamesInnerMap))
                {
                    cachedSeriesNamesInnerMap = new Dictionary<string, string>();
                    cachedSeriesNames[currentMemberTitle] = cachedSeriesNamesInnerMap;
                }
                foreach (var m in measures)
                {
                    var currentMeasureTitle = m.Item2.Caption;
                    string seriesTitle;
                    if (!cachedSeriesNamesInnerMap.TryGetValue(currentMeasureTitle, out seriesTitle))
                    {
                        seriesTitle = GetDynamicSeriesTitle(currentMemberTitle, currentMeasureTitle);
                        cachedSeriesNamesInnerMap.Add(currentMeasureTitle, seriesTitle);
                    }


                    Tuple<string, string, string, obj[]> currentSeries;
                    if (!seriesMap.TryGetValue(seriesTitle, out currentSeries))
                    {
                        // Each series gets itemCount slots. A member missing at some x position
                        // leaves that slot null.
                        currentSeries = new Tuple<string, string, string, obj[]>(seriesTitle, currentMeasureTitle, currentMemberTitle, new obj[itemCount]);
                        seriesMap.Add(seriesTitle, currentSeries);
                        series.Add(currentSeries);
                    }


                    var currentValue = (DataTableValue)rowArray[m.Item1];
                    var current = new obj();
                    current["value"] = currentValue.Value;
                    this.ApplyDataFormatting(current, currentValue);
                    // Points are written by x position, not by row, so a later row at the same x
                    // position overwrites an earlier one.
                    currentSeries.Item4[currentXAxisIndex] = current;
                }
                

                prevXAxisItems = currXAxisItems;
            }

            // Series come out in order of first appearance of their member-and-measure pair.
            foreach (var s in series)
            {
                yield return new obj()
                    .Set("title", s.Item1)
                    .Set("measure", s.Item2)
                    .Set("member", s.Item3)
                    .Set("data", s.Item4);
            }

        }

        /// <summary>
        /// Used when both the x and y panels are empty. It returns one series titled "measures"
        /// with one point per measure, read from the first row only. Each point has the measure
        /// caption as its name. The table needs at least one row.
        /// </summary>
        private IEnumerable<obj> BuildResultMeasuresSeriesObjects(List<Tuple<int, MeasureItem>> measures, List<Tuple<int, SetItem>> xAxis, ICollection<string> xAxisItems, ICollection<string> yAxisItems, DataTable table)
        {
            var itemCount = xAxisItems.Count;
            var values = new List<object>(measures.Count);
            var obj = new obj();
            obj["title"] = "measures";
            obj["data"] = values;
            var rowArray = table.Rows[0].ItemArray;
            foreach (var partition in measures)
            {
                var dataItem = (DataTableValue)rowArray[partition.Item1];
                var current = (obj) new obj()
                    .Set("value", dataItem.Value)
                    .Set("name", partition.Item2.Caption);
                this.ApplyDataFormatting(current, dataItem);
                values.Add(current);
            }
            return new[] { obj };
        }

        /// <summary>
        /// Chooses the series layout. With no table, it returns an empty list. Otherwise the checks
        /// run in order: dynamic series with no x fields, dynamic series with x fields, no x or y
        /// panel, and plain per-measure series.
        /// </summary>
        private IEnumerable<obj> BuildResultSeriesObjects(DataTableResult qresult, List<Tuple<int, MeasureItem>> measures, List<Tuple<int, SetItem>> xAxis, ICollection<string> xAxisItems, ICollection<string> yAxisItems, Tuple<int, SetItem> dynamicSeries)
        {
            var xPanel = this.GetXPanel();
            var yPanel = this.GetYPanel();
            var resultValues = new List<obj>();
            if (qresult == null || qresult.DataTable == null)
            {
                return resultValues;
            }

            if ((xAxis == null || xAxis.Count == 0) && dynamicSeries != null)
            {
                resultValues.AddRange(BuildResultDynamicSeriesObjectsWithMeasuresOnX(measures, xAxisItems, yAxisItems, dynamicSeries, qresult.DataTable));
            }
            else if (dynamicSeries != null)
            {
                resultValues.AddRange(BuildResultDynamicSeriesObjects(measures, xAxis, xAxisItems, yAxisItems, dynamicSeries, qresult.DataTable));
            }
            else if ((xPanel == null || xPanel.IsEmpty) && (yPanel == null || yPanel.IsEmpty))
            {
                resultValues.AddRange(BuildResultMeasuresSeriesObjects(measures, xAxis, xAxisItems, yAxisItems, qresult.DataTable));
            }
            else if (yAxisItems == null)
            {
                resultValues.AddRange(this.BuildResultSeriesObjects(measures, qresult.DataTable));
            }
            return resultValues;
        }

        /// <summary>
        /// Classifies every column. Measures are recognized by type, and set items by their host
        /// panel: x, y or color. High-level columns and columns without an item are skipped. The
        /// column index c is kept with each item, so the builders read ItemArray at that position.
        /// </summary>
        private obj BuildResultDataObject(DataTableResult qresult, Dictionary<DataColumn, DataPanelItem> dataItems)
        {
            var xs = new List<Tuple<int, SetItem>>();
            var ys = new List<Tuple<int, SetItem>>();
            var measures = new List<Tuple<int, MeasureItem>>();
            Tuple<int, SetItem> dynamicSeries = null;
            var xPanel = this.GetXPanel();
            var yPanel = this.GetYPanel();
            var colorPanel = this.GetColorPanel();
            for (int c = 0; c < qresult.DataTable.Columns.Count; c++)
            {
                var column = qresult.DataTable.Columns[c];
                var columnMetadata = column.GetFieldMetadata(false);
                if (columnMetadata.Get<bool?>("isHighLevel") == true)
                {
                    continue;
                }
                // dataItems is built from this same column collection, so every column has a key.
                // A null value means the column has no panel item.
                DataPanelItem item = dataItems[column];
                if (item == null)
                {
                    continue;
                }
                if (item is MeasureItem)
                {
                    measures.Add(new Tuple<int, MeasureItem>(c, (MeasureItem)item));
                }
                else
                {
                    if (item.Host == xPanel)
                    {
                        xs.Add(new Tuple<int, SetItem>(c, (SetItem)item));
                    }
                    else if (item.Host == yPanel)
                    {
                        ys.Add(new Tuple<int, SetItem>(c, (SetItem)item));
                    }
                    else if (item.Host == colorPanel 
                        && item is SetItem)
                    {
                        // Only one dynamic series is kept; a later color column replaces an
                        // earlier one.
                        dynamicSeries = new Tuple<int, SetItem>(c, (SetItem)item);
                    }
                }
            }

            var xariesObj = new arr();

            ICollection<string> xAxisItems = null;
            if (xs.Count > 0)
            {
                // The axes array holds the x axis first, from the fields or from the measures, and
                // then the y axis if there is one.
                xariesObj.Add(BuildResultPanelObject(qresult, xs, out xAxisItems));
            }
            else if (measures.Count > 0)
            {
                var measuresPanel = this.GetMeasures();
                xariesObj.Add(BuildResultPanelObjectFromMeasures(qresult, measuresPanel, this.GetXPanel(), measures, out xAxisItems));
            }
            ICollection<string> yAxisItems = null;
            if (ys.Count > 0)
            {
                // Only the first y field is used, even if the y panel holds several.
                xariesObj.Add(this.BuildResultPanelObject_singleItem(qresult, ys.FirstOrDefault(), out yAxisItems));
            }
            var serieObjs = this.BuildResultSeriesObjects(qresult, measures, xs, xAxisItems, yAxisItems, dynamicSeries);
            // Returns an object with "axes" and "series" members, built from the anonymous object.
            return new obj(new { axes = xariesObj, series = new arr(serieObjs) });
        }
        #endregion

        /// <summary>
        /// Loads every reader row into the session's table. Completed is set in finally, so
        /// IsResultFullyBuilt stops waiting even if reading throws; the exception still propagates.
        /// </summary>
        protected override bool SetResultCore(IIntelliQuery iquery, QueryResult currentResult)
        {
            var session = (Session) iquery.Session;
            var result = session.Result;
            try
            {
                IDataReader reader = ((DataReaderResult) currentResult.ResultObj).Reader;
                result.BeginLoadData();
                // A single buffer sized to the reader's field count is reused for every row.
                var values = new object[reader.FieldCount];
                while (reader.Read())
                {
                    reader.GetValues(values);
                    result.AddRow(values);
                }
            }
            finally
            {
                session.Completed = true;
            }
            return true;
        }

        protected override IResult BuildResultCore(IIntelliQuery q)
        {
            Session session = (Session) q.Session;
            // The column-to-item map is read from each column's own metadata before load mode
            // ends.
            var dataItems = session.Result.DataTable.Columns.
                                     OfType<DataColumn>().
                                     Select(c => new {Column = c, Item = c.GetDataPanelItem()}).
                                     ToDictionary(a => a.Column, a => a.Item);
            session.Result.EndLoadData();
            var result = new ChartQueryResult(Host, this.BuildResultDataObject(session.Result, dataItems));
            // The table is disposed once the chart object is built, so the session's result is
            // unusable after this call.
            session.Result.Dispose();
            return result;
        }

        /// <summary>
        /// Falls back to the base error when there is no session, table or column. Otherwise it
        /// builds a partial chart from the columns that exist, finding items by column name through
        /// the widget. The error is attached, or null if the result is not a QueryError.
        /// </summary>
        protected override IErrorResult BuildErrorResult(IIntelliQuery q, QueryResult queryResult)
        {
            Session session = (Session) q.Session;

            if (session == null || session.Result == null || session.Result.DataTable == null || session.Result.DataTable.Columns.Count == 0)
            {
                return base.BuildErrorResult(q, queryResult);
            } 

            var widget = Host.Host;
            var dataItems = session.Result.DataTable.Columns.
                                     OfType<DataColumn>().
                                     Select(c => new
                                     {
                                         Column = c,
                                         Item = widget.GetDataItem(c.ColumnName)
                                     }).
                                     ToDictionary(a => a.Column, a => a.Item);

            return new ChartQueryErrorResult(this.Host, this.BuildResultDataObject(session.Result, dataItems),
                queryResult.ResultObj as QueryError);
        }

        /// <summary>
        /// The panel getters are virtual, so a subclass can place chart roles on other panel types.
        /// </summary>
        protected virtual DataPanel GetXPanel()
        {
            return Host.Panels.Get<XPanel>();
        }

        protected virtual DataPanel GetYPanel()
        {
            return Host.Panels.Get<YPanel>();
        }

        protected virtual DataPanel GetColorPanel()
        {
            return Host.Panels.Get<DynamicSeriesPanel>();
        }

        protected virtual DataPanelItem[] GetMeasures()
        {
            // Requires a MeasuresPanel on the host; it returns a copy of the panel's items as an
            // array.
            return Host.Panels.Get<MeasuresPanel>().Items.ToArray();
        }

        protected virtual DataPanel GetFiltersPanel()
        {
            return Host.Panels.Get<BgPanel>();
        }

        /// <summary>
        /// Ends load mode and returns the session's table. It needs BuildNextQueryCore to have
        /// attached a session, and it throws if that session's result is null.
        /// </summary>
        DataTableResult IDataTableBuilder.GetDataTable(IIntelliQuery query)
        {
            DataTableResult result = ((Session) query.Session).Result;
            PrismNullArgumentException.VerifyNotNull(result, "qresult");
            result.EndLoadData();
            return result;
        }

        /// <summary>
        /// Per-query state shared by the build, load and result steps: the result table and a
        /// completion flag. Its internal constructor means only this assembly creates it.
        /// </summary>
        public class Session : QuerySession
        {
            internal Session(DataTableResult result)
            {
                this.Result = result;
            }

            #region Properties

            internal DataTableResult Result { get; private set; }

            /// <summary>
            /// Set by SetResultCore after reading and checked by IsResultFullyBuilt.
            /// </summary>
            internal bool Completed { get; set; }

            #endregion
        }
    }
}
