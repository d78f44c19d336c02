/*
 * Rebuilds an operator from its Operator element. The Name attribute selects the operator through
 * OperatorNames, and the UniqueId attribute is handed to the new instance; the inherited
 * ReadParameters then fills its parameters. This matches OperatorWriter, which writes the name
 * with OperatorNames.GetFromInstance. Both constructor arguments must be non-null.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Expressions;

namespace Prism.Libraries.QuestionComposition.Serialization
{

    /// <summary>
    /// Reads an "Operator" object from an XML file.
    /// Derives from GenericReader.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "To be used in future functionality.")]
    public class OperatorReader : ParameterizedReader
    {
        public OperatorReader(UalSession session, string dataSourceName)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (dataSourceName == null) throw new ArgumentNullException("dataSourceName");

            this.session = session;
            this.dataSourceName = dataSourceName;
        }

        protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
        {
            string name = startElementAttributes[OperatorWriter.ATTR_OPERATOR_NAME];
            string uniqueId = startElementAttributes[OperatorWriter.ATTR_OPERATOR_UNIQUEID];

            OperatorBase op = OperatorNames.GetInstance(name, uniqueId);
            // Parameters are read after the instance exists, because ReadParameters assigns them
            // onto it.
            base.ReadParameters(op, context);

            return op;
        }
    }

}
