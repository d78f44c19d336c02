using System.Configuration;

namespace Prism.PAS.Configuration {
	/// <summary>
	/// SecuritySectionHandler class
	/// </summary>
	public class SecuritySectionHandler : ConfigurationSection {

		/// <summary>
		/// Gets or sets the allow anonymous access for the security section.
		/// </summary>
		/// <value>The allow anonymous access.</value>
		[ConfigurationProperty("allowAnonymousAccess", DefaultValue = "false")]
		public virtual bool AllowAnonymousAccess {
			get {
				return (bool)base["allowAnonymousAccess"];
			}
			set {
				base["allowAnonymousAccess"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the persist across browser session which allows
		/// the user to remain logged in when closing the browser.
		/// </summary>
		/// <value><c>true</c> if persistent cookie is enabled; otherwise, <c>false</c>.</value>
		[ConfigurationProperty("persistentCookieEnabled", DefaultValue = true)]
		public virtual bool PersistentCookieEnabled {
			get {
				return (bool)base["persistentCookieEnabled"];
			}
			set {
				base["persistentCookieEnabled"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the secure password enabled.
		/// </summary>
		/// <value>The secure password enabled.</value>
		[ConfigurationProperty("securePasswordEnabled", DefaultValue = true)]
		public virtual bool SecurePasswordEnabled {
			get {
				return (bool)base["securePasswordEnabled"];
			}
			set {
				base["securePasswordEnabled"] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [allow browser remember login].
		/// </summary>
		/// <value>
		///     <c>true</c> if [allow browser remember login]; otherwise, <c>false</c>.
		/// </value>
		[ConfigurationProperty("allowBrowserRememberLogin", DefaultValue = true)]
		public virtual bool AllowBrowserRememberLogin {
			get {
				return (bool)base["allowBrowserRememberLogin"];
			}
			set {
				base["allowBrowserRememberLogin"] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [clear invalid login].
		/// </summary>
		/// <value><c>true</c> if [clear invalid login]; otherwise, <c>false</c>.</value>
		[ConfigurationProperty("clearInvalidLogin", DefaultValue = false)]
		public virtual bool ClearInvalidLogin {
			get {
				return (bool)base["clearInvalidLogin"];
			}
			set {
				base["clearInvalidLogin"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the login time frame.
		/// </summary>
		/// <value>The login time frame.</value>
		[ConfigurationProperty("loginTimeFrame", DefaultValue = "7")]
		public virtual int LoginTimeFrame {
			get {
				return (int)base["loginTimeFrame"];
			}
			set {
				base["loginTimeFrame"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the activation link expiration. 
		/// </summary>
		/// <value>
		/// The activation link expiration.
		/// </value>
		[ConfigurationProperty("activationLinkExpiration", DefaultValue = "7")]
		public virtual int ActivationLinkExpiration {
			get {
				return (int)base["activationLinkExpiration"];
			}
			set {
				base["activationLinkExpiration"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the auth cookie timeout.
		/// </summary>
		/// <value>The auth cookie timeout.</value>
		[ConfigurationProperty("authCookieTimeout", DefaultValue = "10080")]
		public virtual double AuthCookieTimeout {
			get {
				return (double)base["authCookieTimeout"];
			}
			set {
				base["authCookieTimeout"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the auth cookie.
		/// </summary>
		/// <value>The name of the auth cookie.</value>
		[ConfigurationProperty("authCookieName", DefaultValue = ".prism")]
		public virtual string AuthCookieName {
			get {
				return (string)base["authCookieName"];
			}
			set {
				base["authCookieName"] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether SSL is required to transfer the requested element.
		/// </summary>
		/// <value>
		///   <c>true</c> if [auth cookie requiere SSL]; otherwise, <c>false</c>.
		/// </value>
		[ConfigurationProperty("authCookieRequireSsl", DefaultValue = false)]
		public virtual bool AuthCookieRequireSsl {
			get {
				return (bool)base["authCookieRequireSsl"];
			}
			set {
				base["authCookieRequireSsl"] = value;
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether Authentication controllers must require SSL
        /// </summary>
        /// <value>
        ///   <c>true</c> if SSL is required; otherwise, <c>false</c>.
        /// </value>
        [ConfigurationProperty("requireSSL", DefaultValue = false)]
        public virtual bool RequireSSL
        {
            get
            {
                return (bool)base["requireSSL"];
            }
            set
            {
                base["requireSSL"] = value;
            }
        }

		/// <summary>
		/// Gets or sets the auth cookie path.
		/// </summary>
		/// <value>The auth cookie path.</value>
		[ConfigurationProperty("authCookiePath", DefaultValue = "/")]
		public virtual string AuthCookiePath {
			get {
				return (string)base["authCookiePath"];
			}
			set {
				base["authCookiePath"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the auth cookie domain.
		/// </summary>
		/// <value>The auth cookie domain.</value>
		[ConfigurationProperty("authCookieDomain")]
		public virtual string AuthCookieDomain {
			get {
				return (string)base["authCookieDomain"];
			}
			set {
				base["authCookieDomain"] = value;
			}
		}

        /// <summary>
        /// Gets the Ldap settings element information.
        /// </summary>
        /// <value>The LDAP settings.</value>
        [ConfigurationProperty("LdapSettings")]
        public LdapSettings LdapSettings
        {
            get
            {
                return (LdapSettings)base["LdapSettings"];
            }
        }
        
		/// <summary>
        /// Gets the Captcha settings element information.
		/// </summary>
        /// <value>The captcha settings.</value>
        [ConfigurationProperty("CaptchaSettings")]
		public CaptchaSettings CaptchaSettings {
			get {
				return (CaptchaSettings)base["CaptchaSettings"];
			}
		}

        /// <summary>
        /// Gets the role settings.
        /// </summary>
        /// <value>The role settings.</value>
        [ConfigurationProperty("roles")]
        public RoleSettingsCollection Roles {
            get {
                return (RoleSettingsCollection)base["roles"];
            }
        }

        /// <summary>
        /// Gets the authentication providers.
        /// </summary>
        /// <value>The authentication providers.</value>
        [ConfigurationProperty("authenticationProviders")]
        public AuthenticationProvidersCollection AuthenticationProviders
        {
            get
            {
                return (AuthenticationProvidersCollection)base["authenticationProviders"];
            }
        }

        /// <summary>
        /// The validation key used to encrypt data
        /// </summary>
        /// <value>The validation key.</value>
        [ConfigurationProperty("validationKey")]
        public virtual string ValidationKey {
            get {
                return (string)base["validationKey"];
            }
            set {
                base["validationKey"] = value;
            }
        }
        
        /// <summary>
        /// The key used to decrypt data
        /// </summary>
        [ConfigurationProperty("decryptionKey")]
        public virtual string DecryptionKey {
            get {
                return (string)base["decryptionKey"];
            }
            set {
                base["decryptionKey"] = value;
            }
        }
        
        [ConfigurationProperty("passwordStrengthRegularExpression")]
        public virtual string PasswordStrengthRegularExpression {
            get
            {
                return (string)base["passwordStrengthRegularExpression"];
            }
            set
            {
                base["passwordStrengthRegularExpression"] = value;
            }

        }

        [ConfigurationProperty("minRequiredNonalphanumericCharacters", DefaultValue=0)]
        public virtual int MinRequiredNonalphanumericCharacters
        {
            get
            {
                return (int)base["minRequiredNonalphanumericCharacters"];
            }
            set
            {
                base["minRequiredNonalphanumericCharacters"] = value;
            }
        }

        [ConfigurationProperty("minRequiredPasswordLength", DefaultValue = 7)]
        public virtual int MinRequiredPasswordLength
        {
            get
            {
                return (int)base["minRequiredPasswordLength"];
            }
            set
            {
                base["minRequiredPasswordLength"] = value;
            }
        }

        [ConfigurationProperty("requiresUniqueEmail", DefaultValue = false)]
        public virtual bool RequiresUniqueEmail
        {
            get
            {
                return (bool)base["requiresUniqueEmail"];
            }
            set
            {
                base["requiresUniqueEmail"] = value;
            }
        }

        [ConfigurationProperty("enablePasswordRetrieval", DefaultValue = true)]
        public virtual bool EnablePasswordRetrieval
        {
            get
            {
                return (bool)base["enablePasswordRetrieval"];
            }
            set
            {
                base["enablePasswordRetrieval"] = value;
            }
        }

        [ConfigurationProperty("enablePasswordReset", DefaultValue = true)]
        public virtual bool EnablePasswordReset
        {
            get
            {
                return (bool)base["enablePasswordReset"];
            }
            set
            {
                base["enablePasswordReset"] = value;
            }
        }

        [ConfigurationProperty("sso", DefaultValue = false)]
        public virtual bool SSO
        {
            get
            {
                return (bool)base["sso"];
            }
            set
            {
                base["sso"] = value;
            }
        }
    }
}
