/*
 * Connection settings for the Zendesk provider. Both constructors set Provider to Zendesk,
 * ignoring the provider argument, and the second also copies server into Location, which
 * XmlSerializer writes as an attribute.
 */
using System.Xml.Serialization;
using System.Globalization;
using ZendeskApi_v2;

namespace Prism.Libraries.QuestionComposition.Databases.Zendesk
{
    public class ZendeskConnectionProperties : DatabaseConnectionProperties
    {
        public const string PROVIDER_NAME = "Zendesk";
        
        public ZendeskConnectionProperties() : base() 
        {
            Provider = PROVIDER_NAME;
        }

        public ZendeskConnectionProperties(string provider, string server, string database, string user, string password,CultureInfo culture)
            : base(provider, server, database, user, password, culture) 
        {
            Provider = PROVIDER_NAME;
            Location = server;
        }

        [XmlAttribute]
        public string Location { get; set; }
    }

}
