/*
 * Rebuilds a DelimitedCSVSchema from XML. The start element's attributes give the scalar settings.
 * Three child sections are then read in a fixed order: record conditions, fields, and an optional
 * forced column data type section. Each section is handed element by element to its own reader.
 * Several attributes are looked up under two spellings, so that both the current names and the
 * older names load.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;
using System.Globalization;

using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Libraries.QuestionComposition.Databases.CSV;

namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
    /// <summary>
    /// Helper class that reads a delimited CSV schema object
    /// from a xml definition
    /// </summary>
    public class DelimitedCSVSchemaReader : GenericReader
    {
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

            // Convert.ToInt32 and Convert.ToBoolean turn a missing attribute (null) into 0 or
            // false, so absent counts and flags load as zero and false rather than failing.
            CSVType CSVType = (CSVType)Convert.ToInt32(startElementAttributes["CSVType"]);
            string Delimiter = startElementAttributes["Delimiter"];
            int IgnoreFirstLines = Convert.ToInt32(startElementAttributes["IgnoreFirstLines"]);
            int IgnoreLastLines = Convert.ToInt32(startElementAttributes["IgnoreLastLines"]);
            // The current attribute name wins, and the older spelling is read only when the
            // current one is absent.
            bool IgnoreEmpty = Convert.ToBoolean((startElementAttributes["IgnoreEmpty"] == null ? startElementAttributes["IgnoreEmpth"] : startElementAttributes["IgnoreEmpty"]));
            bool FirstRowAsFieldsNames = Convert.ToBoolean((startElementAttributes["FirstRowAsFieldsNames"] == null ? startElementAttributes["firstRowAsFieldsNames"] : startElementAttributes["FirstRowAsFieldsNames"]));
            // Culture must be present, because a null name makes the CultureInfo constructor
            // throw. An empty name gives the invariant culture.
            CultureInfo Culture = new CultureInfo(startElementAttributes["Culture"]);
            char? DecimalSeparator = null;

            // A missing or empty symbol stays null. Any other value must be exactly one character,
            // or Convert.ToChar throws FormatException.
            if (startElementAttributes["DecimalSymbol"] != null && startElementAttributes["DecimalSymbol"] != "")
            {
                DecimalSeparator = Convert.ToChar(startElementAttributes["DecimalSymbol"]);
            }
            else if (startElementAttributes["decimalSymbol"] != null && startElementAttributes["decimalSymbol"] != "")
            {
                DecimalSeparator = Convert.ToChar(startElementAttributes["decimalSymbol"]);
            }

            char? ThousandsSeparator = null;

            if (startElementAttributes["ThousandsSymbol"] != null && startElementAttributes["ThousandsSymbol"] != "")
            {
                ThousandsSeparator = Convert.ToChar(startElementAttributes["ThousandsSymbol"]);
            }
            else if (startElementAttributes["thousandsSymbol"] != null && startElementAttributes["thousandsSymbol"] != "")
            {
                ThousandsSeparator = Convert.ToChar(startElementAttributes["thousandsSymbol"]);
            }

            // As with the symbols, a missing or empty value leaves the text qualifier null.
            string TextQualifier = null;

            if (startElementAttributes["TextQuotation"] != null && startElementAttributes["TextQuotation"] != "")
            {
                TextQualifier = startElementAttributes["TextQuotation"];
            }
            else if (startElementAttributes["textQuotation"] != null && startElementAttributes["textQuotation"] != "")
            {
                TextQualifier = startElementAttributes["textQuotation"];
            }



            DelimitedCSVSchema toReturnSchema = new DelimitedCSVSchema();

            toReturnSchema.CsvType = CSVType;
            toReturnSchema.Culture = Culture;
            toReturnSchema.DecimalSymbol = DecimalSeparator;
            toReturnSchema.Delimiter = Delimiter;
            toReturnSchema.FirstRowAsFieldsNames = FirstRowAsFieldsNames;
            toReturnSchema.IgnoreEmpty = IgnoreEmpty;
            toReturnSchema.IgnoreFirst = IgnoreFirstLines;
            toReturnSchema.IgnoreLast = IgnoreLastLines;
            toReturnSchema.TextQuotation = TextQualifier;
            toReturnSchema.ThousandsSymbol = ThousandsSeparator;
            toReturnSchema.DecimalSymbol = DecimalSeparator;

            // An empty section such as <RecordConditions/> has no end tag, so a single
            // ReadStartElement consumes it, and reading an end element there would fail.
            // ReadStartElement also throws XmlException if the current element has a different
            // name, so this section must come first.
            if (xtr.IsEmptyElement == true)
            {
                xtr.ReadStartElement("RecordConditions");
            }
            else
            {
                this.xtr.ReadStartElement("RecordConditions");
                RecordConditionReader rcTableReader = new RecordConditionReader();

                // Each nested Read must leave the reader past the element it consumed; otherwise
                // this loop never reaches the closing tag.
                while (xtr.NodeType != XmlNodeType.EndElement)
                {
                    {
                        RecordCondition NewRecord = (RecordCondition)(rcTableReader.Read(xtr));
                        toReturnSchema.RecordConditions.Add(NewRecord);

                    }
                }
                this.xtr.ReadEndElement();
            }

            if (xtr.IsEmptyElement == true)
            {
                xtr.ReadStartElement("Fields");
            }
            else
            {
                this.xtr.ReadStartElement("Fields");
                CSVFieldReader fieldTableReader = new CSVFieldReader();

                while (xtr.NodeType != XmlNodeType.EndElement)
                {
                    {
                        CSVField NewField = (CSVField)(fieldTableReader.Read(xtr));
                        toReturnSchema.Fields.Add(NewField);

                    }
                }
                this.xtr.ReadEndElement();
            }

            // This section is optional: a non-empty element with another name is left unread, so
            // XML written without the section still loads. An empty element, however, is consumed
            // as ForcedColumnDataType and must carry that name.
            if (xtr.IsEmptyElement == true)
            {
                xtr.ReadStartElement("ForcedColumnDataType");
            }
            else if (xtr.Name.Equals("ForcedColumnDataType"))
            {
                
                this.xtr.ReadStartElement("ForcedColumnDataType");
                CSVForcedColumnDataTypeReader fieldTableReader = new CSVForcedColumnDataTypeReader();

                while (xtr.NodeType != XmlNodeType.EndElement)
                {
                    {
                        KeyValuePair<string, CSVDataType> NewField = (KeyValuePair<string, CSVDataType>)(fieldTableReader.Read(xtr));
                        toReturnSchema.ForcedColumnDataType.Add(NewField.Key, NewField.Value);

                    }
                }
                this.xtr.ReadEndElement();
            }

            return toReturnSchema;

        }
    }
}
