// Stand-in for VistaDB 4 (namespaces VistaDB and VistaDB.DDA): direct data access used to pack
// (compact) a database file, handing on to SQLite's VACUUM.
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using VistaDB.Provider;

namespace VistaDB
{
    /// <summary>
    /// Progress of a long operation such as packing.
    /// </summary>
    public interface IVistaDBOperationCallbackInformation
    {
        string Operation { get; }

        int Progress { get; }
    }

    public delegate void OperationCallbackDelegate(IVistaDBOperationCallbackInformation operationInfo);
}

namespace VistaDB.DDA
{
    public interface IVistaDBDDA : IDisposable
    {
        /// <summary>
        /// Compacts the database file: frees unused space and drops deleted rows. The file must
        /// exist and no other connection may hold it.
        /// </summary>
        void PackDatabase(string fileName, string encryptionPhrase, bool isolatedStorage, OperationCallbackDelegate operationCallback);
    }

    public interface IVistaDBDDAConnections
    {
        IVistaDBDDA OpenDDA();
    }

    public static class VistaDBEngine
    {
        private static readonly IVistaDBDDAConnections _connections = new DDAConnections();

        public static IVistaDBDDAConnections Connections
        {
            get { return _connections; }
        }

        private sealed class DDAConnections : IVistaDBDDAConnections
        {
            public IVistaDBDDA OpenDDA()
            {
                return new DDA();
            }
        }

        private sealed class OperationProgress : IVistaDBOperationCallbackInformation
        {
            public OperationProgress(string operation, int progress)
            {
                Operation = operation;
                Progress = progress;
            }

            public string Operation { get; private set; }

            public int Progress { get; private set; }
        }

        private sealed class DDA : IVistaDBDDA
        {
            /// <summary>
            /// Ignores encryptionPhrase and isolatedStorage and runs SQLite's VACUUM on the file,
            /// reporting only 0 and 100 to the callback, unlike VistaDB's pack, which uses the
            /// phrase and reports its real progress.
            /// </summary>
            public void PackDatabase(string fileName, string encryptionPhrase, bool isolatedStorage, OperationCallbackDelegate operationCallback)
            {
                if (!File.Exists(fileName))
                {
                    throw new FileNotFoundException("Database file not found.", fileName);
                }
                if (operationCallback != null)
                {
                    operationCallback(new OperationProgress("Pack", 0));
                }

                VistaDBConnection.EnsureProvider();
                var builder = new SqliteConnectionStringBuilder { DataSource = fileName, Mode = SqliteOpenMode.ReadWrite, Pooling = false };
                using (var connection = new SqliteConnection(builder.ToString()))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "VACUUM";
                        command.ExecuteNonQuery();
                    }
                }

                if (operationCallback != null)
                {
                    operationCallback(new OperationProgress("Pack", 100));
                }
            }

            public void Dispose()
            {
            }
        }
    }
}
