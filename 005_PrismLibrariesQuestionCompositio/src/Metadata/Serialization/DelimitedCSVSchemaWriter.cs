/*
 * Writes a DelimitedCSVSchema as XML in the shape that DelimitedCSVSchemaReader reads back. Scalar
 * settings become attributes on the root element. Three child sections then follow in a fixed
 * order: record conditions, fields, and forced column data types. Each item is written by its own
 * per-item writer onto the shared XML writer.
 */
using System;
using System.Collections.Generic;

using Prism.Runtime.Base.Exceptions ;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;


namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
    /// <summary>
    /// This class implements the Xml serialization functionality for DelimitedCSVSchema objects
    /// </summary>
    public class DelimitedCSVSchemaWriter : GenericWriter
    {

        /// <summary>
        /// Root element name
        /// </summary>
        public const string ROOT = "DelimitedCSVSchema";

        /// <summary>
        /// XML Attributes names
        /// </summary>
        public const string A_FILENAME = "FileName";
        public const string A_CSVTYPE = "CSVType";
        public const string A_DELIMITER = "Delimiter";
        public const string A_IGNOREFIRSTlLINES = "IgnoreFirstLines";
        public const string A_IGNORELASTTlLINES = "IgnoreLastLines";
        /// <summary>
        /// The _OLD spellings match the fallback names the reader accepts. This writer emits only
        /// the current names.
        /// </summary>
        public const string A_IGNOREEMPTY_OLD = "IgnoreEmpth";
        public const string A_IGNOREEMPTY = "IgnoreEmpty";
        public const string A_FIRSTROWASFIELDSNAME_OLD = "firstRowAsFieldsNames";
        public const string A_FIRSTROWASFIELDSNAME = "FirstRowAsFieldsNames";
        public const string A_CULTURE = "Culture";
        public const string A_DECIMALSYMBOLE_OLD = "decimalSymbol";
        public const string A_DECIMALSYMBOLE = "DecimalSymbol";
        public const string A_THOUSANDSSYMBOLE_OLD = "thousandsSymbol";
        public const string A_THOUSANDSSYMBOLE = "ThousandsSymbol";
        public const string A_TEXTQUOTATION_OLD = "textQuotation";
        public const string A_TEXTQUOTATION = "TextQuotation";

        public const string N_FIELDS = "Fields";

        public const string N_RECORDCONDITIONS= "RecordConditions";

        public const string N_FORCECOLUNDATATYPE = "ForcedColumnDataType";


        /// <summary>
        /// Writes the start element.
        /// </summary>
        /// <param name="o">The object</param>
        protected override void WriteStartElement(Object o)
        {
            xtw.WriteStartElement(DelimitedCSVSchemaWriter.ROOT);
        }

        /// <summary>
        /// Writes the start element attributes.
        /// </summary>
        /// <param name="o">The object</param>
        /// <returns></returns>
        protected override bool WriteStartElementAttributes(Object o)
        {

            // The object must be a DelimitedCSVSchema. For anything else the as cast gives null,
            // and the first property read then throws NullReferenceException.
            DelimitedCSVSchema DelimitedCSVSchemaObject = o as DelimitedCSVSchema;





            // Enums are written as their integer values, which the reader turns back with
            // Convert.ToInt32 and a cast. Renumbering CSVType would therefore change how saved
            // files load.
            xtw.WriteAttributeString(A_CSVTYPE, ((int)DelimitedCSVSchemaObject.CsvType).ToString());

            xtw.WriteAttributeString(A_DELIMITER, DelimitedCSVSchemaObject.Delimiter);

            xtw.WriteAttributeString(A_IGNOREFIRSTlLINES, DelimitedCSVSchemaObject.IgnoreFirst.ToString());

            xtw.WriteAttributeString(A_IGNORELASTTlLINES, DelimitedCSVSchemaObject.IgnoreLast.ToString());

            xtw.WriteAttributeString(A_IGNOREEMPTY , DelimitedCSVSchemaObject.IgnoreEmpty.ToString());

            xtw.WriteAttributeString(A_FIRSTROWASFIELDSNAME, DelimitedCSVSchemaObject.FirstRowAsFieldsNames.ToString());

            // Culture is saved by name. The invariant culture has an empty name, which the reader
            // turns back into the invariant culture.
            xtw.WriteAttributeString(A_CULTURE, DelimitedCSVSchemaObject.Culture.Name);

            // A nullable char with no value prints as an empty string, and the reader maps an
            // empty symbol back to null, so an unset symbol round-trips as unset.
            xtw.WriteAttributeString(A_DECIMALSYMBOLE, DelimitedCSVSchemaObject.DecimalSymbol.ToString());

            xtw.WriteAttributeString(A_THOUSANDSSYMBOLE, DelimitedCSVSchemaObject.ThousandsSymbol.ToString());

            // An empty text qualifier written here also reads back as null.
            xtw.WriteAttributeString(A_TEXTQUOTATION, DelimitedCSVSchemaObject.TextQuotation);
                      

            return true;
        }


        /// <summary>
        /// Writes the contents of the element.
        /// </summary>        
        /// <param name="o">The object</param>
        protected override void WriteContent(Object o)
        {

            DelimitedCSVSchema DelimitedCSVSchemaObject = o as DelimitedCSVSchema;
            
            // All three sections are always written, even when they hold no items. XmlWriter
            // closes an element with no content in short form, which is why the reader checks
            // IsEmptyElement before each section. The section order here must match the order the
            // reader expects.
            xtw.WriteStartElement(DelimitedCSVSchemaWriter.N_RECORDCONDITIONS);
            RecordConditionWriter recordConditionWriter  = new RecordConditionWriter();
            for (int indexColumn = 0; indexColumn < DelimitedCSVSchemaObject.RecordConditions.Count; indexColumn++)
            {
            	 recordConditionWriter.Write(DelimitedCSVSchemaObject.RecordConditions[indexColumn],xtw);
            }
            xtw.WriteEndElement();
            

            xtw.WriteStartElement(DelimitedCSVSchemaWriter.N_FIELDS);
            CSVFieldWriter fieldWriter = new CSVFieldWriter();
            for (int indexColumn=0; indexColumn < DelimitedCSVSchemaObject.Fields.Count; indexColumn ++) 
            {
                fieldWriter.Write(DelimitedCSVSchemaObject.Fields[indexColumn],xtw);
            }
            xtw.WriteEndElement();


            xtw.WriteStartElement(DelimitedCSVSchemaWriter.N_FORCECOLUNDATATYPE);
            CSVForcedColumnDataTypeWriter forceDataTypeWriter = new CSVForcedColumnDataTypeWriter();
            // Entries are written in the collection's enumeration order, each passed as a
            // key-value pair that the forced column writer casts back.
            foreach (KeyValuePair<string, Databases.CSV.CSVDataType> value in DelimitedCSVSchemaObject.ForcedColumnDataType)
            {
                forceDataTypeWriter.Write(value, xtw);
            }
            xtw.WriteEndElement();



        }
    }

}
