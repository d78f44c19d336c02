using System.Globalization;
using System.Xml.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBase
{
    /// <summary>
    /// QuickBase connection properties.
    /// </summary>
    public class QuickBaseConnectionProperties : DatabaseConnectionProperties
    {
        public QuickBaseConnectionProperties()
        {
            Provider = PROVIDER_NAME;
        }
        /// <summary>
        /// The provider is always forced to this value, even when a different one is passed in.
        /// </summary>
        public const string PROVIDER_NAME = "QuickBase";
        
         /// <summary>
        /// Initializes a new instance of the <see cref="QuickBaseConnectionProperties"/> class.
        /// </summary>
        /// <param name="provider">The provider</param>
        /// <param name="server">The server name.</param>
        /// <param name="database">The database name.</param>
        /// <param name="user">The user ID.</param>
        /// <param name="password">The database password.</param>
        /// <param name="culture">The culture representing the culture of the data presenting in the database.</param>
        /// <param name="developerToken">The developer token</param>
        /// <param name="applicationKey">The application key</param>
         public QuickBaseConnectionProperties(string provider, string server, string database, string user, string password, CultureInfo culture, string developerToken, string applicationKey)
            :base(provider, server, database, user, password, culture)
        {
            // Overrides whatever the base constructor stored from the provider argument.
            Provider = PROVIDER_NAME;
            // Open and the constructor pass these two values to Connect, the key first and then
            // the token.
            DeveloperToken = developerToken;
            ApplicationKey = applicationKey;
        }

        /// <summary>
        /// Gets or sets the developer token of the QuickBase provider.
        /// </summary>
        [XmlAttribute()]
        public string DeveloperToken
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the application key of the QuickBase server.
        /// </summary>
        [XmlAttribute()]
        public string ApplicationKey
        {
            get;
            set;
        }
    }
}
