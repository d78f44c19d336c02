/*
 * Configuration element describing SMTP delivery: whether mail is sent, the server host and port,
 * SSL and credential attributes, with defaults applying when optional attributes are absent.
 * DeliveryMethod cannot be configured and always reports network delivery.
 */
using System;
using System.Configuration;
using System.Net.Mail;

namespace Prism.Web.AppServices.Configuration
{
    public class SmtpSettings : ConfigurationElement
    {
        /// <summary>
        /// Marked required, so the configuration system rejects the element when sendEmails is
        /// missing and its default is not used.
        /// </summary>
        [ConfigurationProperty("sendEmails", DefaultValue = false, IsRequired = true)]
        public bool SendEmails
        {
            get { return (bool)this["sendEmails"]; }
            set { this["sendEmails"] = value; }
        }

        [ConfigurationProperty("enabled", DefaultValue = false, IsRequired = true)]
        public bool Enabled
        {
            get
            {
                // Enabled depends on Host: with an empty host the getter returns false even when
                // the attribute is true.
                if (String.IsNullOrEmpty(Host))
                {
                    return false;
                }

                return (bool)this["enabled"];
            }

            set { this["enabled"] = value; }
        }

        [ConfigurationProperty("enableSSL", DefaultValue = false, IsRequired = false)]
        public bool EnableSSL
        {
            get { return (bool)this["enableSSL"]; }
            set { this["enableSSL"] = value; }
        }

        /// <summary>
        /// The attribute name is spelled ignorCertificateError and must match exactly in
        /// configuration files.
        /// </summary>
        [ConfigurationProperty("ignorCertificateError", DefaultValue = false, IsRequired = false)]
        public bool IgnorCertificateError
        {
            get { return (bool)this["ignorCertificateError"]; }
            set { this["ignorCertificateError"] = value; }
        }

        [ConfigurationProperty("host", DefaultValue = "", IsRequired = false)]
        public string Host
        {
            get { return (string)this["host"]; }
            set { this["host"] = value; }
        }

        [ConfigurationProperty("domain", DefaultValue = "", IsRequired = false)]
        public string Domain
        {
            get { return (string)this["domain"]; }
            set { this["domain"] = value; }
        }

        [ConfigurationProperty("userName", DefaultValue = "", IsRequired = false)]
        public string UserName
        {
            get { return (string)this["userName"]; }
            set { this["userName"] = value; }
        }

        [ConfigurationProperty("password", DefaultValue = "", IsRequired = false)]
        public string Password
        {
            get { return (string)this["password"]; }
            set { this["password"] = value; }
        }

        /// <summary>
        /// Has no ConfigurationProperty attribute, so configuration cannot set it.
        /// </summary>
        public SmtpDeliveryMethod DeliveryMethod
        {
            get
            {
                return SmtpDeliveryMethod.Network;
            }
        }

        /// <summary>
        /// Reads 25 when the attribute is absent.
        /// </summary>
        [ConfigurationProperty("port", DefaultValue = 25, IsRequired = false)]
        public int Port
        {
            get { return (int)this["port"]; }
            set { this["port"] = value; }
        }
    }

}
