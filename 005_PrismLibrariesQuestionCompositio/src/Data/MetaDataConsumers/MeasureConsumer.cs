/*
 * Wraps a MeasureConsumerMethod delegate as an IMeasureConsumer, so each measure reported through
 * OnNewMeasure reaches the delegate unchanged, with its OLE DB type code, precision, scale and
 * tag.
 */
using Prism.Runtime.UAS.Providers;
using Prism.Runtime.UAS.Providers.MetaDataInformation;
using Prism.Runtime.UAS.Providers.MetaDataConsumers;

namespace Prism.Libraries.QuestionComposition.Data.MetaDataConsumers
{
	internal sealed class MeasureConsumer : IMeasureConsumer
	{
		private MeasureConsumerMethod method;

		public MeasureConsumer(MeasureConsumerMethod method)
		{
			// The delegate is stored without a null check, unlike in DimensionConsumer.
			this.method = method;
		}

		public void OnNewMeasure(string memberName, string memberUniqueName, string memberCaption, bool memberHasChildren, int oleDbDataType, int numericPrecision, int numericScale, object tag)
		{
			method(memberName, memberUniqueName, memberCaption, memberHasChildren, oleDbDataType, numericPrecision, numericScale, tag);
		}
	}
}
