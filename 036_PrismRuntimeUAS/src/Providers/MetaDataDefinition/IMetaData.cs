namespace Prism.Runtime.UAS.Providers.MetaDataDefinition
{
	#region IMetaData
	/// <summary>
	/// Summary description for IMetaData.
	/// </summary>
	public interface IMetaData
	{
		/// <summary>
		/// Base column is the key that the metadata dictionary uses to look up entries.
		/// </summary>
		string BaseColumn
		{
			get;
		}
		string Caption
		{
			get;
		}
	}
	#endregion IMetaData
}
