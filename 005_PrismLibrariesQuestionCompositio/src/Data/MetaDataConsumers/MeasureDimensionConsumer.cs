/*
 * Adapts a DimensionConsumerMethod delegate to IDimensionConsumer and forwards all seven arguments
 * of every OnNewDimension call unchanged. It has the same shape and behavior as DimensionConsumer
 * but is a distinct type.
 */
using System;

using Prism.Runtime.UAS.Providers;
using Prism.Runtime.UAS.Providers.MetaDataInformation;
using Prism.Runtime.UAS.Providers.MetaDataConsumers;

namespace Prism.Libraries.QuestionComposition.Data.MetaDataConsumers
{
    #region MeasureDimensionConsumer Class

    internal sealed class MeasureDimensionConsumer : IDimensionConsumer
    {
        private DimensionConsumerMethod method;

        public MeasureDimensionConsumer(DimensionConsumerMethod method)
        {
            // A null delegate is refused at construction, so the forwarding call never needs its
            // own check.
            if (method == null) {
                throw new ArgumentNullException("method");
            }
            this.method = method;
        }

        public void OnNewDimension(string dimensionName, string dimensionUniqueName, string dimensionCaption, long dimensionOrdinal, Prism.Runtime.UAS.Providers.MetaDataInformation.DimensionTypes dimensionType, string dimensionGroupID, object tag)
        {
            method(dimensionName, dimensionUniqueName, dimensionCaption, dimensionOrdinal, dimensionType, dimensionGroupID, tag);
        }

    }
    #endregion
}
