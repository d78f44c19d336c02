/*
 * Connection settings for an ODBC source: a connection string, an optional table and a culture are
 * handed to ConnectionStringConnectionProperties under the "ODBC" tag, plus the SQL expression to
 * run.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Odbc
{
    using System.Globalization;
    using System.Xml.Serialization;
    using Prism.Runtime.Common;

    /// <summary>
    /// Stores the connection information for an ODBC data source.
    /// </summary>
    public class OdbcConnectionProperties: ConnectionStringConnectionProperties, ISqlExpressionConnectionProperties
    {
        #region Constructors (3)

        /// <summary>
        /// Parameterless form for XML serialization; every value starts null, including
        /// SqlExpression.
        /// </summary>
        public OdbcConnectionProperties()
            : this(null, null, null, null)
        {}

        public OdbcConnectionProperties(string connectionString, string sqlExpression, CultureInfo culture)
            : this(connectionString, sqlExpression, string.Empty, culture)
        {
        }

        public OdbcConnectionProperties(string connectionString, string sqlExpression, string table, CultureInfo culture)
            : base("ODBC", connectionString, table, culture)
        {
            SqlExpression = sqlExpression;
        }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// The sql query to run against the connection.
        /// </summary>
        [XmlAttribute]
        public string SqlExpression { get; set; }
        #endregion Properties
    }
}
