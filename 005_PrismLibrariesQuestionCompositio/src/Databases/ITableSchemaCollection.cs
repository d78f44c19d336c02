using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases {
    /// <summary>
    /// Table schemas in order, as joined to one schema by <see cref="ITableJoin"/>.
    /// </summary>
    public interface ITableSchemaCollection : IEnumerable<ITableSchema> {
        int Count { get; }
        ITableSchema this[int index] { get; }
    }
}
