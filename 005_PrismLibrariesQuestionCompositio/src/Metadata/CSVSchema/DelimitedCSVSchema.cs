/*
 * Describes a CSV file whose columns are split by a delimiter string, and turns that description
 * into a FileHelpers runtime record class. A schema can be built in three ways: by reading the
 * first data line of a file and making one field per delimited column, by mapping each column of
 * an ITableSchema to a quoted string field, or by loading the XML that GetXml writes. RecordType
 * copies the line skipping, record conditions and each field's settings into a
 * DelimitedClassBuilder. In XML a one-character delimiter is stored as its character code and a
 * longer one as text under StringDelimiter.
 */
using System.Xml.Linq;
using System.IO;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using System.Data;
using Prism.Runtime.Base.Exceptions;
using FileHelpers.RunTime;
using System.Text;
using System;
using System.Globalization;
using System.Linq;

namespace Prism.Libraries.QuestionComposition.Metadata.CSVSchema
{
    /// <summary>
    /// Describes the table's CSV structure. (CsvTables definition in BEXML)
    /// </summary>
    public class DelimitedCSVSchema : CSVSchema, IDelimitedCSVSchema
    {
        #region Private Memebers

        /// <summary>
        /// Null when no delimiter is known, otherwise a single character or a longer string; null
        /// makes discovery produce a single field.
        /// </summary>
        private string delimiter;

        #endregion

        #region CTORs

        /// <summary>
        /// Initializes a new instance of the <see cref="DelimitedCSVSchema"/> class.
        /// </summary>
        public DelimitedCSVSchema() : base(CSVType.Delimited)
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CSVSchema"/> class.
        /// </summary>
        internal DelimitedCSVSchema(string fileName)
            : this(fileName, null, false)
        {
            
        }

        internal DelimitedCSVSchema(string fileName, bool firstRowAsFieldsNames)
            : this(fileName, null, firstRowAsFieldsNames)
        {

        }
        
        /// <summary>
        /// The delimiter and header flag are set before discovery because GetCSVSchemaFromFile
        /// reads both; IgnoreFirst is still 0 here, so discovery skips no lines.
        /// </summary>
        internal DelimitedCSVSchema(string fileName, string delimiter, bool firstRowAsFieldsNames)
            : this()
        {
            this.delimiter = delimiter;
            FirstRowAsFieldsNames = firstRowAsFieldsNames;
            GetCSVSchemaFromFile(fileName);
        }

        internal DelimitedCSVSchema(ITableSchema tableSchema, string delimiter)
            : this()
        {
            // Each column becomes a string field named after the column, quoted with a double
            // quote in OptionalForBoth mode; FieldOptional stays false, unlike fields found by
            // discovery.
            for (int i = 0; i < tableSchema.DataColumns.Count; i++)
            {
                IDataColumn column = tableSchema.DataColumns[i];
                CSVField csvField = new CSVField(column.Name, typeof(string).ToString(), true);
                csvField.FieldQuotation.FieldQuoted = true;
                csvField.FieldQuotation.FieldQuoteChar = '\"';
                csvField.FieldQuotation.QuoteMode = QuoteMode.OptionalForBoth;
                Fields.Add(csvField);
            }
            this.CsvType = CSVType.Delimited;
            this.delimiter = delimiter;
        }

        /// <summary>
        /// Calls the base constructor directly so the collections exist before LoadXml replaces
        /// them.
        /// </summary>
        public DelimitedCSVSchema(XElement root)
            : base(CSVType.Delimited)
        {
            LoadXml(root);
        }

        #endregion

        /// <summary>
        /// Gets or sets the delimiter.
        /// </summary>
        /// <value>The delimiter.</value>
        public string Delimiter
        {
            get
            {
                return this.delimiter;
            }
            set
            {
                this.delimiter = value;
            }
        }

