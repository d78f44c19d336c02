/*
 * Forward-only cursor over query results: MoveNext advances one row, GetValues returns that row's
 * fields, and Close ends reading.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface IResultIterator
    {
        Boolean MoveNext();
        Object[] GetValues();
        int FieldCount { get; }
        Boolean HasRows { get; }
        void Close();

    }
}
