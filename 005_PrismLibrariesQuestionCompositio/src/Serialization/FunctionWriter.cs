/*
 * Serializes a function as a Function XML element. Its attributes carry the function's unique
 * identifier, its name as registered in FunctionNames and, for numeric functions only, whether it
 * sits within parentheses. The element body is left to the inherited
 * ParameterizedWriter.WriteContent, which writes the Parameters element. The base writer opens the
 * element first and asks for attributes afterwards, so WriteStartElement must have run before any
 * attribute is written.
 */
using System.Diagnostics.CodeAnalysis;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Management;

namespace Prism.Libraries.QuestionComposition.Serialization
{

    /// <summary>
    /// Writes a "PrismFunction" object to an XML file.
    /// Derived from ParameterizedWriter.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Reviewed.")]
    public class FunctionWriter : ParameterizedWriter
    {
        internal const string START_ELEMENT               = "Function";
        internal const string ATTR_FUNCTION_NAME           = "Name";
        internal const string ATTR_FUNCTION_UNIQUEID       = "UniqueId";
        internal const string ATTR_WITHINPARENTHESES       = "InParentheses";


        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Reviewed.")]
        public FunctionWriter()
        { }


        #region Grand-Writer Implementation
        protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
        {
            this.xtw.WriteStartElement(START_ELEMENT);
        }

        protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
        {
            IFunction function = (IFunction)o;

            // Writing out the assignable identifier.
            this.xtw.WriteAttributeString(ATTR_FUNCTION_UNIQUEID, function.UniqueID);

            // Writing out the Function name.
            this.xtw.WriteAttributeString(ATTR_FUNCTION_NAME, FunctionNames.GetFromInstance(function));
            // Non-numeric functions get no InParentheses attribute at all; for numeric ones the
            // flag is written as the bool's text, True or False.
            if (function is INumericFunction)
            {
                this.xtw.WriteAttributeString(ATTR_WITHINPARENTHESES, ((INumericFunction)function).WithinParenthesis.ToString());
            }


            // Returning true tells the base writer that this function's serialization goes on, so
            // its parameters follow in the element body.
            return true; // Function should continue serializing attributes.
        }
        #endregion
    }

}
