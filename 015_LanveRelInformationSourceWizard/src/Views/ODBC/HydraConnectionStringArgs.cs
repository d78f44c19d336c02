/*
 * Holds an ODBC DSN name and builds an ODBC connection string from a DSN with
 * OdbcConnectionStringBuilder.
 */
using System.Data.OleDb;
using System.Data.Odbc;


namespace LanveRel.InformationSourceWizard.Views.ODBC
{
    public class HydraConnectionStringArgs
    {
        private string _dsn;
        private string _connectionString;
        public HydraConnectionStringArgs(string dsn)
        {            
            this.Dsn = dsn;
        }
        public string Dsn
        {
            get { return this._dsn; }
            set { this._dsn = value; }
        }
        /// <summary>
        /// A null or empty DSN leaves the builder untouched, so its empty connection string is
        /// returned; otherwise the string names only that DSN.
        /// </summary>
        public static string GetConnectionString(string dsn)
        {            
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            if(!string.IsNullOrEmpty(dsn))
            {
                builder.Dsn = dsn;
            }
            return builder.ConnectionString;
        }

        private string GetConnectionStringFromDsn()
        {
            return GetConnectionString(this._dsn);
        }
    }
}