        /// <summary>
        /// Turns the CSV table into a generic .NET class.
        /// </summary>
        /// <returns>The type of the created class.</returns>
        public override Type RecordType()
        {
            DelimitedClassBuilder cb = new DelimitedClassBuilder(CLASS_NAME);

            cb.Delimiter = this.Delimiter;
            cb.IgnoreFirstLines = this.IgnoreFirst;
            // The header row is skipped as one extra leading line: with IgnoreFirst 2 and a
            // header, FileHelpers skips 3 lines.
            if (this.FirstRowAsFieldsNames)
                cb.IgnoreFirstLines++;
            
            cb.IgnoreLastLines = this.IgnoreLast;
            cb.IgnoreEmptyLines = this.IgnoreEmpty;

            // Conditions keep their list order, and each Selector is passed on unchanged.
            for (int i = 0; i < this.RecordConditions.Count; i++)
            {
                ClassBuilder.RecordConditionInfo i_recCon = new ClassBuilder.RecordConditionInfo();
                i_recCon.Condition = this.RecordConditionConverter(this.RecordConditions[i].FieldConditionType);
                i_recCon.Selector = this.RecordConditions[i].Selector;
                cb.RecordConditions.Add(i_recCon);
            }

            // Fields are added in list order, and LastField is the one AddField just created, so
            // each group of settings below lands on the field it came from.
            for (int i = 0; i < Fields.Count; i++)
            {
                ICSVField field = Fields[i];
                cb.AddField(field.FieldName, field.FieldType);
                cb.LastField.TrimMode = TrimModeConverter(field.FieldTrimMode);
                cb.LastField.FieldIgnored = field.FieldIgnored;
                cb.LastField.FieldNullValue = field.FieldNullValue;
                cb.LastField.FieldQuoted = field.FieldQuotation.FieldQuoted;
                cb.LastField.QuoteChar = field.FieldQuotation.FieldQuoteChar;
                cb.LastField.QuoteMode = QuoteModeConverter(field.FieldQuotation.QuoteMode);
                cb.LastField.FieldOptional = field.FieldOptional;
            }

            // Returns the runtime Type, named by CLASS_NAME, that the builder creates from these
            // settings.
            return cb.CreateRecordClass();
        }

        /// <summary>
        /// The parameterless constructor gives empty collections for base.Clone to fill; the
        /// delimiter is copied separately because it belongs to this subclass.
        /// </summary>
        public override ICSVSchema Clone()
        {
            DelimitedCSVSchema clone = new DelimitedCSVSchema();
            base.Clone(clone);
            clone.delimiter = this.delimiter;

            return clone;
        }

        #region User assisted CSV batch discovery

        /// <summary>
        /// Builds the database schema for current CSV from live data. Build the Fields collection.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        internal override void GetCSVSchemaFromFile(string fileName)
        {
            // Existing fields are discarded; the result depends only on the file and the current
            // delimiter, header flag and IgnoreFirst.
            Fields.Clear();
            StreamReader sr = new StreamReader(fileName, Encoding.Default);
            int i;
            // Skips IgnoreFirst lines; the next line is the sample, and also the header when
            // FirstRowAsFieldsNames is true.
            for (i = 0; i < IgnoreFirst; i++)
            {
                sr.ReadLine();
            }
            string firstLine = sr.ReadLine();

            string line = firstLine;
            int j = 1; // field number

            // With no delimiter, or no line left after skipping, one field1 is created. When the
            // header flag is set, its caption is the whole sample line, which is null if the file
            // ran out.
            if (delimiter == null || firstLine == null)
            {
                string fieldName = "field" + j;
                string fieldCaption = fieldName;
                if (FirstRowAsFieldsNames)
                {
                    fieldCaption = firstLine;
                }
                CSVField csvField = new CSVField(fieldName, true) { FieldCaption = fieldCaption };
                csvField.FieldQuotation.FieldQuoted = true;
                csvField.FieldQuotation.FieldQuoteChar = '\"';
                csvField.FieldQuotation.QuoteMode = QuoteMode.OptionalForBoth;
                csvField.FieldOptional = true;
                Fields.Add(csvField);
            }
            else
            {
                // Each pass cuts one column off the front of line. With delimiter "," and sample
                // a,b,c, the passes leave b,c, then c, then empty, giving field1 to field3 with
                // captions a, b and c when the header flag is set. A trailing delimiter adds no
                // field (a,b, gives two), and an empty sample line gives no fields.
                while (line.Length > 0)
                {
                    string fieldName = "field" + j;
                    string fieldCaption = fieldName;

                    // string.IndexOf(string) compares using the current culture's rules.
                    int delimiterIndex = line.IndexOf(delimiter);

                    if (delimiterIndex >= 0)
                    {
                        if (FirstRowAsFieldsNames)
                            fieldCaption = line.Substring(0, delimiterIndex);
                        line = line.Substring(delimiterIndex + delimiter.Length);
                    }
                    else
                    {
                        if (FirstRowAsFieldsNames)
                            fieldCaption = line;
                        line = "";
                    }

                    // Every discovered field is an optional string field, quoted with a double
                    // quote in OptionalForBoth mode.
                    CSVField csvField = new CSVField(fieldName, true) { FieldCaption = fieldCaption };
                    csvField.FieldQuotation.FieldQuoted = true;
                    csvField.FieldQuotation.FieldQuoteChar = '\"';
                    csvField.FieldQuotation.QuoteMode = QuoteMode.OptionalForBoth;
                    csvField.FieldOptional = true;
                    Fields.Add(csvField);
                    // j numbers the next field. After the first pass line is always shorter than
                    // the sample, so the check below can hold only on that pass, when an empty
                    // delimiter makes IndexOf return 0 and leaves line unchanged; discovery then
                    // stops with one field.
                    j++;

                    // check for infinite loop
                    if (firstLine == line)
                          break; // no field separator found
                }
            }
            sr.Close();
        }
        #endregion 

