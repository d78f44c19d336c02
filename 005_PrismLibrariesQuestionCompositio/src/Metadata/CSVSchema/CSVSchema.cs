/*
 * Shared base for CSV table layouts. It keeps the column list, record filters, line-skipping
 * counts, header flag, culture, number symbols, text quotation and per-column forced data types.
 * Subclasses supply file discovery, the runtime record Type and Clone. They use the helpers here
 * to translate the local trim, quote and record-condition enums into FileHelpers values, and call
 * the protected Clone(ICSVSchema) to copy the shared state into a fresh instance. GetTableSchema
 * turns any schema into a TableSchema with one text column per field, and CreateDefualtCSVSchema
 * discovers a delimited layout from a file.
 */
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases;
using System.Data;
using Prism.Runtime.Base.ObjectModel;
using System.Globalization;
using Prism.Libraries.QuestionComposition.Databases.CSV;

namespace Prism.Libraries.QuestionComposition.Metadata.CSVSchema
{
    /// <summary>
    /// Describes the table's CSV structure. (CsvTables definition in BEXML)
    /// </summary>
    public abstract class CSVSchema : XmlAble, ICSVSchema
    {
        /// <summary>
        /// Name given to the runtime record class that subclasses build in RecordType.
        /// </summary>
        public static string CLASS_NAME = "CSVTABLE";

        #region Private members

        private CSVType csvType;
        /// <summary>
        /// Ordered columns; the position in this list is the column order used by GetTableSchema,
        /// Clone and the subclass RecordType.
        /// </summary>
        private List<ICSVField> fields;
        /// <summary>
        /// Record filters, handed to FileHelpers by RecordType in list order.
        /// </summary>
        private List<RecordCondition> recordConditions;
        /// <summary>
        /// Lines skipped before the data; the delimited RecordType skips one more when
        /// FirstRowAsFieldsNames is true.
        /// </summary>
        private int ignoreFirst;
        private int ignoreLast;
        private bool ignoreEmpty;
        private bool firstRowAsFieldsNames;
        private CultureInfo culture;
        /// <summary>
        /// Nullable; the constructor leaves both symbols null, meaning no symbol is set.
        /// </summary>
        private char? decimalSymbol;
        private char? thousandsSymbol;
        private string textQuotation;

        /// <summary>
        /// Maps a field name to a forced CSVDataType; keys are unique, so adding the same name
        /// twice throws.
        /// </summary>
        private Dictionary<string, CSVDataType> forcedColumnDataType;
        #endregion

        #region ICSVSchema Members

        public List<ICSVField> Fields
        {
            get
            {
                return this.fields;
            }
            set
            {
                this.fields = value;
            }
        }



        public List<RecordCondition> RecordConditions
        {
            get
            {
                return this.recordConditions;
            }
            // Only subclasses can replace the list, but any caller can change its contents through
            // the getter.
            protected set
            {
                this.recordConditions = value;
            }
        }

