/*
 * Rebuilds a measured value from its MeasuredValue element. The UniqueId attribute written by
 * MeasuredValueWriter becomes the identifier of a new MeasuredValue, and the inherited
 * ReadParameters then fills in its assigned parameters. The constructor rejects a null session or
 * data source name.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    public class MeasuredValueReader : ParameterizedReader
    {
        public MeasuredValueReader(UalSession session, string dataSourceName)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (dataSourceName == null) throw new ArgumentNullException("dataSourceName");

            this.session = session;
            this.dataSourceName = dataSourceName;
        }

        protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
        {
            string uniqueId = startElementAttributes[MeasuredValueWriter.ATTR_UNIQUEID];

            // The object must exist before ReadParameters runs, because the parameters read are
            // assigned onto it.
            MeasuredValue result = new MeasuredValue(uniqueId);
            base.ReadParameters(result, context);

            return result;
        }
    }

}
