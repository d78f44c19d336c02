/*
 * Stores a connection string and a table name on top of the provider and culture kept by
 * ConnectionProperties, and marks both as XML attributes so XmlSerializer writes and reads them.
 * Every constructor chains down to the four-argument one.
 */
#region using directives
using System.Xml.Serialization;
#endregion

namespace Prism.Libraries.QuestionComposition.Databases
{
	public class ConnectionStringConnectionProperties:ConnectionProperties,ITableConnectionProperties,IConnectionStringConnectionProperties
	{
		/// <summary>
		/// XmlSerializer needs this parameterless constructor; it sets an empty provider, a null
		/// culture and an empty connection string and table.
		/// </summary>
		public ConnectionStringConnectionProperties()
			:	this(string.Empty, (System.Globalization.CultureInfo)null)
		{
		}

		public ConnectionStringConnectionProperties(string provider, System.Globalization.CultureInfo culture)
			:	this(provider, string.Empty, string.Empty, culture)
		{
		}

		public ConnectionStringConnectionProperties(string provider, string connectionString, string table, System.Globalization.CultureInfo culture)
			:	base(provider, culture)
		{
			this.Table = table;
			this.ConnectionString = connectionString;
		}
		
		
		[XmlAttribute]
		public string ConnectionString { get; set; }
		[XmlAttribute]
		public string Table { get; set; }
	}
}
