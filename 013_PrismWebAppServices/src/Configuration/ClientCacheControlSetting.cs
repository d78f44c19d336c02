/*
 * Configuration element with one boolean attribute, enableclientcache, which reads true when the
 * attribute is absent.
 */
using System.Configuration;
using System.Net.Mail;

namespace Prism.Web.AppServices.Configuration
{
    public class ClientCacheControlSetting : ConfigurationElement
    {
        [ConfigurationProperty("enableclientcache", DefaultValue = true, IsRequired = false)]
        public bool EnableClientCache
        {
            get { return (bool)this["enableclientcache"]; }
            set { this["enableclientcache"] = value; }
        }
    }
}
