/*
 * Callback that receives a reported dimension's name, unique name, caption, long ordinal,
 * DimensionTypes value, group identifier and an opaque tag.
 */
namespace Prism.Runtime.UAS.Providers.MetaDataConsumers
{
    using Prism.Runtime.UAS.Providers.MetaDataInformation;

	#region Interface IDimensionConsumer
	public interface IDimensionConsumer
	{
        void OnNewDimension(string dimensionName, string dimensionUniqueName, string dimensionCaption, long dimensionOrdinal, DimensionTypes dimensionType, string dimensionGroupID, object tag);
	}
	#endregion Interface IDimensionConsumer
}
