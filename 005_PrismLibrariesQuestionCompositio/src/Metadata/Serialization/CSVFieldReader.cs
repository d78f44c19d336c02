using System;
using System.Collections.Specialized;

using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;

namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{

    /// <summary>
    /// Helper class that reads a CSVField object
    /// from a xml definition
    /// </summary>
    public class CSVFieldReader : GenericReader
    {
        /// <summary>
        /// Initializes an instance of the CSVFieldReader class
        /// </summary>
        public CSVFieldReader()
        {
        }

        /// <summary>
        /// Reads the contents of the element. This 
        /// method is abstract because every class extending 
        /// this class must to know how to read its own XML data 
        /// into an actual object
        /// </summary>
        /// <param name="startElementAttributes">Array of the element`s attributes names</param>
        /// <returns>Object that holds the readed data</returns>
        protected override object ReadContent(NameValueCollection startElementAttributes)
        {
            // Each attribute is read under the name CSVFieldWriter writes it with. A missing
            // boolean or integer becomes false or 0, because Convert treats null that way.
            string FieldName = startElementAttributes["FieldName"];
            string FieldType = startElementAttributes["FieldType"];
            // This value is stored under the attribute named "FileName" and is passed as the third
            // argument of the CSVField constructor.
            bool FileName = Convert.ToBoolean(startElementAttributes["FileName"]);
            string Delimited = startElementAttributes["Delimited"];
            bool FieldIgnored = Convert.ToBoolean(startElementAttributes["FieldIgnored"]);
            string FieldNullValue = startElementAttributes["FieldNullValue"];
            bool FieldOptional = Convert.ToBoolean(startElementAttributes["FieldOptional"]);
            bool fieldQuoted = Convert.ToBoolean(startElementAttributes["fieldQuoted"]);
            TrimMode fieldTrimMode = (TrimMode)Convert.ToInt32(startElementAttributes["TrimMode"]);
            int FixedLength = Convert.ToInt32(startElementAttributes["FixedLength"]);

            CSVField toReturnField = new CSVField(FieldName, FieldType,FileName);

            // Throws a NullReferenceException if the Delimited attribute is absent. An empty
            // delimiter keeps whatever the CSVField constructor set.
            if (Delimited.Length > 0)
            {
                toReturnField.Delimiter = startElementAttributes["Delimited"];
            }
            toReturnField.FieldIgnored = FieldIgnored;
            // An empty null value keeps the constructor's default; a missing attribute throws
            // here.
            if (FieldNullValue.Length > 0)
            {
                toReturnField.FieldNullValue = FieldNullValue;
            }
            toReturnField.FieldOptional = FieldOptional;
            toReturnField.FieldQuotation.FieldQuoted = fieldQuoted;
            // The quote mode and quote character are read only for quoted fields, so an unquoted
            // field keeps its FieldQuotation defaults. Convert.ToChar needs a string of exactly
            // one character.
            if (fieldQuoted == true)
            {
                toReturnField.FieldQuotation.QuoteMode = (QuoteMode)Convert.ToInt32(startElementAttributes["QuoteMode"]);
                toReturnField.FieldQuotation.FieldQuoteChar = Convert.ToChar(startElementAttributes["fieldQuoateChar"]);
            }
            toReturnField.FieldTrimMode = fieldTrimMode;
            toReturnField.FixedLength = FixedLength;
            return toReturnField;
        }
    }

}
