using System.Data.Odbc;

namespace LanveRel.InformationSourceWizard.Views.ODBC
{
    /// <summary>
    /// What the ODBC connection-string control starts with: the connectivity mode and the text for
    /// that mode (a DSN name, or a full DSN-less connection string).
    /// </summary>
    public class OdbcConnectionStringArgs
    {
        public enum ConnectivityType
        {
            None,
            Dsn,
            DsnLess
        }

        public OdbcConnectionStringArgs(ConnectivityType connectivityMode, string connectivityStringByMode)
        {
            this.ConnectivityMode = connectivityMode;
            this.ConnectivityStringByMode = connectivityStringByMode;
        }

        public ConnectivityType ConnectivityMode { get; set; }

        public string ConnectivityStringByMode { get; set; }

        /// <summary>
        /// A null or empty DSN gives an empty string; otherwise "Dsn=&lt;name&gt;".
        /// </summary>
        public static string GetConnectionString(string dsn)
        {
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            if (!string.IsNullOrEmpty(dsn))
            {
                builder.Dsn = dsn;
            }
            return builder.ConnectionString;
        }
    }
}
