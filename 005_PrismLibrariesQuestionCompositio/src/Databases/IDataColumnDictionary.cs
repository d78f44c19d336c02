/*
 * Adds lookup by column name, membership tests, position lookup by name or by instance, and
 * in-place replacement of a column to the column container. It can also be enumerated as
 * DataColumn objects.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IDataColumnDictionary: IDataColumnContainer, ISerializableEnumerator, IEnumerable<DataColumn> {
        bool Contains(string columnName);
        bool Contains(IDataColumn column);
        int IndexOf(string columnName);
        int IndexOf(IDataColumn column);
        IDataColumn this[string columnName] { get; }
        void Replace(IDataColumn oldColumn, IDataColumn newColoumn);
    }
}
