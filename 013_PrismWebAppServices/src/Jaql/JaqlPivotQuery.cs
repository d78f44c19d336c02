using System;
using System.Collections.Generic;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Tools;
using System.Data;
using System.Linq;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Web.AppServices.Jaql
{
    using System.Dynamic;

    ///<summary>Describes jaql pivot query</summary>
    public class JaqlPivotQuery : JaqlQuery
    {
        ///<summary>Internal constructor</summary>
        ///<param name="dsdoc">Datasource associated with this query</param>
        ///<param name="jaql">Json encoded query</param>
        ///<param name="rows">Rows defintions</param>
        ///<param name="cols">Columns definitions. All columns must be set to UAL.ColumnIndex property</param>
        ///<param name="measures">Measures definition</param>
        ///<param name="scope">Datasource scope</param>
        internal JaqlPivotQuery(DataSourceDocument dsdoc, obj jaql, List<JaqlQueryElementBase> rows, List<JaqlQueryElementBase> cols, List<JaqlQueryElementBase> measures, List<JaqlQueryElementBase> scope)
            : base(dsdoc, jaql, scope)
        {
            Rows = rows;
            Columns = cols;
            Measures = measures;
        }

        ///<summary>Get all elements (rows, columns and measures) that make it to the results in the ascending order</summary>
        ///<returns>List of elements</returns>
        List<JaqlQueryElementBase> GetSortedVisibleQueryElements()
        {
            // Rows, columns and measures are merged and ordered by their requested Index, so entry
            // i matches output column i after reordering.
            var lmnts = new List<JaqlQueryElementBase>();
            if (Rows != null)
                lmnts.AddRange(Rows);
            if (Columns != null)
                lmnts.AddRange(Columns);
            if (Measures != null)
                lmnts.AddRange(Measures);
            lmnts.Sort((a, b) => a.Index.CompareTo(b.Index));
            return lmnts;
        }

        ///<summary>Investigates elements and tries to apply sorting supplied in jaql</summary>
        ///<param name="q">Query to apply sorting</param>
        ///<param name="lmnts">Elements/UAL to apply sort</param>
        void TryApplySort(Query q, IEnumerable<JaqlQueryElementBase> lmnts)
        {
            if (lmnts == null)
                return;
            var sf = q.SQLSortInfo;
            // Only the first element with a sort is applied; each call overwrites SQLSortInfo, so
            // the measures call in BeginQueryProcessCore wins over rows and columns.
            var vmnt = lmnts.FirstOrDefault(e => e.Sort != SortTypes.nat);
            if (vmnt == null)
                return;
            if (vmnt is JaqlMeasureElement)
                q.SQLSortInfo = new SortInfo((vmnt as JaqlMeasureElement).Assignable as IMember, true, vmnt.Sort.ToSortingType());
            else
                q.SQLSortInfo = new SortInfo(((ISlicer)vmnt.Assignable).Dimensionality, true, vmnt.Sort.ToSortingType());
        }

        ///<summary>Actually computes columns reordering map for DataPanel only</summary>
        ///<param name="items">List of panel items (measures/rows/columns)</param>
        ///<param name="columnmapping">Column mapping to populate</param>
        ///<param name="startindex">Index to start new mapping from</param>
        ///<param name="requiresmap">If mapping is required indicates true on exit</param>
        ///<returns>Amount of items populated to mapping</returns>
        int GetColumnsOrderingMap_Panel(List<JaqlQueryElementBase> items, Dictionary<int, int> columnmapping, int startindex, ref bool requiresmap)
        {
            if (items == null)
                return 0;
            for (var i = 0; i < items.Count; ++i)
            {
                // The map is only needed if some element's Index differs from its position in
                // rows, then columns, then measures.
                requiresmap = requiresmap || startindex != items[i].Index;
                // Maps query column position to requested position. For example, rows with Index 2
                // and measures with Index 0 and 1 give {0->2, 1->0, 2->1}.
                columnmapping[startindex++] = items[i].Index;
            }
            return items.Count;
        }

        ///<summary>Computes columns ordering map</summary>
        ///<returns>Computed map</returns>
        Dictionary<int, int> GetColumnsOrderingMap()
        {
            bool requiresMap = false;

            var map = new Dictionary<int, int>();
            var cnt = 0;
            cnt += GetColumnsOrderingMap_Panel(Rows, map, cnt, ref requiresMap);
            cnt += GetColumnsOrderingMap_Panel(Columns, map, cnt, ref requiresMap);
            cnt += GetColumnsOrderingMap_Panel(Measures, map, cnt, ref requiresMap);
            // A null map means the query order already matches the requested order, and
            // ReorderColumns then returns the input as is.
            if (!requiresMap)
                map = null;
            return map;
        }

        ///<summary>Actually applies reordering look at GetColumnsOrderingMap</summary>
        ///<param name="input">Values to reorder</param>
        ///<param name="output">Output values</param>
        ///<param name="columnmap">Orering map</param>
        ///<returns>Output values</returns>
        object[] ReorderColumns(object[] input, object[] output, Dictionary<int, int> columnmap)
        {
            if (columnmap == null)
                return input;
            // Every input position must have a map entry; a reader with more fields than mapped
            // elements throws KeyNotFoundException.
            for (var i = 0; i < input.Length; ++i)
                output[columnmap[i]] = input[i];
            return output;
        }

        /// <summary>
        /// Applies measures mask (if supplied) to the values
        /// </summary>
        /// <param name="input">Values</param>
        /// <param name="elements">Query elements</param>
        /// <returns>Masked values</returns>
        object[] MaskValues(object[] input, List<JaqlQueryElementBase> elements)
        {
            // elements must be in the requested order, matching values after reordering; the array
            // is changed in place.
            for (var i = 0; i < input.Length; ++i)
                input[i] = elements[i].GenerateResultValue(input[i]);
            return input;
        }

        ///<summary>Serializes query headers</summary>
        ///<param name="writer">Destination serializer</param>
        ///<param name="columnmap">Headers reordering map</param>
        void WriteHeaders(IResultWriter writer, Dictionary<int, int> columnmap)
        {
            var rows = Rows  != null ? Rows : Enumerable.Empty<JaqlQueryElementBase>();
            var columns = Columns != null ? Columns : Enumerable.Empty<JaqlQueryElementBase>();
            var measures = Measures != null ? Measures : Enumerable.Empty<JaqlQueryElementBase>();
            // Union drops duplicate element instances, so the header count can shrink if the same
            // element appears in two lists.
            var headers = rows.Union(columns).Union(measures).Select(item => item.Assignable.GetCaption()).ToArray();
            var rheaders = ReorderColumns(headers, new object[headers.Length], columnmap).Cast<string>();
            writer.WriteHeaders(rheaders);
        }

        ///<summary>Applies measure specific filters if any</summary>
        ///<param name="q">Query</param>
        void ApplyMeasureFilter(Query q)
        {
            if (q.Rows.Count == 0)
                return;
            // The last row section's first slicer is the input fed into the first measure filter.
            var members = q.Rows[q.Rows.Count - 1].Slicers[0];
            ISlicer end = null;
            ISlicer filter;
            foreach (var m in Measures.OfType<JaqlMeasureElement>())
                if (m.UalElement.AttachedProperties.TryGetValue<ISlicer>("filter", out filter))
                {
                    end = filter;
                    // Each filter's unassigned input parameters receive the previous set, so the
                    // filters chain in measure order and the last one becomes the row set.
                    foreach (var d in end.Drill().Where(s=> s.InputParameter != null && !s.InputParameter.IsAssigned))
                        d.InputParameter.Assign(members);
                    members = end;
                }
            if (end != null)
            {
                // The last row section is replaced by one holding the chained filter result.
                q.Rows.RemoveAt(q.Rows.Count - 1);
                q.Rows.Add(new QuerySection(members));
            }
        }

        ///<summary>Gets query rows</summary>
        public List<JaqlQueryElementBase> Rows { get; private set; }

        ///<summary>Gets query columns</summary>
        public List<JaqlQueryElementBase> Columns { get; private set; }

        ///<summary>Gets query measures</summary>
        public List<JaqlQueryElementBase> Measures { get; private set; }

        /// <summary>
        /// Begins query processing. This is the first call that gets executed before query is being executed.
        /// </summary>
        /// <returns>The query that was built out of jaql pivot array</returns>
        protected override Query BeginQueryProcessCore()
        {
            var result = new Query(Datasource.DataSource);

            if (Rows != null && Rows.Count > 0)
            {
                // Every row and column element must be a slicer element, or the cast yields null.
                result.Rows.AddRange(Rows.Select(m => (m as JaqlSlicerElement).UalElement));
                TryApplySort(result, Rows);
            }
            if (Columns != null && Columns.Count > 0)
            {
                result.Columns.AddRange(Columns.Select(m => (m as JaqlSlicerElement).UalElement));
                TryApplySort(result, Columns);
            }
            if (Measures != null && Measures.Count > 0)
            {
                // All measures go into one column section, after the dimension columns.
                result.Columns.Add(new QuerySection(MemberSlicer.CreateFromList(Measures.Select(m => (IMember)m.Assignable))));
                TryApplySort(result, Measures);
                // Runs after measures are added because it replaces the last row section.
                ApplyMeasureFilter(result);
            }

            AppendScope(result);
            return result;
        }
        
        /// <summary>
        /// Serializes query output to the provided result writer
        /// </summary>
        /// <param name="query">The executed query</param>
        /// <param name="reader">Query output data</param>
        /// <param name="writer">Result writer instance</param>
        protected override void BuildResultCore(Query query, IDataReader reader, IResultWriter writer)
        {
            var columnMap = GetColumnsOrderingMap();
            var visibleelements = GetSortedVisibleQueryElements();
            WriteHeaders(writer, columnMap);
            
            writer.WriteStartValues(false);
            var cnt = reader.FieldCount;
            // Two buffers are used because reordering writes into a separate output array; with no
            // map the values buffer is discarded in favour of ovalues. Each row takes new buffers,
            // as a writer may keep the array it is given.
            while(reader.Read())
            {
                var ovalues = new object[cnt];
                var values = new object[cnt];
                reader.GetValues(ovalues);
                values = ReorderColumns(ovalues, values, columnMap);
                if(IsMaskedResponse)
                    values = MaskValues(values, visibleelements);
                writer.WriteValues(values);
            }
            writer.WriteEndValues(false);
        }
    }
}
