/*
 * Describes an index on a named table: its name, its clustered and unique flags, and the columns
 * it covers.
 */
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface ITableIndex: IDictionaryElement
    {
        string Name { get; }
        string TableName { get; }
        bool IsClustered { get; set; }
        bool IsUnique { get; set; }
        IDataColumnDictionary Columns { get; }
    }
}
