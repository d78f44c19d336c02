/*
 * Configuration element with one optional boolean attribute, isUsingProgramData, which reads false
 * when absent.
 */
using System.Configuration;
using System.Net.Mail;

namespace Prism.Web.AppServices.Configuration
{
    public class FileSystemSettings : ConfigurationElement
    {
        [ConfigurationProperty("isUsingProgramData", DefaultValue = false, IsRequired = false)]
        public bool IsUsingProgramData
        {
            get { return (bool)this["isUsingProgramData"]; }
            set { this["isUsingProgramData"] = value; }
        }
    }
}
