namespace Prism.Libraries.QuestionComposition.Databases.Access2007
{
    using System.Globalization;

    using Prism.Libraries.QuestionComposition.Databases;
    /// <summary>
    /// The access 2007 connection properties.
    /// </summary>
    public class Access2007ConnectionProperties : FileConnectionProperties, IUserPasswordAuthenticationProperties
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="Access2007ConnectionProperties"/> class.
        /// </summary>
        public Access2007ConnectionProperties()
            : this(string.Empty, string.Empty, string.Empty, string.Empty, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Access2007ConnectionProperties"/> class.
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <param name="user">
        /// The user.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <param name="table">
        /// The table.
        /// </param>
        public Access2007ConnectionProperties(string path, string user, string password, string table)
            : this(path, user, password, table, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Access2007ConnectionProperties"/> class.
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <param name="user">
        /// The user.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <param name="table">
        /// The table.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        public Access2007ConnectionProperties(string path, string user, string password, string table, CultureInfo culture)
            : base(
                "Access2007", path, password, table, culture)
        {
            // UserName has no XmlAttribute, so it is saved with the XmlSerializer default form,
            // and the parameterless constructor sets it to an empty string so the public info
            // omits it.
            this.UserName = user;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets UserName.
        /// </summary>
        public string UserName { get; set; }

        #endregion
    }
}
