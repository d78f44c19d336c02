/*
 * Abstract source behind EmbeddedDatabase that supplies a StorageDatabase and reports install
 * state, running state and connection details.
 */
using Prism.Libraries.QuestionComposition.Databases;

namespace Prism.Libraries.QuestionComposition.EmbeddedDatabase
{
    internal abstract class LocalDatabase
    {
        public abstract StorageDatabase GetStorageDatabase();
        public abstract bool IsInstalled { get; }
        public abstract bool IsRunning { get; }
        public abstract string ServerName { get; }
        public abstract string Database { get; }
        public abstract string UserName { get; }
        public abstract string Password { get; }
    }
}
