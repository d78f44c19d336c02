/*
 * Request to add one column to a named table.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlAddColumn
    {
        String TableName { get; }
        IDataColumn Column { get; }
    }
}
