/*
 * Request to update a table, given here only by its name.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlUpdate
    {
        String TableName { get; }
    }
}
