using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Analytics
{
    /// <summary>
    /// Connection properties of a Google Analytics source: the signing-in account, the API key
    /// and authorization code, the profiles read and the date range.
    /// </summary>
    public class GAnalyticsConnectionProperties : ConnectionProperties
    {
        public const string PROVIDER_NAME = Prism.Libraries.QuestionComposition.UalClient.DatabaseManager.PROVIDER_GOOGLE_ANALYTICS;

        public GAnalyticsConnectionProperties()
            : this(null, null, null, null, null)
        {
        }

        public GAnalyticsConnectionProperties(string email, string password, string apiKey, string authCode, CultureInfo culture)
            : base(PROVIDER_NAME, culture)
        {
            Email = email;
            Password = password;
            ApiKey = apiKey;
            AuthCode = authCode;
        }

        [XmlAttribute]
        public string Email { get; set; }

        [XmlAttribute]
        public string Password { get; set; }

        [XmlAttribute]
        public string ApiKey { get; set; }

        [XmlAttribute]
        public string AuthCode { get; set; }

        public string[] ProfileIDs { get; set; }

        /// <summary>Display names of the profiles, paired by index with ProfileIDs.</summary>
        public string[] ProfileNames { get; set; }

        [XmlAttribute]
        public DateTime StartDate { get; set; }

        [XmlAttribute]
        public DateTime EndDate { get; set; }
    }
}
