using System;
using System.Collections.Specialized;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Databases.CSV;

namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
    /// <summary>
    /// Helper class that reads a forced column data type entry
    /// from a xml definition
    /// </summary>
    public class CSVForcedColumnDataTypeReader : GenericReader
    {

        /// <summary>
        /// Initializes an instance of the CSVForcedColumnDataTypeReader class.
        /// </summary>
        public CSVForcedColumnDataTypeReader()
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
            // The type is stored as the enum's number and converted back by cast. An unknown
            // number gives an undefined enum value rather than an exception.
            string FieldName = startElementAttributes["FieldName"];
            CSVDataType FieldForcedDataType = (CSVDataType)Convert.ToInt32(startElementAttributes["FieldForcedDataType"]);

            // Returned boxed; callers unbox it as KeyValuePair<string, CSVDataType>.
            KeyValuePair<string, CSVDataType> toReturn = new KeyValuePair<string, CSVDataType>(FieldName, FieldForcedDataType);
            return toReturn;

        }
    }
}
