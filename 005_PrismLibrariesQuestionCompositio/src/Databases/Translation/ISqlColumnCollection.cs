/*
 * Read-only column collection that can be read by position or by key, with a call that groups its
 * columns by dimension.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{   
    public interface ISqlColumnCollection
    {
        bool Contains(ISqlColumn column);
        bool Contains(string columnKey);
        int IndexOf(ISqlColumn column);
        int IndexOf(string columnKey);
        ISqlColumn this[int index] { get; }
        ISqlColumn this[string columnKey] { get; }
        int Count { get; }

        Dictionary<IDimension, ISqlColumnCollection> DimensionToColumns();
    }
}
