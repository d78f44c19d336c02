/*
 * Connection properties for a source with the provider name "Hive". The inherited connection
 * string doubles as the DSN, and an SQL expression and a schema name are stored beside the
 * inherited table name. All of them are serialized as XML attributes. Every constructor hands the
 * fixed provider name to the base class.
 */
#region Using Directives

using Prism.Libraries.QuestionComposition.Data;
using System.Xml.Serialization;

#endregion

namespace Prism.Libraries.QuestionComposition.Databases.Hydra
{
    public class HydraConnectionProperties : ConnectionStringConnectionProperties, ISqlExpressionConnectionProperties, ISchemaConnectionProperties
    {
        /// <summary>
        /// Parameterless constructor for XmlSerializer; connection string, SQL expression, table,
        /// schema and culture all start null.
        /// </summary>
        public HydraConnectionProperties()
            : this(null, null, null, null, null)
        {
        }
        public HydraConnectionProperties(string connectionString, string sqlExpression, System.Globalization.CultureInfo culture)
            : this(connectionString, sqlExpression, string.Empty, string.Empty, culture)
        {
        }
        public HydraConnectionProperties(string connectionString, string sqlExpression, string table, string schema, System.Globalization.CultureInfo culture)
            : base("Hive", connectionString, table, culture)
        {
            this.SqlExpression = sqlExpression;
            this.Schema = schema;
        }
        [XmlAttribute]
        public string SqlExpression { get; set; }
        [XmlAttribute]
        public string Schema { get; set; }
        /// <summary>
        /// A read-only alias of ConnectionString; HydraDatabase passes that same string to
        /// HydraConnection, which treats it as the DSN.
        /// </summary>
        public string Dsn
        {
            get
            {
                return ConnectionString;
            }
        }
    }
}
