namespace Prism.Libraries.QuestionComposition.Databases
{
    using System.Globalization;
    using System.Xml.Serialization;

    using Prism.Libraries.QuestionComposition.Databases;

    /// <summary>
    /// The file connection properties.
    /// </summary>
    public class FileConnectionProperties : ConnectionProperties, ITableConnectionProperties, IFileConnectionProperties
    {
        #region Construction

        /// <summary>
        ///   Initializes a new instance of the <see cref = "FileConnectionProperties" /> class.
        /// </summary>
        public FileConnectionProperties()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileConnectionProperties"/> class.
        /// </summary>
        /// <param name="provider">The provider.</param>
        public FileConnectionProperties(string provider)
            : this(provider, string.Empty, string.Empty, string.Empty, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileConnectionProperties"/> class.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="path">The path.</param>
        public FileConnectionProperties(string provider, string path)
            : this(provider, path, string.Empty, string.Empty, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileConnectionProperties"/> class.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="path">The path.</param>
        /// <param name="password">The password.</param>
        public FileConnectionProperties(string provider, string path, string password)
            : this(provider, path, password, string.Empty, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileConnectionProperties"/> class.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="path">The path.</param>
        /// <param name="password">The password.</param>
        /// <param name="table">The table.</param>
        public FileConnectionProperties(string provider, string path, string password, string table)
            : this(provider, path, password, table, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileConnectionProperties"/> class.
        /// </summary>
        /// <param name="provider">
        /// The provider.
        /// </param>
        /// <param name="path">
        /// The path.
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
        public FileConnectionProperties(string provider, string path, string password, string table, CultureInfo culture)
            : base(
                provider, culture)
        {
            // Path, table and password are stored as given; the shorter constructors pass empty
            // strings, not null.
            this.Path = path;
            this.Table = table;
            // The password is saved as an XML attribute, so the saved form and equality both
            // include it.
            this.Password = password;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the table.
        /// </summary>
        [XmlAttribute]
        public string Table { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        [XmlAttribute]
        public string Password { get; set; }

        #endregion

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        [XmlAttribute]
        public string Path { get; set; }
    }
}
