namespace Prism.Libraries.QuestionComposition.Databases
{
    using System;
    using System.Globalization;
    using System.ServiceProcess;
    using System.Text;
    using System.Xml.Serialization;

    using Prism.Runtime.Base.ObjectModel;
    using Prism.Runtime.Base.Exceptions;

    /// <summary>
    /// The connection properties.
    /// </summary>
    public class ConnectionProperties : XmlAble, IConnectionProperties
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionProperties"/> class.
        /// </summary>
        public ConnectionProperties()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionProperties"/> class.
        /// </summary>
        /// <param name="provider">
        /// The provider.
        /// </param>
        public ConnectionProperties(string provider)
            : this(provider, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionProperties"/> class.
        /// </summary>
        /// <param name="provider">
        /// The provider.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="provider"/> is not defined
        /// </exception>
        public ConnectionProperties(string provider, CultureInfo culture)
            : this()
        {
            // Provider must not be null because IsEmpty calls Equals on it; an empty string is
            // allowed and is what marks Empty.
            PrismNullArgumentException.VerifyNotNull(provider, "provider");

            // Note: This object is XmlSerialized thus must define many properties as XmlAttribute.
            this.Provider = provider;

            // Culture may be null, as the single-argument constructor passes it through unset.
            this.Culture = culture;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the provider.
        /// </summary>
        [XmlAttribute]
        public String Provider { get; set; }

        /// <summary>
        /// Gets or sets the culture.
        /// </summary>
        [XmlAttribute]
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// Gets or sets the impersonation info.
        /// </summary>
        [XmlElement]
        public ImpersonationInfo ImpersonationInfo { get; set; }

        /// <summary>
        /// Gets a value indicating whether empty.
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                // Only the provider decides emptiness; an instance made by the parameterless
                // constructor has a null provider and would throw here.
                return this.Provider.Equals(String.Empty);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The get connection public info.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>. Returns the Public Info
        /// </returns>
        public virtual String GetConnectionPublicInfo()
        {
            var sb = new StringBuilder();

            // Each interface check is independent, so a type implementing several adds every
            // matching part in this fixed order: host, schema, database, file path, connection
            // string, expression, user.
            if (this is IDatabaseConnectionProperties)
            {
                var dbProps = this as IDatabaseConnectionProperties;
                sb.AppendFormat("Host = {0}; ", dbProps.Server);

                if (this is ISchemaConnectionProperties)
                {
                    var dbProps2 = this as ISchemaConnectionProperties;
                    sb.AppendFormat("Schema = {0}; ", dbProps2.Schema);
                }

                sb.AppendFormat("Database = {0}; ", dbProps.Database);
            }

            if (this is IFileConnectionProperties)
            {
                var dbProps = this as IFileConnectionProperties;
                sb.AppendFormat("File Path = {0}; ", dbProps.Path);
            }

            if (this is IConnectionStringConnectionProperties)
            {
                var dbProps = this as IConnectionStringConnectionProperties;
                String connStr = dbProps.ConnectionString;
                if (!String.IsNullOrEmpty(connStr))
                {
                    // Everything after the first "Pass" or "Pwd" is dropped, so "Server=x;Password=y"
                    // shows as "Server=x;Pass...". The check ignores case.
                    int cut = connStr.IndexOf("Pass", StringComparison.OrdinalIgnoreCase);
                    int keyLength = "Pass".Length;
                    int pwdIndex = connStr.IndexOf("Pwd", StringComparison.OrdinalIgnoreCase);
                    if (pwdIndex >= 0 && (cut < 0 || pwdIndex < cut))
                    {
                        cut = pwdIndex;
                        keyLength = "Pwd".Length;
                    }

                    if (cut >= 0)
                    {
                        connStr = connStr.Substring(0, cut + keyLength) + "...";
                    }

                    sb.AppendFormat("Connection String = '{0}'; ", connStr);
                }
            }

            // Expressions over 50 chars keep 46 plus "...", 49 in all; an expression of exactly 50
            // is shown whole.
            if (this is ISqlExpressionConnectionProperties)
            {
                var dbProps = this as ISqlExpressionConnectionProperties;

                // cut the string to the first 50 chars:
                sb.AppendFormat("Expression = '{0}'; ", dbProps.SqlExpression.Length > 50 ? dbProps.SqlExpression.Substring(0, 46) + "..." : dbProps.SqlExpression);
            }

            // The password is never written; only a non-empty user name is shown.
            if (this is IUserPasswordAuthenticationProperties)
            {
                var dbProps = this as IUserPasswordAuthenticationProperties;
                if (!String.IsNullOrEmpty(dbProps.UserName))
                {
                    sb.AppendFormat("User = {0}; ", dbProps.UserName);
                }
            }

            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Gets an empty.
        /// </summary>
        public static ConnectionProperties Empty
        {
            get
            {
                // A new instance on each call, so callers can change it without affecting other
                // users of Empty.
                return new ConnectionProperties(String.Empty);
            }
        }

        public override bool Equals(object obj)
        {
            ConnectionProperties objAsCP = obj as ConnectionProperties;
            if (objAsCP == null)
            {
                return false;
            }

            // Two objects are equal when their XML strings hash alike, so equality follows the
            // serialized form and ignores members that are not serialized.
            return this. GetHashCode() == objAsCP.GetHashCode();
        }

        public override int GetHashCode()
        {
            // Hashing the whole XML makes the hash change whenever any saved property changes, so
            // instances used as dictionary keys must not be mutated.
            return this.GetXml().ToString().GetHashCode();
        }

    }
}
