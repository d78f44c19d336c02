/*
 * Configuration element whose username and key attributes are stored encrypted; each getter
 * decrypts with DecryptData on every read, while setters store the given value unchanged.
 */
using System.Configuration;
using Prism.Web.AppServices.Http.Security;

namespace Prism.Web.AppServices.Configuration
{
    public class EmailApiSettings: ConfigurationElement
    {
        [ConfigurationProperty("username", DefaultValue = "", IsRequired = false)]
        public string UserName
        {
            get { return ((string)this["username"]).DecryptData(); }
            set { this["username"] = value; }
        }

        [ConfigurationProperty("key", DefaultValue = "", IsRequired = false)]
        public string Key
        {
            get { return ((string)this["key"]).DecryptData(); }
            set { this["key"] = value; }
        }
    }
}
