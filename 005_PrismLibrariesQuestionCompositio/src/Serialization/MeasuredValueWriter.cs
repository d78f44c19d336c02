/*
 * Writes a measured value as a MeasuredValue element whose only attribute is its unique
 * identifier. The Parameters body comes from ParameterizedWriter.WriteContent. MeasuredValueReader
 * reads the same UniqueId attribute back to recreate the object.
 */
using System.Diagnostics.CodeAnalysis;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Serialization
{

    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Reviewed.")]
    public class MeasuredValueWriter : ParameterizedWriter
    {
        internal const string START_ELEMENT           = "MeasuredValue";
        internal const string ATTR_UNIQUEID            = "UniqueId";


        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Reviewed.")]
        public MeasuredValueWriter()
        { }


        protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
        {
            this.xtw.WriteStartElement(START_ELEMENT);
        }

        protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
        {
            MeasuredValue mv = (MeasuredValue)o;

            this.xtw.WriteAttributeString(ATTR_UNIQUEID, mv.UniqueID);

            // Returning true lets the base writer carry on to the content, where each assigned
            // parameter and its values are written.
            return true; // MeasuredValue should continue serializing attributes.
        }
    }

}
