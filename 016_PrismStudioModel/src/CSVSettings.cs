/*
 * Holds the options for writing CSV output: whether masked values and metadata are written, and
 * which strings separate columns and rows. Both constructors end in the three-argument one, which
 * assigns the separators through their setters. Each setter passes the new value to
 * VerifyNotNullOrEmpty before storing it.
 */
using Prism.Runtime.Base.Exceptions;

namespace Prism.StudioModel
{
    public class CSVSettings
    {
        public static readonly string DefaultRowSeparator = System.Environment.NewLine;
        public const string DefaultColumnSeparator = ",";

        public CSVSettings() : this(true, DefaultColumnSeparator, DefaultRowSeparator) { }

        public CSVSettings(bool writeMetadata, string columnSeparator, string rowSeparator)
        {
            // WriteMaskedValues has no constructor parameter, so it starts true whichever
            // constructor is used.
            WriteMaskedValues = true;
            WriteMetadata = writeMetadata;
            ColumnSeparator = columnSeparator;
            RowSeparator = rowSeparator;
        }

        public bool WriteMaskedValues { get; set; }
        public bool WriteMetadata { get; set; }

        /// <summary>
        /// These initializers only hold until the constructor runs, because both constructors
        /// assign the separators through the setters.
        /// </summary>
        private string _rowSeparator = DefaultRowSeparator;
        public string ColumnSeparator
        {
            get
            {
                return _columnSeparator;
            }
            set
            {
                PrismNullArgumentException.VerifyNotNullOrEmpty(value, "ColumnSeparator");
                _columnSeparator = value;
            }
        }

        private string _columnSeparator = DefaultColumnSeparator;
        public string RowSeparator
        {
            get
            {
                return _rowSeparator;
            }
            set
            {
                PrismNullArgumentException.VerifyNotNullOrEmpty(value, "RowSeparator");
                _rowSeparator = value;
            }
        }
    }
}
