/*
 * Extends IMetaData with a dimension type, so an entry that has a base column and caption also
 * reports its DimensionTypes value.
 */
namespace Prism.Runtime.UAS.Providers.MetaDataDefinition
{
    #region Interface IMetaDataDimension : IMetaData
	/// <summary>
	/// Summary description for IMetaDataDimension.
	/// </summary>
	public interface IMetaDataDimension : IMetaData
	{

		MetaDataInformation.DimensionTypes DimensionType
		{
			get;
		}
	}
	#endregion Interface IMetaDataDimension : IMetaData
}
