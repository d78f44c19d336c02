/*
 * Read-only description of a dimension: its name, a lookup table with join and result columns, the
 * base column, its levels and its DimensionTypes value. It also serves as a dictionary element.
 */
namespace Prism.Runtime.UAS.Providers
{
    using Prism.Runtime.Common.Collections;
    using Prism.Runtime.UAS.Providers.MetaDataInformation;

	#region Interface IDimentionInfo : IDictionaryElement
	public interface IDimensionInfo : IDictionaryElement
	{		
		string Name
		{
			get;
		}
		
		string LookupTable
		{
			get;
		}

		string LookupJoinColumn
		{
			get;
		}		

		string LookupResultColumn
		{
			get;
		}

		string BaseColumn
		{
			get;
		}

		LevelInfoDictionary Levels
		{
			get;
		}		

		DimensionTypes DimensionType
		{
			get;
		}
	}
	#endregion Interface IDimentionInfo : IDictionaryElement
}
