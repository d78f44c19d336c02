/*
 * Connection settings for the PostgreSQL provider that add an SSL flag, serialized as an XML
 * attribute, to the inherited properties.
 */
using System.Xml.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL
{
    public class NpgsqlConnectionProperties : DatabaseConnectionProperties
    {
        [XmlAttribute]
        public bool SSlEnable { get; set; }

        /// <summary>
        /// Parameterless constructor, which XmlSerializer requires. It fixes Provider to
        /// PROVIDER_NAME.
        /// </summary>
        public NpgsqlConnectionProperties()
        {
            Provider = PROVIDER_NAME;
        }

        public NpgsqlConnectionProperties(string provider, string server, string database, string user, string password, bool sslEnable, System.Globalization.CultureInfo culture)
            : base(provider, server, database, user, password, culture)
        {
            // Provider takes the argument, so it need not equal PROVIDER_NAME.
            Provider = provider;
            SSlEnable = sslEnable;
        }        

        public const string PROVIDER_NAME = "PostgreSQL";
    }
}