        /// <summary>
        /// Loads what GetXml writes, plus older attribute spellings; after base.LoadXml the element
        /// name must be DelimitedCSVSchema. The Culture, FirstRowAsFieldsNames, IgnoreEmpty,
        /// IgnoreFirstLines and IgnoreLastLines attributes and the RecordConditions, Fields and
        /// ForcedColumnDataType child elements are required, and their contents replace the
        /// existing lists and map.
        /// </summary>
        public override void LoadXml(XElement root)
        {
            base.LoadXml(root);

            PrismNullArgumentException.VerifyNotNull(root, "root");

            // Verify that this element is really of type DelimitedCSVSchema
            if (!root.Name.LocalName.Equals("DelimitedCSVSchema")) 
                throw DeserializationException.Generate(root.Name.LocalName, "DelimitedCSVSchema");
            
            // Each symbol is reset first, then taken from the PascalCase attribute or, failing
            // that, the camelCase one. Missing or empty leaves it null, and a value longer than
            // one character makes Convert.ToChar throw.
            DecimalSymbol = null;
            if (root.Attribute("DecimalSymbol") != null && root.Attribute("DecimalSymbol").Value.Length > 0)
            {
                DecimalSymbol = Convert.ToChar(root.Attribute("DecimalSymbol").Value);
            }
            else if (root.Attribute("decimalSymbol") != null && root.Attribute("decimalSymbol").Value.Length > 0)
            {
                DecimalSymbol = Convert.ToChar(root.Attribute("decimalSymbol").Value);
            }


            ThousandsSymbol = null;

            if (root.Attribute("ThousandsSymbol") != null && root.Attribute("ThousandsSymbol").Value.Length > 0)
            {
                ThousandsSymbol = Convert.ToChar(root.Attribute("ThousandsSymbol").Value);
            }
            else if (root.Attribute("thousandsSymbol") != null && root.Attribute("thousandsSymbol").Value.Length > 0)
            {
                ThousandsSymbol = Convert.ToChar(root.Attribute("thousandsSymbol").Value);
            }

            // Same lookup order as the symbols, but the text is kept whole.
            TextQuotation = null;
            if (root.Attribute("TextQuotation") != null && root.Attribute("TextQuotation").Value.Length > 0)
            {
                TextQuotation = root.Attribute("TextQuotation").Value;
            }
            else if (root.Attribute("textQuotation") != null && root.Attribute("textQuotation").Value.Length > 0)
            {
                TextQuotation = root.Attribute("textQuotation").Value;
            }

            // GetXml writes Culture.Name; an empty name gives the invariant culture.
            this.Culture = new CultureInfo(root.Attribute("Culture").Value);

            // older BE v 3.x.x delimiter was a char serialized as ascii name, i.e "44" for comma ','
            if (root.Attribute("Delimiter") != null)
            {
                // A numeric value is read as a character code, so "9" becomes a tab. Non-numeric
                // text is kept as it is. An empty value gives an empty delimiter, which is how a
                // null delimiter comes back after GetXml.
                this.Delimiter = root.Attribute("Delimiter").Value;
                int ascii = 0;
                if (Int32.TryParse(delimiter, out ascii))
                    this.Delimiter = ((char)ascii).ToString();
            }
            else if (root.Attribute("StringDelimiter") != null)
            {
                // Used only when there is no Delimiter attribute; holds a delimiter longer than
                // one character as plain text.
                this.Delimiter = root.Attribute("StringDelimiter").Value;
            }
            
            this.FirstRowAsFieldsNames = Convert.ToBoolean(root.Attribute("FirstRowAsFieldsNames").Value);
            this.IgnoreEmpty = Convert.ToBoolean(root.Attribute("IgnoreEmpty").Value);
            this.IgnoreFirst = Convert.ToInt32(root.Attribute("IgnoreFirstLines").Value);
            this.IgnoreLast = Convert.ToInt32(root.Attribute("IgnoreLastLines").Value);
            // Conditions and fields are rebuilt from the child elements in document order, so the
            // XML order becomes the column order.
            this.RecordConditions = new System.Collections.Generic.List<RecordCondition>();
            this.RecordConditions.AddRange(
                root.Element("RecordConditions")
                .Elements("RecordCondition")
                .Select(xml => new RecordCondition(xml)));
            this.Fields = new System.Collections.Generic.List<ICSVField>();
            this.Fields.AddRange(
                root.Element("Fields")
                .Elements("CSVField")
                .Select(xml => new CSVField(xml))
                .Cast<ICSVField>());

            this.ForcedColumnDataType = new System.Collections.Generic.Dictionary<string, CSVDataType>();

            // Each entry maps a field name to a CSVDataType integer code; a repeated FieldName
            // makes Add throw.
            foreach (XElement element in root.Element("ForcedColumnDataType").Elements("CSVForcedColumnDataType"))
            {
                this.ForcedColumnDataType.Add(element.Attribute("FieldName").Value, (CSVDataType)Convert.ToInt32(element.Attribute("FieldForcedDataType").Value));
            }
        }

