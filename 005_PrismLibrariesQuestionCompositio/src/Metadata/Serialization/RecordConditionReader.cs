using System;
using System.Collections.Specialized;

using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;

namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
    /// <summary>
    /// Helper class that reads a RecordCondition definition object
    /// from a xml definition
    /// </summary>
    public class RecordConditionReader : GenericReader
    {

        /// <summary>
        /// Initializes an instance of the RecordConditionReader class
        /// </summary>
        public RecordConditionReader()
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

            int recordConditionAsNumber = 0;
            RecordConditionType tempRecordConditionType = RecordConditionType.None;
           
            // Accepts the type either as a number or as an enum name, since RecordConditionWriter
            // and RecordCondition.GetXml write the name.
            if (int.TryParse(startElementAttributes["RecordConditionType"], out recordConditionAsNumber))
            {
                tempRecordConditionType = (RecordConditionType)recordConditionAsNumber;
            }
            else
            {
                // If the value cannot be parsed, or the attribute is absent, the type silently
                // stays None instead of failing the whole load.
                try
                {
                    tempRecordConditionType = (RecordConditionType)Enum.Parse(typeof(RecordConditionType), startElementAttributes["RecordConditionType"]);
                }
                catch { }
            }


            RecordConditionType recordConditionType = tempRecordConditionType;

            // The selector is taken as given; it is null if the attribute is missing.
            String Selector = startElementAttributes["selector"];

            RecordCondition toReturnRecordCondition = new RecordCondition(recordConditionType,Selector);

            return toReturnRecordCondition;
        }
    }
}
