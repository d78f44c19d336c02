/*
 * Represents a server that lists its database names and opens a database by name.
 */
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IDatabaseServer {
        IDatabase GetDatabase(string databaseName);
        List<string> GetDatabaseNames();
        string ServerName { get; }
        string UserName { get; }
    }
}
