/*
 * Holds the connection settings for a spreadsheet source, registered under
 * GSpreadsheetDatabase.PROVIDER. These are the credentials, the culture, the document (Database)
 * and the sheet (Table). All of them serialize as XML attributes except FirstRowAsColumnNames,
 * which is an element.
 */
using System.Globalization;
using System.Xml.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets
{
    public class GSpreadsheetConnectionProperties : ConnectionProperties, ITableConnectionProperties
    {
        /// <summary>
        /// XmlSerializer needs a parameterless constructor; every string value starts null here.
        /// </summary>
        public GSpreadsheetConnectionProperties()
            : this(null, null, null, null, null)
        {
        }

        public GSpreadsheetConnectionProperties(string email, string password)
            : this(email, password, null, null, null)
        {
        }

        public GSpreadsheetConnectionProperties(string email, string password, CultureInfo culture, string table, string dataBase)
            : base(GSpreadsheetDatabase.PROVIDER, culture)
        {
            Email = email;
            Password = password;
            Culture = culture;
            Table = table;
            Database = dataBase;
        }

        [XmlAttribute]
        public string Table
        {
            get;
            set;
        }

        [XmlAttribute]
        public string Database
        {
            get;
            set;
        }

        [XmlAttribute]
        public string Email
        {
            get;
            set;
        }

        [XmlAttribute]
        public string Password
        {
            get;
            set;
        }

        /// <summary>
        /// No constructor sets this, so it is false unless assigned or deserialized.
        /// </summary>
        [XmlElement]
        public bool FirstRowAsColumnNames { get; set; }
    }
}
