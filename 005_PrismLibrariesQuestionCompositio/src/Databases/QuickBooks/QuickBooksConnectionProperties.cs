using System.Globalization;
using System.Xml.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks
{
    /// <summary>
    /// Connection properties of a QuickBooks company file, with the qbXML version to talk to it.
    /// </summary>
    public class QuickBooksConnectionProperties : DatabaseConnectionProperties
    {
        public QuickBooksConnectionProperties()
            : base()
        {
            Provider = Prism.Libraries.QuestionComposition.UalClient.DatabaseManager.PROVIDER_QUICKBOOKS;
        }

        public QuickBooksConnectionProperties(string provider, string server, string database, string user, string password, CultureInfo culture, string versionXml)
            : base(provider, server, database, user, password, culture)
        {
            VersionXml = versionXml;
        }

        [XmlAttribute]
        public string VersionXml { get; set; }
    }
}
