/*
 * Represents one VistaDB log file: the constructor fixes its absolute path and connection string.
 * Every later call reuses that string to open plain ADO.NET or Entity Framework connections, to
 * run the stored schema script and to read the schema back.
 */
using System.Data;
using System.Data.Common;
using System.IO;
using System.Runtime.CompilerServices;
using VistaDB.Provider;
using System.Data.EntityClient;

namespace Prism.Runtime.Base.Logger
{
    public class VistaDBFileDB : FileDB
    {
        public string CreateSchemaScript { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal VistaDBFileDB(string fileDBPath, string createSchemaScript)
        {
            FileDBInfo = new FileInfo(fileDBPath);
            // FullName makes the path absolute, and the quotes keep spaces or semicolons in it
            // from splitting the connection string.
            ConnectionString = string.Format("Data Source=\"{0}\";",
                                             FileDBInfo.FullName);
            CreateSchemaScript = createSchemaScript;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IDbConnection GetAdoConnection()
        {
            var connection = new VistaDBConnection(ConnectionString);
            return connection;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DbConnection GetDbConnection()
        {
            var builder = new EntityConnectionStringBuilder();
            builder.Provider = "System.Data.VistaDB";
            builder.ProviderConnectionString = ConnectionString;
            // The * makes Entity Framework search the loaded assemblies for the embedded
            // LogEntryModel csdl, ssdl and msl resources.
            builder.Metadata = string.Format("res://{0}/LogEntryModel.csdl|res://{0}/LogEntryModel.ssdl|res://{0}/LogEntryModel.msl", "*");
            var connectionString = builder.ToString();
            var connection = new EntityConnection(connectionString);
            return connection;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void CreateSchema()
        {
            using (var connection = GetAdoConnection())
            {
                var command = connection.CreateCommand();
                command.CommandText = CreateSchemaScript;
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DataTable GetSchema()
        {
            DataTable schemaTable;
            using (var connection = GetAdoConnection())
            {
                connection.Open();
                // The cast is needed because IDbConnection has no GetSchema; it holds because
                // GetAdoConnection returns a VistaDBConnection. The DataTable stays usable after
                // the connection is disposed.
                schemaTable = ((VistaDBConnection)connection).GetSchema();
            }
            return schemaTable;
        }

    }
}
