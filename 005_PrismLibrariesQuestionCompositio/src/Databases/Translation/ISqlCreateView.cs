/*
 * Request to create a view from a query table, either temporary or not.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlCreateView
    {
        String TableName { get; }
        ISqlTable SqlTable { get; }
        Boolean Temporary { get; }
    }
}
