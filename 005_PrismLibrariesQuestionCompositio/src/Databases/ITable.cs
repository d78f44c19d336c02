/*
 * Declares a table with a name, columns, a row enumerator and indexes. It can also build an
 * ADO.NET DataTable that describes its schema.
 */
using System;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface ITable : IDisposable {
        DataTable CreateSchemaDataTable();
        string Name { get; set; }
        IDataColumnDictionary DataColumns { get; }
        IDataRowEnumerator DataRows { get; }
        ITableIndexDictionary Indexes { get; }
    }
}
