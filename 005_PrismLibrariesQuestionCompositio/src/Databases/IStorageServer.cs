/*
 * Extends a database server with creating, dropping and checking databases, and opening one as a
 * storage database.
 */
namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IStorageServer: IDatabaseServer {
        void CreateDatabase(string name);
        void DropDatabase(string name);
        bool DatabaseExists(string name);
        IStorageDatabase GetStorageDatabase(string name);
    }
}
