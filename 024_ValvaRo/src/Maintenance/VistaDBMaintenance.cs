using System.IO;
using VistaDB;
using VistaDB.DDA;

namespace ValvaRo.Maintenance
{
    /// <summary>
    /// Base class for database maintenance operations
    /// </summary>
    public abstract class MaintenanceBase
    {
        /// <summary>
        /// Pack database operration
        /// </summary>
        protected abstract void PackDb();
    }

    /// <summary>
    /// Maintenance routine for VistaDB database 
    /// </summary>
    public class VistaDbMaintenance : MaintenanceBase
    {
        private string _connectionString;
        private string _filePath;
        private string _encryption;
        private OperationCallbackDelegate _operationCallback;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public VistaDbMaintenance()
        {
        }

        /// <summary>
        /// The connection string is stored but is never used by the packing code.
        /// </summary>
        public VistaDbMaintenance(string connectionString, string filePath, string encryption)
        {
            ConnectionString = connectionString;
            FilePath = filePath;
            Encryption = encryption;
        }

        public string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// Passed to VistaDB as the encryption phrase. A null value is handed to the engine
        /// unchanged.
        /// </summary>
        public string Encryption
        {
            get { return _encryption; }
            set { _encryption = value; }
        }

        /// <summary>
        /// Optional. It is passed through to VistaDB for progress notification during a long pack.
        /// </summary>
        public OperationCallbackDelegate OperationCallback
        {
            get { return _operationCallback; }
            set { _operationCallback = value; }
        }

        protected override void PackDb()
        {
            // Packing without settings does nothing, so calling it on a default-constructed
            // instance has no effect.
            if (string.IsNullOrWhiteSpace(ConnectionString) || string.IsNullOrWhiteSpace(FilePath))
                return;

            PackDb(ConnectionString, FilePath, Encryption, OperationCallback);
        }

        public void PackDb(string connectionString, string filePath, string encryption,
            OperationCallbackDelegate operationCallback)
        {
            PackDatabase(connectionString, filePath, encryption, operationCallback);
        }

        /// <summary>
        /// Compresses and truncates a database.
        /// Shrinks the database, removes all the unused space, improves efficiency and eliminates deleted records.
        /// </summary>
        /// <param name="connectionString">Database connection string.</param>
        /// <param name="filePath">Path to the database file.</param>
        /// <param name="encryption">Database encryption string.</param>
        /// <param name="operationCallback">Callback for notification during long run task.</param>
        public static void PackDatabase(string connectionString, string filePath, string encryption,
            OperationCallbackDelegate operationCallback)
        {
            // Packing works directly on the file, so it needs exclusive access to it; other open
            // connections to the database make the operation fail.
            IVistaDBDDA dda = VistaDBEngine.Connections.OpenDDA();
            // The third argument is passed as false. The engine's own meaning for it applies.
            dda.PackDatabase(filePath, encryption, false, operationCallback);
        }
    }
}
