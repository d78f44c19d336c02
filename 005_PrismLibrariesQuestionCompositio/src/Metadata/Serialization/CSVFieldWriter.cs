using System;

using Prism.Runtime.Base.Exceptions ;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;


namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
    /// <summary>
    /// This class implements the Xml writing functionality for writing CSVField  object
    /// </summary>
    public class CSVFieldWriter : GenericWriter
    {

        /// <summary>
        /// Root element name
        /// </summary>
        public const string ROOT = "CSVField";

        /// <summary>
        /// XML Attributes names
        /// </summary>
        public const string A_FIELDNAME = "FieldName";
        /// <summary>
        /// The writer stores the value of Delimited under "FileName" and the value of Delimiter
        /// under "Delimited". CSVFieldReader depends on these exact names.
        /// </summary>
        public const string A_DELIMITED = "FileName";
        public const string A_DELIMITER = "Delimited";
        public const string A_FILEDTYPE = "FieldType";
        public const string A_FIXEDLENGTH = "FixedLength";
        public const string A_FIELDQUOTED = "fieldQuoted";
        public const string A_FIELDQUOTECHAR = "fieldQuoateChar";
        public const string A_FIELDQUOTATIONMODE = "QuoteMode";
        public const string A_FIELDNULLVALUE = "FieldNullValue";
        public const string A_TRIMMODE = "TrimMode";
        public const string A_FIELDIGNORED = "FieldIgnored";
        public const string A_FIELDOPTIONAL = "FieldOptional";




        /// <summary>
        /// Writes the start element.
        /// </summary>
        /// <param name="o">The object</param>
        protected override void WriteStartElement(Object o)
        {
            xtw.WriteStartElement(CSVFieldWriter.ROOT);
        }

        /// <summary>
        /// Writes the start element attributes.
        /// </summary>
        /// <param name="o">The object</param>
        /// <returns></returns>
        protected override bool WriteStartElementAttributes(Object o)
        {

            // Assumes o is a CSVField; any other type leads to a NullReferenceException below.
            CSVField singleColumn = o as CSVField;




            xtw.WriteAttributeString(A_FIELDNAME, singleColumn.FieldName);

            xtw.WriteAttributeString(A_DELIMITED, singleColumn.Delimited.ToString());

            xtw.WriteAttributeString(A_DELIMITER, singleColumn.Delimiter);

            xtw.WriteAttributeString(A_FILEDTYPE, singleColumn.FieldType);

            // Enums and integers are written as numbers and booleans as "True" or "False", which
            // matches the Convert calls in the reader.
            xtw.WriteAttributeString(A_FIXEDLENGTH, singleColumn.FixedLength.ToString());

            xtw.WriteAttributeString(A_FIELDQUOTED, singleColumn.FieldQuotation.FieldQuoted.ToString());

            // The mode and quote character are written even for unquoted fields; the reader
            // ignores them in that case.
            xtw.WriteAttributeString(A_FIELDQUOTATIONMODE, ((int)singleColumn.FieldQuotation.QuoteMode).ToString());

            // A quote character of NUL, the default, is written as an empty string.
            xtw.WriteAttributeString(A_FIELDQUOTECHAR, singleColumn.FieldQuotation.FieldQuoteChar == '\0' ? string.Empty : singleColumn.FieldQuotation.FieldQuoteChar.ToString());

            xtw.WriteAttributeString(A_FIELDNULLVALUE, singleColumn.FieldNullValue);

            xtw.WriteAttributeString(A_TRIMMODE, ((int)singleColumn.FieldTrimMode).ToString());

            xtw.WriteAttributeString(A_FIELDIGNORED, singleColumn.FieldIgnored.ToString());

            xtw.WriteAttributeString(A_FIELDOPTIONAL, singleColumn.FieldOptional.ToString());


            return true;
        }



        /// <summary>
        /// Writes the contents of the element.
        /// </summary>        
        /// <param name="o">The object</param>
        protected override void WriteContent(Object o)
        {
        }
    }

}