        /// <summary>
        /// Adds this schema's settings to the element from base.GetXml, matching what LoadXml
        /// reads. CSVType is written, but LoadXml does not read it back because the constructor
        /// fixes the type.
        /// </summary>
        public override XElement GetXml()
        {
            XElement root = base.GetXml();
            
            root.Add(new XAttribute("CSVType", ((int)this.CsvType).ToString()));
            // In the else branch a one-character delimiter is written as its character code, so
            // ";" becomes "59", and a null or empty delimiter as an empty Delimiter attribute.
            if (Delimiter != null && Delimiter.Length > 1)
                // if max delimiter length wasnt 1, it must be a string delimiter
                root.Add(new XAttribute("StringDelimiter", Delimiter));
            else
                root.Add(new XAttribute("Delimiter", string.IsNullOrEmpty(Delimiter) ? string.Empty : ((int)Delimiter[0]).ToString()));
            
            root.Add(new XAttribute("IgnoreFirstLines", this.IgnoreFirst.ToString()));
            root.Add(new XAttribute("IgnoreLastLines", this.IgnoreLast.ToString()));
            root.Add(new XAttribute("IgnoreEmpty", this.IgnoreEmpty.ToString()));
            root.Add(new XAttribute("FirstRowAsFieldsNames", this.FirstRowAsFieldsNames.ToString()));
            root.Add(new XAttribute("Culture", this.Culture.Name));
            // A nullable char with no value prints as an empty string, which LoadXml reads back as
            // null.
            root.Add(new XAttribute("DecimalSymbol", this.DecimalSymbol.ToString()));
            root.Add(new XAttribute("ThousandsSymbol", this.ThousandsSymbol.ToString()));
            root.Add(new XAttribute("TextQuotation", this.TextQuotation == null ? string.Empty : this.TextQuotation));

            // Child elements are written in list order, and LoadXml restores that order.
            root.Add(new XElement("RecordConditions",
                                  from recordCondition in this.RecordConditions
                                  select recordCondition.GetXml()
                         ));

            root.Add(new XElement("Fields",
                                  from field in this.Fields
                                  select field.GetXml()
                         ));

            // One element per dictionary entry, with the forced type written as its integer code.
            XElement columnTypeXML = new XElement("ForcedColumnDataType");
            foreach (KeyValuePair<string, CSVDataType> pair in this.ForcedColumnDataType)
            {
                columnTypeXML.Add(new XElement("CSVForcedColumnDataType",
                                               new XAttribute("FieldName", pair.Key),
                                               new XAttribute("FieldForcedDataType", ((int)pair.Value).ToString()
                                                              )
                                      ));
            }
            root.Add(columnTypeXML);

            return root;
        }
    }
}
