/*
 * Row reader over stored data: Read moves to the next row, values can be read by column name or by
 * index, and the schema and current row are exposed.
 */
using Prism.Libraries.QuestionComposition.Databases;

namespace Prism.Libraries.QuestionComposition.UalClient.Storage
{
    public interface IStoreReader : IStorable
    {
        bool Read();
        object GetValue(string columnName);
        object GetValue(int columnIndex);
        ITableSchema Schema { get; }
        IDataRow Row { get; }
    }
}
