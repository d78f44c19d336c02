/*
 * Describes a local table that caches one query's result for a parent data source, and lets
 * callers check, create or delete it.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.LocalData
{
    public interface IDataSourceCahcedTableManifest
    {
        DataSource ParentDataSource { get; }
        IQuery Query { get; }
        bool TableExits { get; }
        void CreatePhysicalTable();
        void DeletePhysicalTable();
    }
}
