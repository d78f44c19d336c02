/*
 * Holds the LDAP path, user, password and domain that configure the Active Directory user
 * provider, and converts those settings to and from JSON text with Newtonsoft.Json. FromJson
 * builds a new instance from the text rather than filling the current one, so callers must use the
 * returned object. ProviderType reports ActiveDirectory, so code holding only an IPasConfiguration
 * can tell which provider the settings belong to.
 */
using Newtonsoft.Json;

// ReSharper disable CheckNamespace
namespace Prism.PAS.ActiveDirectory
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// OptOut serializes every public readable member unless it is marked otherwise, so the
    /// get-only ProviderType is written to the JSON along with the four LDAP properties.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ADProviderConfiguration : IPasConfiguration
    {
        #region Private vars
        
        private string _ldapPath;
        private string _ldapUser;
        private string _ldapPassword;
        private string _ldapDomain;

        #endregion
        #region Public Vars

        /// <summary>
        /// NullValueHandling.Ignore leaves the property out of the JSON when its value is null, so
        /// a missing key and a null value read back the same way.
        /// </summary>
        [JsonProperty(PropertyName = "LDAPPath", NullValueHandling = NullValueHandling.Ignore)]
        public string LDAPPath
        {
           get
           {
               return _ldapPath;
           }
            set
           {
               _ldapPath = value;
           } 
        }

        [JsonProperty(PropertyName = "LDAPUser", NullValueHandling = NullValueHandling.Ignore)]
        public string LDAPUser
        {
           get
           {
               return _ldapUser;
           }
            set
           {
               _ldapUser = value;
           } 
        }

        [JsonProperty(PropertyName = "LDAPPassword", NullValueHandling = NullValueHandling.Ignore)]
        public string LDAPPassword
        {
           get
           {
               return _ldapPassword;
           }
            set
           {
               _ldapPassword = value;
           } 
        }

        [JsonProperty(PropertyName = "LDAPDomain", NullValueHandling = NullValueHandling.Ignore)]
        public string LDAPDomain
        {
           get
           {
               return _ldapDomain;
           }
            set
           {
               _ldapDomain = value;
           } 
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a new ADProviderConfiguration and leaves this instance unchanged; text that is
        /// not valid JSON makes Json.NET throw.
        /// </summary>
        public IPasConfiguration FromJson(string json)
        {
            return JsonConvert.DeserializeObject<ADProviderConfiguration>(json);
        }

        /// <summary>
        /// Serializes the configuration that is passed in, using its runtime type, so members of
        /// other IPasConfiguration types are written too; the JSON string is returned typed as
        /// object.
        /// </summary>
        public object ToJson(IPasConfiguration config)
        {
            return JsonConvert.SerializeObject(config);
        }

        public object ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public UserProviderType ProviderType
        {
            get { return UserProviderType.ActiveDirectory; }
        }
        #endregion

    }
}
