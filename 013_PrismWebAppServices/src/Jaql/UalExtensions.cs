/*
 * Copies panel-grouped jaql elements into a native query: row, column and scope slicer elements go
 * into the matching query lists, while all measures are merged into one member slicer placed in
 * the panel the caller names. The dictionary overload just unpacks the four panels and forwards to
 * the list overload.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace Prism.Web.AppServices.Jaql
{
    /// <summary>
    /// Provides ual related extensions.
    /// </summary>
    public static class UalExtensions
    {
        public static void AddMetadata(this Prism.Libraries.QuestionComposition.Data.Query q, Dictionary<QueryPanels, List<JaqlQueryElementBase>> d, QueryPanels measuresTargetPanel)
        {
            // The dictionary indexer throws KeyNotFoundException if any of the four panel keys is
            // absent, so callers must supply every key, even with an empty list.
            AddMetadata(q,
                d[QueryPanels.rows],
                d[QueryPanels.columns],
                d[QueryPanels.scope],
                d[QueryPanels.measures],
                measuresTargetPanel);
        }

        public static void AddMetadata(this Prism.Libraries.QuestionComposition.Data.Query q,
            List<JaqlQueryElementBase> rows, List<JaqlQueryElementBase> columns,
            List<JaqlQueryElementBase> scope, List<JaqlQueryElementBase> measures,
            QueryPanels measuresTargetPanel)
        {
            // Null or empty panels are skipped; every element must be a JaqlSlicerElement, or the
            // cast throws.
            if (rows != null && rows.Count > 0)
                q.Rows.AddRange(from e in rows select ((JaqlSlicerElement)e).UalElement);

            if (columns != null && columns.Count > 0)
                q.Columns.AddRange(from e in columns select ((JaqlSlicerElement)e).UalElement);

            if (scope != null && scope.Count > 0)
                q.Scope.AddRange(from e in scope select ((JaqlSlicerElement)e).UalElement);

            if (measures != null && measures.Count > 0)
            {
                // Measures are combined, so three measures yield one slicer and one section, not
                // three.
                MemberSlicer msl = MemberSlicer.CreateFromList(from m in measures select ((JaqlMeasureElement)m).UalElement);

                // A target panel other than rows, columns or scope adds nothing.
                switch (measuresTargetPanel)
                {
                    case QueryPanels.rows:
                        q.Rows.Add(new QuerySection(msl));
                        break;
                    case QueryPanels.columns:
                        q.Columns.Add(new QuerySection(msl));
                        break;
                    case QueryPanels.scope:
                        // Scope takes the slicer directly, while rows and columns wrap it in a
                        // QuerySection.
                        q.Scope.Add(msl);
                        break;
                }
            }
        }
    }
}
