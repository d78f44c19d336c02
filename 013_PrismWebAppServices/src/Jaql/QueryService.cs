using System;
using Prism.Libraries.QuestionComposition.Data;
using System.Data;
using Prism.Libraries.QuestionComposition.UalClient;
using System.IO;
using Prism.Libraries.QuestionComposition.Databases;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Abacus;
using RenneTia.Shared.AbacusADO;
using AbacusADO;
using RenneTia.Shared.WCF;
using RenneTia.Shared.Interfaces;

namespace Prism.Web.AppServices.Jaql
{
    ///<summary>Performs querying operations</summary>
    public static class QueryService
    {
        ///<summary>Executes jaql query</summary>
        ///<param name="query">Query to execute</param>
        ///<param name="writer">Result writer</param>
        public static void ExecuteJaql(JaqlQuery query, IResultWriter writer)
        {
            var q = query.BeginQueryProcess();
            if (query is SqlQuery)
            {
                // Only SQL previews use offset and count; a missing count means almost no limit,
                // kept just under int.MaxValue.
                var offset = query.Jaql.Get<int?>("offset") ?? 0;
                var count = query.Jaql.Get<int?>("count") ?? int.MaxValue - 7;
                // The SQL path passes no database or command to EndQueryProcess, only the reader.
                ExecuteSQL(query.Datasource, (query as SqlQuery).Sql, offset, count,
                    reader => query.EndQueryProcess(null, null, reader, writer));
            }
            else
                ExecuteReader(q, (executedquery, database, command, reader) => query.EndQueryProcess(database, command, reader, writer));
        }

        ///<summary>Executes query and passes its reader to the callback</summary>
        ///<param name="q">Query to execute</param>
        ///<param name="body">Reader body callback</param>
        public static void ExecuteReader(Query q, Action<Query, IAnalyticDatabase, IDbCommand, IDataReader> body)
        {
            try
            {
                // The database, command and reader are disposed in reverse order of creation after
                // the callback returns, so the callback must not keep the reader.
                // A local source runs on its store (as QueryBatch runs it), not on the provider of its connection.
                using (var database = (IAnalyticDatabase)DatabaseManager.GetDatabase(q.DataSource.AnalyticDatabase.ConnectionProperties))
                {
                    database.OpenConnection();
                    // Prepared only after the connection is open and before the native query text
                    // is generated.
                    q.PrepareForExecution();
                    using (var cmd = database.UnderlyingConnection.CreateCommand())
                    {
                        cmd.CommandText = q.GetNativeQueryString(false, database);
                        using (var reader = cmd.ExecuteReader())
                            body(q, database, cmd, reader);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        ///<summary>Executed SQL against analytic dsource</summary>
        ///<param name="dsource">Datasource</param>
        ///<param name="sql">SQL to execute</param>
        ///<param name="offset">Result offset</param>
        ///<param name="count">Result count</param>
        ///<param name="body">Reader body callback</param>
        public static void ExecuteSQL(DataSourceDocument dsource, string sql, int offset, int count, Action<IDataReader> body)
        {
            try
            {
                // The preview runs through a service client for the data source's cloud ID; the
                // stream and reader stay open only while the callback runs.
                using (var conn = dsource.CreateClient<IQueryService>())
                {
                    using (Stream s = conn.Service.GetQueryPreview(dsource.AbacusData.Cloud.ID, sql, offset, count))
                    {
                        using (var reader = new AbacusDataReader(new StreamReader(s)))
                            body(reader);
                    }
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
