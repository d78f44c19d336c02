/*
 * Holds the settings of one CSV column (name, caption, .NET type name, delimited flag, delimiter,
 * fixed length, quoting, null text, trimming, ignored and optional flags) and moves them to and
 * from a CSVField XML element. The three chained constructors fill in defaults. The XElement
 * constructor skips them and relies on LoadXml to set the values it reads. GetXml and LoadXml use
 * the same attribute names, so a field written by one is read back by the other, with null strings
 * written as empty and empty strings read back as null. Clone gives an independent copy, including
 * its own FieldQuotation.
 */
using System;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Metadata.CSVSchema
{
    /// <summary>
    /// Defines a CSV field.
    /// </summary>
    public class CSVField : ICSVField
    {
        #region Private members
        /// <summary>
        /// True for a delimited field, false for a fixed-length one; in XML it is stored under the
        /// FileName attribute.
        /// </summary>
        private bool delimited;
        /// <summary>
        /// Per-field delimiter string; null until set, and stored in XML under the Delimited
        /// attribute.
        /// </summary>
        private string delimiter;
        private string fieldName;
        private string fieldCaption;
        /// <summary>
        /// Full .NET type name as text, such as System.String from the two-argument constructor.
        /// </summary>
        private string fieldType;
        /// <summary>
        /// Set to -1 by the chained constructors; LoadXml always overwrites it from the FixedLength
        /// attribute.
        /// </summary>
        private int fixedLength;
        /// <summary>
        /// Quoting settings owned by this field: Clone and LoadXml each create a new instance
        /// rather than share one.
        /// </summary>
        private FieldQuotation fieldQuotation;
        private string fieldNullValue;
        private TrimMode trimMode;
        private bool fieldIgnored;
        private bool fieldOptional;
        #endregion

        #region CTORs
        /// <summary>
        /// Creates a new CSVField.
        /// </summary>
        /// <param name="fieldName">The name of the CSV field.</param>
        /// <param name="fieldCaption">The caption for the field.</param>
        /// <param name="fieldType">Specifies the data type for the CSVField (real .net name).</param>       
        /// <param name="delimited">Specifies whether this field is a delimited field or a fixed length field.</param>
        public CSVField(string fieldName, string fieldCaption, string fieldType, bool delimited)
        {
            this.delimited = delimited;
            this.delimiter = null;
            this.fieldName = fieldName;
            this.fieldCaption = fieldCaption;
            this.fieldType = fieldType;
            this.fixedLength = -1;
            this.fieldNullValue = null;
            this.trimMode = TrimMode.None;
            this.fieldIgnored = false;
            this.fieldOptional = false;
            // Every field gets its own FieldQuotation here, so callers can set its members
            // directly, and GetXml dereferences it without a null check.
            this.fieldQuotation = new FieldQuotation();
        }

        /// <summary>
        /// Creates a new CSVField.
        /// </summary>
        /// <param name="fieldName">The name of the CSV field.</param>       
        /// <param name="fieldType">Specifies the data type for the CSVField (real .net name).</param>       
        /// <param name="delimited">Specifies whether this field is a delimited field or a fixed length field.</param>
        public CSVField(string fieldName, string fieldType, bool delimited) : this(fieldName, fieldName, fieldType, delimited)
		{
		}

        /// <summary>
        /// Creates a new CSVField.
        /// </summary>
        /// <param name="fieldName">The name of the CSV field.</param>       
        /// <param name="delimited">Specifies whether this field is a delimited field or a fixed length field.</param>
        public CSVField(string fieldName, bool delimited) : this(fieldName, typeof(System.String).ToString(), delimited)
        {
        }

        /// <summary>
        /// Builds a field only from XML: the chained constructors do not run, so fieldCaption,
        /// delimiter and fieldNullValue stay null unless their attributes are present and
        /// non-empty, while LoadXml sets every other value.
        /// </summary>
        public CSVField(XElement root)
        {
            LoadXml(root);
        }

        #endregion

        #region ICSVField Members

        public bool Delimited
        {
            get
            {
                return this.delimited;
            }
            set
            {
                this.delimited = value;
            }
        }


        public string FieldName
        {
            get
            {
                return fieldName;
            }
            set
            {
                fieldName = value;
            }
        }

        public string FieldCaption
        {
            get
            {
                return fieldCaption;
            }
            set
            {
                fieldCaption = value;
            }
        }

        public string FieldType
        {
            get
            {
                return fieldType;
            }
            set
            {
                fieldType = value;
            }
        }

        public int FixedLength
        {
            get
            {
                return fixedLength;
            }
            set
            {
                fixedLength = value;
            }
        }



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

        public FieldQuotation FieldQuotation
        {
            get
            {
                return this.fieldQuotation;
            }
            set
            {
                this.fieldQuotation = value;
            }
        }

        public string FieldNullValue
        {
            get
            {
                return this.fieldNullValue;
            }
            set
            {
                this.fieldNullValue = value;
            }
        }

        public TrimMode FieldTrimMode
        {
            get
            {
                return this.trimMode;
            }
            set
            {
                this.trimMode = value;
            }
        }

        public bool FieldIgnored
        {
            get
            {
                return this.fieldIgnored;
            }
            set
            {
                this.fieldIgnored = value;
            }
        }

        public bool FieldOptional
        {
            get
            {
                return this.fieldOptional;
            }
            set
            {
                this.fieldOptional = value;
            }
        }

        #endregion

        /// <summary>
        /// Starts from the two-argument constructor, then overwrites every private field in the
        /// initializer, so type and caption come from this instance rather than the constructor
        /// defaults; FieldQuotation is cloned so changing the copy's quoting leaves this field
        /// untouched.
        /// </summary>
        public ICSVField Clone()
        {
            return new CSVField(this.fieldName, this.delimited)
            {
                delimiter = this.delimiter,
                fieldCaption = this.fieldCaption,
                fieldType = this.fieldType,
                fixedLength = this.fixedLength,
                fieldQuotation = this.fieldQuotation.Clone(),
                fieldNullValue = this.fieldNullValue,
                trimMode = this.trimMode,
                fieldIgnored = this.fieldIgnored,
                fieldOptional = this.fieldOptional
            };
        }

        /// <summary>
        /// Reads the attributes GetXml writes. FieldName, FieldType, FileName, FieldIgnored,
        /// FieldOptional, fieldQuoted, TrimMode and FixedLength must exist, because their Value is
        /// read directly. QuoteMode and fieldQuoateChar are needed only when fieldQuoted is true.
        /// Booleans take the True/False text of bool.ToString and enums are integer codes.
        /// </summary>
        public void LoadXml(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");

            // Verify that this element is really of type CSVField
            if (!root.Name.LocalName.Equals("CSVField")) throw DeserializationException.Generate(root.Name.LocalName, "CSVField");

            // A fresh quotation means a non-quoted field does not keep the quote mode and char it
            // had before the load, since those two are then not read.
            this.fieldQuotation = new FieldQuotation();

            this.FieldName = root.Attribute("FieldName").Value;
            this.FieldType = root.Attribute("FieldType").Value;
            // A missing or empty caption leaves FieldCaption as it was; GetXml writes null as
            // empty, so a null caption comes back as null when loaded into a new field.
            if (root.Attribute("FieldCaption") != null && root.Attribute("FieldCaption").Value.Length > 0)
            {
                this.FieldCaption = root.Attribute("FieldCaption").Value;
            }
            // The Delimited flag lives in the FileName attribute; GetXml writes it under that same
            // name.
            this.Delimited = Convert.ToBoolean(root.Attribute("FileName").Value);
            this.FieldIgnored = Convert.ToBoolean(root.Attribute("FieldIgnored").Value);
            this.FieldOptional = Convert.ToBoolean(root.Attribute("FieldOptional").Value);

            // The Delimited attribute holds the delimiter string, not the flag; empty means none
            // and leaves Delimiter unchanged.
            if (root.Attribute("Delimited") != null && root.Attribute("Delimited").Value.Length > 0)
            {
                this.Delimiter = root.Attribute("Delimited").Value;
            }
            if (root.Attribute("FieldNullValue") != null && root.Attribute("FieldNullValue").Value.Length > 0)
            {
                this.FieldNullValue = root.Attribute("FieldNullValue").Value;
            }
            this.FieldQuotation.FieldQuoted = Convert.ToBoolean(root.Attribute("fieldQuoted").Value);
            if (this.FieldQuotation.FieldQuoted)
            {
                this.FieldQuotation.QuoteMode = (QuoteMode)Convert.ToInt32(root.Attribute("QuoteMode").Value);
                // Read only for quoted fields; Convert.ToChar accepts only a one-character string,
                // such as a double quote.
                this.FieldQuotation.FieldQuoteChar = Convert.ToChar(root.Attribute("fieldQuoateChar").Value);
            }
            this.FieldTrimMode = (TrimMode)Convert.ToInt32(root.Attribute("TrimMode").Value);
            this.FixedLength = Convert.ToInt32(root.Attribute("FixedLength").Value);
        }

        /// <summary>
        /// Writes every property as an attribute of a new CSVField element, under the names LoadXml
        /// reads: null strings become empty, booleans use True/False and enums their integer codes.
        /// </summary>
        public XElement GetXml()
        {
            XElement root = new XElement("CSVField");

            root.Add(new XAttribute("FieldName", this.FieldName));
            root.Add(new XAttribute("FieldCaption", this.FieldCaption == null ? string.Empty : this.FieldCaption));
            root.Add(new XAttribute("FileName", this.Delimited.ToString()));
            root.Add(new XAttribute("Delimited", this.Delimiter == null ? string.Empty : this.Delimiter));
            root.Add(new XAttribute("FieldType", (this.FieldType == null ? string.Empty : this.FieldType)));
            root.Add(new XAttribute("FixedLength", this.FixedLength.ToString()));
            root.Add(new XAttribute("fieldQuoted", this.FieldQuotation.FieldQuoted.ToString()));
            root.Add(new XAttribute("QuoteMode", ((int)this.FieldQuotation.QuoteMode).ToString()));
            // The quote char is always written, even when fieldQuoted is false, but LoadXml only
            // reads it back for quoted fields. NUL, the default, is written as an empty string.
            root.Add(new XAttribute("fieldQuoateChar", this.FieldQuotation.FieldQuoteChar == '\0' ? string.Empty : this.FieldQuotation.FieldQuoteChar.ToString()));
            root.Add(new XAttribute("FieldNullValue", this.FieldNullValue == null ? string.Empty : this.FieldNullValue));
            root.Add(new XAttribute("TrimMode", ((int)this.FieldTrimMode).ToString()));
            root.Add(new XAttribute("FieldIgnored", this.FieldIgnored.ToString()));
            root.Add(new XAttribute("FieldOptional", this.FieldOptional.ToString()));

            return root;
        }
    }
}
