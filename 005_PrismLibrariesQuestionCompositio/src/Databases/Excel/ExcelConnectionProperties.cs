namespace Prism.Libraries.QuestionComposition.Databases.Excel
{
    using System.Globalization;
    using System.Xml.Serialization;

    /// <summary>
    /// Connection properties for Excel Datasource. Use native api to interact with excel workbook.
    /// </summary>
    public class ExcelConnectionProperties : FileConnectionProperties
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelConnectionProperties"/> class.
        /// </summary>
        public ExcelConnectionProperties() : this( string.Empty, string.Empty, null, true )
        {
            // Empty
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelConnectionProperties"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        public ExcelConnectionProperties( string path ) : this( path, string.Empty, null, true )
        {
            // Empty
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelConnectionProperties"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="password">The password.</param>
        /// <param name="culture">The culture.</param>
        public ExcelConnectionProperties( string path, string password, CultureInfo culture )
            : this( path, password, culture, true )
        {
            // Empty
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelConnectionProperties"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="password">The password.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="firstRowAsColumnNames">if set to <c>true</c> then the column names will be taken from the first row of the given excel file, 
        /// if <c>false</c> the first worksheet first line will be used.</param>
        public ExcelConnectionProperties( string path, string password, CultureInfo culture, bool firstRowAsColumnNames )
            : base( "Excel", path, password, string.Empty, culture )
        {
            // The first three constructors pass true here, so first-row headers are the default.
            this.FirstRowAsColumnNames = firstRowAsColumnNames;
        }

        /// <summary>
        /// Gets or sets a value indicating whether first row as column names.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [first row as column names]; otherwise, <c>false</c>.
        /// </value>
        [XmlElement]
        public bool FirstRowAsColumnNames
        {
            get;
            set;
        }
    }
}
