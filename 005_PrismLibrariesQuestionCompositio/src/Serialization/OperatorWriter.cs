/*
 * Writes an operator as an Operator element with its unique identifier and its name as registered
 * in OperatorNames, followed by a Parameters element for its assigned parameters. OperatorReader
 * uses the same two attributes to create the matching operator before it reads those parameters.
 */
using System.Diagnostics.CodeAnalysis;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Expressions;

namespace Prism.Libraries.QuestionComposition.Serialization
{

    /// <summary>
    /// Writes an "Operator" object to an XML file.
    /// Derived from ParameterizedWriter.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Reviewed.")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Reviewed.")]
    public class OperatorWriter : ParameterizedWriter
    {
        internal const string START_ELEMENT = "Operator";
        internal const string ATTR_OPERATOR_NAME = "Name";
        internal const string ATTR_OPERATOR_UNIQUEID = "UniqueId";


        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Reviewed.")]
        public OperatorWriter()
        { }


        #region Grand-Writer Overrides
        protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
        {
            this.xtw.WriteStartElement(START_ELEMENT);
        }

        protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
        {
            OperatorBase op = (OperatorBase)o;

            // Writing out the assignable identifier.
            this.xtw.WriteAttributeString(ATTR_OPERATOR_UNIQUEID, op.UniqueID);

            // Writing out the operator name.
            this.xtw.WriteAttributeString(ATTR_OPERATOR_NAME, OperatorNames.GetFromInstance(op));

            // Returning true lets the base writer go on to WriteContent for this operator.
            return true; // Operator should continue serializing attributes.
        }

        /// <summary>
        /// An object that is not an OperatorBase fails the cast here before anything is written;
        /// WriteParameters then writes one Parameter child for each assigned parameter and skips
        /// unassigned ones.
        /// </summary>
        protected override void WriteContent(object o, SerializationContext context, SerializationType type)
        {
            OperatorBase op = (OperatorBase)o;

            this.WriteParameters(op, context, type);
        }
        #endregion
    }

}
