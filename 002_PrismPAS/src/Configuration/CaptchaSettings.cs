using System.Configuration;


namespace Prism.PAS.Configuration
{
    /// <summary>
    /// Captcha settings for the login page, read from the configuration file.
    /// </summary>
    public class CaptchaSettings : ConfigurationElement
    {
        /// <summary>
        /// If CAPTCHA is enabled, true, else false
        /// </summary>
        [ConfigurationProperty("enabled", DefaultValue = false)]
        public bool Enabled
        {
            get { return ((bool)(base["enabled"])); }
            set { base["enabled"] = value; }
        }
       
        /// <summary>
        /// Maximum Login Attempts specified by user
        /// </summary>
        [ConfigurationProperty("maxLoginAttempts", DefaultValue = "0")]
        public virtual int MaxLoginAttempts
        {
            get
            {
                return (int)base["maxLoginAttempts"];
            }
            set
            {
                base["maxLoginAttempts"] = value;
            }
        }

        /// <summary>
        /// Settings private key
        /// </summary>
        [ConfigurationProperty("privateKey")]
        public string PrivateKey
        {
            get { return ((string)(base["privateKey"])); }
            set { base["privateKey"] = value; }
        }
       
        /// <summary>
        /// Settings public key
        /// </summary>
        [ConfigurationProperty("publicKey")]
        public string PublicKey
        {
            get { return ((string)(base["publicKey"])); }
            set { base["publicKey"] = value; }
        }
        
        /// <summary>
        /// Captcha service provider url
        /// </summary>
        [ConfigurationProperty("pUrl")]
        public string ProviderUrl
        {
            get { return ((string)(base["pUrl"])); }
            set { base["pUrl"] = value; }
        }

        /// <summary>
        /// Captcha service verification url
        /// </summary>
        [ConfigurationProperty("vUrl")]
        public string VerificationUrl
        {
            get { return ((string)(base["vUrl"])); }
            set { base["vUrl"] = value; }
        }

    }
}
