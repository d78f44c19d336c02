/*
 * Adapts a DimensionConsumerMethod delegate to the IDimensionConsumer callback interface, passing
 * each reported dimension's fields, including the tag object, to the delegate unchanged.
 */
using System;

using Prism.Runtime.UAS.Providers;
using Prism.Runtime.UAS.Providers.MetaDataInformation;
using Prism.Runtime.UAS.Providers.MetaDataConsumers;

namespace Prism.Libraries.QuestionComposition.Data.MetaDataConsumers
{
	internal sealed class DimensionConsumer : IDimensionConsumer
	{
		private DimensionConsumerMethod method;

		public DimensionConsumer(DimensionConsumerMethod method)
		{
			// Rejecting a null delegate here lets OnNewDimension invoke it without a check of its
			// own.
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
}
