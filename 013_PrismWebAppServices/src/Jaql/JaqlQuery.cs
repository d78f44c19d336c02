using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Web;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data;
using System.IO;
using LanveRel.InformationSourceManager.Documents;
// (namespace Prism.Blue.VELTEVIK is declared nowhere and nothing from it is used) using Prism.Blue.VELTEVIK;
// (namespace Prism.Blue is declared nowhere and nothing from it is used) using Prism.Blue;
// (namespace Prism.Runtime.Base.Logs is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Logs;
using System.Data;
// (namespace Prism.Runtime.Base.Authorization is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Authorization;
// (namespace Prism.Runtime.Base.Requests is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Requests;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Web.AppServices.Jaql
{
    /// <summary>
    ///<para />Represents a jaql query.
    ///<para />
    ///<para />Jaql query should contain the following properties:
    ///1.	metadata
    ///2.	datasource
    ///3.	count
    ///4.	offset
    /// </summary>
    public abstract class JaqlQuery
    {
        private Prism.Libraries.QuestionComposition.Data.Query _query;

        /// <summary>
        /// Creates a native query instance to process the received jaql.
        /// </summary>
        /// <returns>An analytic query to process</returns>
        protected abstract Prism.Libraries.QuestionComposition.Data.Query BeginQueryProcessCore();

        /// <summary>
        /// Writes the results read from the reader to the given <see cref="IResultWriter"/>
        /// according to the received jaql and the query instance
        /// </summary>
        /// <param name="query">The query to process</param>
        protected abstract void BuildResultCore(Prism.Libraries.QuestionComposition.Data.Query query, IDataReader reader, IResultWriter writer);

        /// <summary>
        /// Initializes a new instance of <see cref="JaqlQuery"/> class
        /// </summary>
        /// <param name="dsdoc">The received datasource document</param>
        /// <param name="jaql">The received jaql</param>
        protected JaqlQuery(DataSourceDocument dsdoc, obj jaql, List<JaqlQueryElementBase> scope)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(jaql, "jaql");

            this.Jaql = jaql;
            this.Scope = scope;
            this.Datasource = dsdoc;
            this.IsMaskedResponse = true;
        }

        private void ApplyPaging(Prism.Libraries.QuestionComposition.Data.Query q)
        {
            int? count = Jaql.Get<int?>("count");
            int? offset = Jaql.Get<int?>("offset");

            if (count.HasValue && offset.HasValue)
            {
                _query.PagingInfo = new PagingInfo(count.Value, offset.Value);
            }
            else if (count.HasValue)
            {
                // no offset was provided.
                throw new ArgumentException("'offset' property must be setting when applying 'count' property");
            }
            else if (offset.HasValue)
            {
                // no count was provided.
                throw new ArgumentException("'count' property must be setting when applying 'offset' property");
            }
        }
        protected virtual void AppendScope(Prism.Libraries.QuestionComposition.Data.Query q)
        {
            if (Scope == null)
                return;

            q.Scope.AddRange(
                from e in Scope
                select ((JaqlSlicerElement)e).UalElement);
        }
        public Prism.Libraries.QuestionComposition.Data.Query BeginQueryProcess()
        {
            if (_query != null)
                throw new InvalidOperationException("BeginQueryProcess cannot be called more than once.");

            _query = BeginQueryProcessCore();

            ApplyPaging(_query);

            return _query;
        }

        public void EndQueryProcess(IAnalyticDatabase database, IDbCommand command, IDataReader reader, IResultWriter writer)
        {
            if (_query == null)
                throw new InvalidOperationException("EndQueryProcess cannot be called before BeginQueryProcess was called.");

            writer.Begin();
            BuildResultCore(_query, reader, writer);
            writer.End();

            _query = null;
        }

        /// <summary>
        /// Gets a flag indicating if the query is masked response
        /// </summary>
        public bool IsMaskedResponse
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the data source document to query
        /// </summary>
        public DataSourceDocument Datasource
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the jaql query
        /// </summary>
        public obj Jaql
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the scope of the query
        /// </summary>
        public List<JaqlQueryElementBase> Scope
        {
            get;
            private set;
        }

        protected static IEnumerable<obj> EnumerateMetadata(obj jaql)
        {
            object metadata = jaql["metadata"];
            if (metadata == null)
                return Enumerable.Empty<obj>();

            if (metadata is arr)
                return ((arr)metadata).Cast<obj>();

            return new obj[] { (obj)metadata };
        }

        private static Dictionary<QueryPanels, List<JaqlQueryElementBase>> Panelize(List<JaqlQueryElementBase> metadata)
        {
            Dictionary<QueryPanels, List<JaqlQueryElementBase>> d = new Dictionary<QueryPanels, List<JaqlQueryElementBase>>();

            foreach (JaqlQueryElementBase e in metadata)
            {
                QueryPanels? panel = obj.GetEnum<QueryPanels>(e.JaqlElement["panel"]);

                if (panel == null)
                {
                    if (e is JaqlMeasureElement)
                        panel = QueryPanels.measures;
                    else
                        panel = QueryPanels.rows;
                }

                Prism.Runtime.Base.Tools.Collections.AddToInnerList<JaqlQueryElementBase, QueryPanels>(d, e, panel.Value);
            }

            return d;
        }

        private static JaqlQuery CreateQueryInstance(DataSourceDocument dsdoc, obj jaql, Dictionary<QueryPanels, List<JaqlQueryElementBase>> panels)
        {
            List<JaqlQueryElementBase> rows;
            List<JaqlQueryElementBase> columns;
            List<JaqlQueryElementBase> scope;
            List<JaqlQueryElementBase> measures;

            bool containsRows = panels.TryGetValue(QueryPanels.rows, out rows) && rows.Count > 0;
            bool containsColumns = panels.TryGetValue(QueryPanels.columns, out columns) && columns.Count > 0;
            bool containsScope = panels.TryGetValue(QueryPanels.scope, out scope) && scope.Count > 0;
            bool containsMeasures = panels.TryGetValue(QueryPanels.measures, out measures) && measures.Count > 0;

            if (containsRows
                && containsColumns
                && containsMeasures)
                return new JaqlPivotQuery(dsdoc, jaql,  rows, columns, measures, scope);

            // m r c
            // x o o m
            if (!containsRows
                && !containsColumns
                && containsMeasures)
                return new JaqlMeasuresQuery(dsdoc, jaql, measures, scope);

            // m r c
            // o x o r
            if (!containsMeasures
                && !containsColumns
                && containsRows)
                return new JaqlTableQuery(dsdoc, jaql, rows, scope);

            // m r c
            // o o x c
            if (!containsMeasures
                && !containsRows
                && containsColumns)
                return new JaqlTableQuery(dsdoc, jaql, columns, scope);

            // m r c
            // x x o t
            if (!containsColumns
                && containsRows
                && containsMeasures)
                return new JaqlTablePlusQuery(dsdoc, jaql, rows, measures, scope);

            // m r c
            // x o x t
            if (!containsRows
                && containsColumns
                && containsMeasures)
                return new JaqlTablePlusQuery(dsdoc, jaql, columns, measures, scope);

            throw new NotImplementedException("unsupported incomming jaql, no matching query");
        }

        public static JaqlQuery Create(obj jaql)
        {
            string dsname = jaql.GetString("datasource");

            if (string.IsNullOrEmpty(dsname))
                throw new DynamicUalException(400, "datasource argument was not specified");

            DataSourceDocument dsdoc = DynamicDatasourceSearch.GetDatasourceDocument(dsname);

            if (dsdoc == null)
                throw new DynamicUalException(404, "datasource not found.");

            string sql = jaql.GetString("sql");

            if (!string.IsNullOrEmpty(sql))
                return new SqlQuery(dsdoc, jaql, sql);

            bool? masked = jaql.Get<bool?>("isMaskedResponse");

            obj[] ama = EnumerateMetadata(jaql).ToArray();

            if (ama == null || ama.Length == 0)
                throw new DynamicUalException(400, "metadata undefined.");

            JaqlQuery query = null;

            try
            {
                int index = 0;

                List<JaqlQueryElementBase> dta = new List<JaqlQueryElementBase>();

                foreach (obj m in ama)
                {
                    QueryPanels? ps = obj.GetEnum<QueryPanels>(m["panel"]);
                    UalContext uc = new UalContext(dsdoc);

                    if (ps == QueryPanels.scope && ps is QueryPanels)
                        dta.Add(JaqlQueryElementBase.Create(m, -1, uc));
                    else
                        dta.Add(JaqlQueryElementBase.Create(m, index++, uc));
                }

                query = CreateQueryInstance(dsdoc, jaql, Panelize(dta));

                if (masked.HasValue)
                    query.IsMaskedResponse = masked.Value;
            }
            catch (Exception ex)
            {
                throw new DynamicUalException(400, "bad query syntax. " + ex.Message);
            }

            return query;
        }
    }

    public class SqlQuery
        : JaqlQuery
    {
        internal SqlQuery(DataSourceDocument dsdoc, obj jaql, string sql)
            : base(dsdoc, jaql, null)
        {
            Sql = sql;
        }

        public string Sql { get; private set; }

        protected override Prism.Libraries.QuestionComposition.Data.Query BeginQueryProcessCore()
        {
            return new Prism.Libraries.QuestionComposition.Data.Query(Datasource.DataSource);
        }

        protected override void BuildResultCore(Prism.Libraries.QuestionComposition.Data.Query query, IDataReader reader, IResultWriter writer)
        {
            writer.WriteStartValues(false);

            int fc = reader.FieldCount;

            while (reader.Read())
            {
                object[] values = new object[fc];
                reader.GetValues(values);
                writer.WriteValues(values);
            }

            writer.WriteEndValues(false);
        }
    }
}
