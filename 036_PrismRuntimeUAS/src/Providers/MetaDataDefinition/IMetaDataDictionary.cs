/*
 * Lookup of metadata entries by either an IMetaData instance or a base column string. IndexOf,
 * Contains and GetItem are each overloaded for both keys, and GetItem also accepts an integer
 * index.
 */
namespace Prism.Runtime.UAS.Providers.MetaDataDefinition
{
    #region Interface IMetaDataDictionary
	/// <summary>
	/// Summary description for IMetaDataDictionary.
	/// </summary>
	public interface IMetaDataDictionary
	{
		int IndexOf(IMetaData metadata);

		int IndexOf(string baseColumn);

		bool Contains(IMetaData metadata);

		bool Contains(string baseColumn);

		IMetaData GetItem(int index);

		IMetaData GetItem(string baseColumn);
						
		int Count 
		{
			get;
		}
	}
	#endregion Interface IMetaDataDictionary
}
