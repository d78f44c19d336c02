/*
 * Holds a database's table schemas keyed by string, plus the links between tables.
 */
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IDatabaseSchema {
        Dictionary<string, ITableSchema> Tables { get; }
        List<IDataLink> Links { get; } 
    }
}
