using System;
using System.Collections.Generic;

using Prism.Runtime.Base.Exceptions ;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Libraries.QuestionComposition.Databases.CSV;

namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
    /// <summary>
    /// This class implements the Xml writing functionality for writing a forced column data type entry
    /// </summary>
    public class CSVForcedColumnDataTypeWriter : GenericWriter
    {

        /// <summary>
        /// Root element name
        /// </summary>
        public const string ROOT = "CSVForcedColumnDataType";

        /// <summary>
        /// XML Attributes names
        /// </summary>
        public const string A_FIELDNAME = "FieldName";
        /// <summary>
        /// The data type is written as the enum's number, which CSVForcedColumnDataTypeReader casts
        /// back.
        /// </summary>
        public const string A_FIELDFORCEDDATATYPE = "FieldForcedDataType";




        /// <summary>
        /// Writes the start element.
        /// </summary>
        /// <param name="o">The object</param>
        protected override void WriteStartElement(Object o)
        {
            xtw.WriteStartElement(CSVForcedColumnDataTypeWriter.ROOT);
        }

        /// <summary>
        /// Writes the start element attributes.
        /// </summary>
        /// <param name="o">The object</param>
        /// <returns></returns>
        protected override bool WriteStartElementAttributes(Object o)
        {
            // The unbox requires o to be exactly KeyValuePair<string, CSVDataType>; anything else
            // throws InvalidCastException.
            KeyValuePair<string,CSVDataType> keyPair = (KeyValuePair<string, CSVDataType>)o;




            // A null key leaves the attribute value empty.
            xtw.WriteAttributeString(A_FIELDNAME, keyPair.Key);

            xtw.WriteAttributeString(A_FIELDFORCEDDATATYPE, ((int)keyPair.Value).ToString());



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
