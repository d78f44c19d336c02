/*
 * Connection properties for OLE DB sources. The base receives the provider name "OleDb" together
 * with the connection string, table and culture, and this class adds an SQL expression serialized
 * as an XML attribute.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Oledb
{
    using System.Xml.Serialization;

    public class OleDbConnectionProperties : ConnectionStringConnectionProperties, ISqlExpressionConnectionProperties
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; here every value starts as null.
        /// </summary>
        public OleDbConnectionProperties() :
            this(null, null, null, null)
        {
        }

        /// <summary>
        /// Without a table argument, the table is an empty string.
        /// </summary>
        public OleDbConnectionProperties(string connectionString, string sqlExpression,
            System.Globalization.CultureInfo culture) :
                this(connectionString, sqlExpression, string.Empty, culture)
        {
        }

        public OleDbConnectionProperties(string connectionString, string sqlExpression, string table,
            System.Globalization.CultureInfo culture)
            : base("OleDb", connectionString, table, culture)
        {
            this.SqlExpression = sqlExpression;
        }

        [XmlAttribute]
        public string SqlExpression { get; set; }
    }
}
