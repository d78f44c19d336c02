using System;

using Prism.Runtime.Base.Exceptions ;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;


namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
    /// <summary>
    /// This class implements the Xml writing functionality for writing RecordCondition  object
    /// </summary>
    public class RecordConditionWriter : GenericWriter
    {

        /// <summary>
        /// Root element name
        /// </summary>
        public const string ROOT = "RecordCondition";

        /// <summary>
        /// XML Attributes names
        /// </summary>
        public const string A_RECORDCONDITIONTYPE = "RecordConditionType";
        public const string A_SELECTOR            = "selector";

        /// <summary>
        /// Writes the start element.
        /// </summary>
        /// <param name="o">The object</param>
        protected override void WriteStartElement(Object o)
        {
            xtw.WriteStartElement(RecordConditionWriter.ROOT);
        }

        /// <summary>
        /// Writes the start element attributes.
        /// </summary>
        /// <param name="o">The object</param>
        /// <returns></returns>
        protected override bool WriteStartElementAttributes(Object o)
        {
            RecordCondition recordCondition = o as RecordCondition;

            // Writes the enum name, which the reader parses back with Enum.Parse.
            xtw.WriteAttributeString(A_RECORDCONDITIONTYPE, recordCondition.FieldConditionType.ToString());

            xtw.WriteAttributeString(A_SELECTOR, recordCondition.Selector);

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
