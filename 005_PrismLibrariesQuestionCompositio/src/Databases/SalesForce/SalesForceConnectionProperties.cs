using System;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Globalization;

namespace Prism.Libraries.QuestionComposition.Databases.SalesForce
{
    /// <summary>
    /// Plain exception type carrying only a message.
    /// </summary>
    public class MsdeException : System.Exception
    {
        public MsdeException() { }
        public MsdeException(string message) : base(message) { }
    }
    

    /// <summary>
    /// Specific properties collection for SalesForce datasource type.
    /// </summary>
    public class SalesForceConnectionProperties : DatabaseConnectionProperties
    {
        #region Constructor and Initialization
        public const string PROVIDER_NAME = "SalesForce";

        /// <summary>
        /// Creates an instance of the SalesForceConnectionProperties class.
        /// </summary>
        public SalesForceConnectionProperties()
        {
            // The provider name is always forced to SalesForce, whatever the caller passes.
            Provider = PROVIDER_NAME;
        }

        /// <summary>
        /// Creates an instance of the SalesForceConnectionProperties class.
        /// </summary>
        /// <param name="provider">A string with a default Database Type.</param>
        /// <param name="server">A string with a default Host for the Server.</param>
        /// <param name="database">A string with a default Database Name on the server.</param>
        ///<param name="accessToken"> The access token. </param>
        public SalesForceConnectionProperties(string provider, string server, string database, string user, string password, CultureInfo culture, string accessToken)
            : base(provider, server, database, user, password, culture)
        {
            // The provider argument goes to the base constructor but is overwritten here, so it
            // never takes effect.
            Provider = PROVIDER_NAME;
            AccessToken = accessToken;
        }

        public const string DEFAULT_VERSION = @"3.0";

        #endregion


        /// <summary>
        /// The access token is serialized as a plain XML attribute, so it ends up in any saved
        /// connection XML.
        /// </summary>
        [XmlAttribute]
        public string AccessToken { get; set; }



    }

}