        public bool FirstRowAsFieldsNames
        {
            get
            {
                return this.firstRowAsFieldsNames;
            }
            set
            {
                this.firstRowAsFieldsNames = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the CSV.
        /// </summary>
        /// <value>The type of the CSV.</value>
        public CSVType CsvType
        {
            get
            {
                return this.csvType;
            }
            set
            {
                this.csvType = value;
            }
        }

        /// <summary>
        /// Gets or sets the lines to ignore at the end of the file.
        /// </summary>
        /// <value>The lines to ignore at the end of the file.</value>
        public int IgnoreLast
        {
            get
            {
                return this.ignoreLast;
            }
            set
            {
                this.ignoreLast = value;
            }
        }

        /// <summary>
        /// Gets or sets the lines to ignore at the beginning of the file.
        /// </summary>
        /// <value>The lines to ignore at the beginning of the file.</value>
        public int IgnoreFirst
        {
            get
            {
                return this.ignoreFirst;
            }
            set
            {
                this.ignoreFirst = value;
            }
        }

        /// <summary>
        /// Gets or sets if to ignore empty records between the records.
        /// </summary>
        /// <value>if to ignore empty records between the records.</value>
        public bool IgnoreEmpty
        {
            get
            {
                return this.ignoreEmpty;
            }
            set
            {
                this.ignoreEmpty = value;
            }
        }

        /// <summary>
        /// Gets the culture.
        /// </summary>
        /// <value>The culture.</value>
        public CultureInfo Culture
        {
            get
            {
                return this.culture;
            }
            set
            {
                this.culture = value;
            }
        }

        /// <summary>
        /// Gets or sets the decimal symbol.
        /// </summary>
        /// <value>The decimal symbol.</value>
        public char? DecimalSymbol
        {
            get
            {
                return this.decimalSymbol;
            }
            set
            {
                this.decimalSymbol = value;
            }
        }

        /// <summary>
        /// Gets or sets the thousands symbol.
        /// </summary>
        /// <value>The thousands symbol.</value>
        public char? ThousandsSymbol
        {
            get
            {
                return this.thousandsSymbol;
            }
            set
            {
                this.thousandsSymbol = value;
            }
        }

        /// <summary>
        /// Gets or sets the text quotation.
        /// </summary>
        /// <value>The text quotation.</value>
        public string TextQuotation
        {
            get
            {
                return this.textQuotation;
            }
            set
            {
                this.textQuotation = value;
            }
        }

        public Dictionary<string, CSVDataType> ForcedColumnDataType
        {
            get
            {
                return this.forcedColumnDataType;
            }
            set
            {
                this.forcedColumnDataType = value;
            }
        }

        #endregion

        /// <summary>
        /// Gets the CSV schema from file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        internal abstract void GetCSVSchemaFromFile(string fileName);

        /// <summary>
        /// Implemented by subclasses to build a .NET Type that describes one record of this layout.
        /// </summary>
        public abstract Type RecordType();

        /// <summary>
        /// Subclasses create an empty instance of their own kind and pass it to the protected
        /// Clone(ICSVSchema).
        /// </summary>
        public abstract ICSVSchema Clone();

        /// <summary>
        /// Builds a TableSchema with one column per field, in field order, named and captioned from
        /// FieldName and FieldCaption. A schema with no fields gives a TableSchema with no columns.
        /// The other TableSchema constructor arguments are fixed empty and minimum values.
        /// </summary>
        public static TableSchema GetTableSchema(ICSVSchema csvSchema)
        {
            int i; // index

            int n = csvSchema.Fields.Count;
            string[] names = new string[n];
            string[] captions = new string[n];

            // Names and captions are gathered first and then paired by index when the columns are
            // built, so both arrays have n entries.
            for (i = 0; i < names.Length; i++)
            {
                names[i] = csvSchema.Fields[i].FieldName;
            }

            for (i = 0; i < captions.Length; i++)
            {
                captions[i] = csvSchema.Fields[i].FieldCaption;
            }

            TableSchema tSchema = new TableSchema(string.Empty, string.Empty, string.Empty, DateTime.MinValue, DateTime.MinValue,
                                                  string.Empty, null);

            for (i = 0; i < n; i++)
            {
                string nameI = names[i];
                string captionI = captions[i];

                // Every column is SqlDbType.Text with size 50; the field's FieldType and
                // FixedLength are not consulted.
                SqlDbType columnType = SqlDbType.Text;
                int typeSize = 50;

                Databases.DataColumn column = new Databases.DataColumn(nameI, captionI, columnType, typeSize);
                tSchema.DataColumns.Add(column);
            }
            return tSchema;
        }

        #region CTORs

        /// <summary>
        /// Internal, so only subclasses in this assembly create schemas. Collections start empty
        /// and the culture is the current thread culture. ignoreFirst, ignoreLast, the flags and
        /// textQuotation keep their C# defaults of 0, false and null.
        /// </summary>
        internal CSVSchema(CSVType csvType)
        {
            this.csvType = csvType;
            this.fields = new List<ICSVField>();
            this.recordConditions = new List<RecordCondition>();
            this.culture = CultureInfo.CurrentCulture;
            this.decimalSymbol = null;
            this.thousandsSymbol = null;
            this.forcedColumnDataType = new Dictionary<string, CSVDataType>();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Maps the local TrimMode to the FileHelpers value of the same name; any value not listed
        /// falls back to None.
        /// </summary>
        internal FileHelpers.TrimMode TrimModeConverter(TrimMode trimMode)
        {
            switch (trimMode)
            {
                case TrimMode.None:
                    return FileHelpers.TrimMode.None;
                case TrimMode.Both:
                    return FileHelpers.TrimMode.Both;
                case TrimMode.Left:
                    return FileHelpers.TrimMode.Left;
                case TrimMode.Right:
                    return FileHelpers.TrimMode.Right;
                default:
                    return FileHelpers.TrimMode.None;
            }
        }

        /// <summary>
        /// Maps QuoteMode by name; a value outside the four listed, such as an unknown integer code
        /// read from XML, falls back to OptionalForBoth.
        /// </summary>
        internal FileHelpers.QuoteMode QuoteModeConverter(QuoteMode quoteMode)
        {
            switch (quoteMode)
            {
                case QuoteMode.AlwaysQuoted:
                    return FileHelpers.QuoteMode.AlwaysQuoted;
                case QuoteMode.OptionalForBoth:
                    return FileHelpers.QuoteMode.OptionalForBoth;
                case QuoteMode.OptionalForRead:
                    return FileHelpers.QuoteMode.OptionalForRead;
                case QuoteMode.OptionalForWrite:
                    return FileHelpers.QuoteMode.OptionalForWrite;
                default:
                    return FileHelpers.QuoteMode.OptionalForBoth;
            }
        }

        /// <summary>
        /// Maps each RecordConditionType to the FileHelpers RecordCondition of the same name;
        /// values not listed become None.
        /// </summary>
        internal FileHelpers.RecordCondition RecordConditionConverter(RecordConditionType recordConditionType)
        {
            switch (recordConditionType)
            {
                case RecordConditionType.ExcludeIfBegins:
                    return FileHelpers.RecordCondition.ExcludeIfBegins;
                case RecordConditionType.ExcludeIfContains:
                    return FileHelpers.RecordCondition.ExcludeIfContains;
                case RecordConditionType.ExcludeIfEnclosed:
                    return FileHelpers.RecordCondition.ExcludeIfEnclosed;
                case RecordConditionType.ExcludeIfEnds:
                    return FileHelpers.RecordCondition.ExcludeIfEnds;
                case RecordConditionType.ExcludeIfMatchRegex:
                    return FileHelpers.RecordCondition.ExcludeIfMatchRegex;
                case RecordConditionType.IncludeIfBegins:
                    return FileHelpers.RecordCondition.IncludeIfBegins;
                case RecordConditionType.IncludeIfContains:
                    return FileHelpers.RecordCondition.IncludeIfContains;
                case RecordConditionType.IncludeIfEnclosed:
                    return FileHelpers.RecordCondition.IncludeIfEnclosed;
                case RecordConditionType.IncludeIfEnds:
                    return FileHelpers.RecordCondition.IncludeIfEnds;
                case RecordConditionType.IncludeIfMatchRegex:
                    return FileHelpers.RecordCondition.IncludeIfMatchRegex;
                case RecordConditionType.None:
                    return FileHelpers.RecordCondition.None;
                default:
                    return FileHelpers.RecordCondition.None;
            }
        }

        /// <summary>
        /// Runs discovery with no delimiter and no header row, so GetCSVSchemaFromFile takes its
        /// single-field branch and the result holds one optional, quoted string field named field1.
        /// </summary>
        public static ICSVSchema CreateDefualtCSVSchema(string fileName)
        {
            return new DelimitedCSVSchema(fileName);
        }
        #endregion

        #region Cloning implementation

        /// <summary>
        /// Copies the shared state into clone, which must be freshly built and empty. Fields and
        /// record conditions are appended as clones and forced types are added by key, so a
        /// non-empty target would get duplicate entries or throw on a repeated key. CsvType is not
        /// copied; the clone keeps the value set by its own constructor.
        /// </summary>
        protected void Clone(ICSVSchema clone)
        {
            for (int i = 0; i < this.Fields.Count; i++)
            {
                ICSVField fieldCI = Fields[i];
                clone.Fields.Add(fieldCI.Clone());
            }

            for (int i = 0; i < this.RecordConditions.Count; i++)
            {
                RecordCondition rc = RecordConditions[i];
                clone.RecordConditions.Add(rc.Clone());
            }

            foreach (KeyValuePair<string, CSVDataType> pair in this.ForcedColumnDataType)
            {
                clone.ForcedColumnDataType.Add(pair.Key, pair.Value);
            }

            clone.IgnoreFirst = this.ignoreFirst;
            clone.IgnoreLast = this.ignoreLast;
            clone.IgnoreEmpty = this.ignoreEmpty;
            clone.FirstRowAsFieldsNames = this.firstRowAsFieldsNames;
            clone.Culture = this.culture;
            clone.DecimalSymbol = this.decimalSymbol;
            clone.ThousandsSymbol = this.thousandsSymbol;
            clone.TextQuotation = this.textQuotation;
        }
        #endregion
    }
}
