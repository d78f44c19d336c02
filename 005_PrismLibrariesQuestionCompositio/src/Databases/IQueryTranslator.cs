/*
 * Translates a Query into command text and an array of parameters. GetReader then builds a row
 * reader over the ADO.NET results and takes the same query and parameters back.
 */
using System.Data;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.UAS.Providers;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IQueryTranslator {
        string Translate(Query query, out object[] parameters);
        IQueryRowReader GetReader(IDataReader dataReader, Query query, object[] parameters);
        IDbConnection Connection { get; set; }
    }
}
