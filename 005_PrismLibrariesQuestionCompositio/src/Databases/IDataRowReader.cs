/*
 * Reads query results forward: MoveNext advances to the next row. The current row is exposed as a
 * tuple, a single value or an array of values, alongside the database, the query and the
 * dimensions behind it.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface IDataRowReader : IDisposable
    {
        void Close();
        bool MoveNext();
        IAnalyticDatabase Database { get; }
        Query Query { get; }
        DimensionReadOnlyCollection Dimensions { get; }
        ITuple AsTuple { get; }
        object Value { get; }
        object[] Values { get; }
        bool HasRows { get; }
    }
}
