using System;
using System.Globalization;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords
{
    /// <summary>
    /// Connection properties of a Google AdWords source: the account that signs in, the client
    /// accounts whose reports are read, the date range and the report schema.
    /// </summary>
    public class AdwordsConnectionProperties : ConnectionProperties
    {
        public AdwordsConnectionProperties()
            : this(null, null, null)
        {
        }

        public AdwordsConnectionProperties(string email, string password, CultureInfo culture)
            : base(Prism.Libraries.QuestionComposition.UalClient.DatabaseManager.PROVIDER_GOOGLE_ADWORDS, culture)
        {
            Email = email;
            Password = password;
            CrossClient = true;
        }

        [XmlAttribute]
        public string Email { get; set; }

        [XmlAttribute]
        public string Password { get; set; }

        [XmlAttribute]
        public string DeveloperToken { get; set; }

        /// <summary>
        /// Reports run across the client accounts of a manager account.
        /// </summary>
        [XmlAttribute]
        public bool CrossClient { get; set; }

        public string[] ClientEmails { get; set; }

        [XmlAttribute]
        public DateTime StartDate { get; set; }

        [XmlAttribute]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// The report definition: report_type and aggregation_type attributes and field elements.
        /// </summary>
        public XElement Schema { get; set; }

        /// <summary>
        /// Properties saved before client accounts were kept have none: the signing-in account is
        /// then the only client.
        /// </summary>
        public void FixEmailPassworCompetablity()
        {
            if (ClientEmails == null || ClientEmails.Length == 0)
            {
                ClientEmails = new string[] { Email };
            }
        }
    }
}
